// The badge over a discovered circle: shows the strength its owner has there.
using UnityEngine;
using UnityEngine.UI;

public class CircleBadge : MonoBehaviour
{
    public Circle circle;
    Text text;

    void Awake()
    {
        Transform textTransform = transform.Find("Text");
        if (textTransform != null)
        {
            text = textTransform.GetComponent<Text>();
        }
    }

    public void Init(Circle tcircle)
    {
        circle = tcircle;
        if (circle.badgeLocation != null)
        {
            transform.position = circle.badgeLocation.transform.position;
        }
        RefreshInfo();
    }

    public void RefreshInfo()
    {
        if (text != null && circle != null)
        {
            text.text = string.Empty + circle.ownerCombinedAIValue;
        }
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
