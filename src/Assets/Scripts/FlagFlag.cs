/*
 * Makes a circle's flag clickable: a click opens the circle's badge unless one already exists, and
 * hovering tints the flag black until the pointer leaves and the owner's colour returns.
 */
using UnityEngine;

public class FlagFlag : MonoBehaviour
{
    Circle circle;

    void Awake()
    {
        // The Circle component is expected on the grandparent object.
        circle = transform.parent.transform.parent.gameObject.GetComponent<Circle>();
        if (circle == null)
        {
            Debug.LogWarning("FlagFlag circle null!");
        }
    }

    private void OnMouseDown()
    {
        if (circle.circleBadge == null)
        {
            circle.manageUI.CreateCircleBadge(circle);
        }
    }

    private void OnMouseEnter()
    {
        circle.flagFlag.color = Color.black;
    }

    private void OnMouseExit()
    {
        circle.flagFlag.color = circle.manageUI.playerColorsOpaque[circle.owner.id];
    }
}
