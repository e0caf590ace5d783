using UnityEngine;

public class DateManager : MonoBehaviour
{
}
