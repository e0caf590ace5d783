// Fetched by General; holds nothing the scripts use.
using UnityEngine;

public class DateManager : MonoBehaviour
{
}
