using UnityEngine;
using UnityEngine.UI;

public class CircleBadge : MonoBehaviour
{
    public Circle circle;
    Text text;

    void Awake()
    {
        text = transform.Find("Text").GetComponent<Text>();
    }

    public void Init(Circle tcircle)
    {
        circle = tcircle;
        RefreshInfo();
    }

    public void RefreshInfo()
    {
        text.text = string.Empty + circle.ownerCombinedAIValue;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
