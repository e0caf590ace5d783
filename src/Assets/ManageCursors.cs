/*
 * Switches the hardware cursor among textures in cursorsS by index and records the active index in
 * cursorType. Each public setter picks one index, and Awake applies the default and fills
 * edgeScrollCursorTypes with the four indices the scroll setters use.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManageCursors : MonoBehaviour
{
    public int cursorType;
    public List<Texture2D> cursorsS = new List<Texture2D>();
    public List<Texture2D> cursorsL = new List<Texture2D>();
    public List<int> edgeScrollCursorTypes;

    void Awake()
    {
        SetCursorDefault();

        edgeScrollCursorTypes.Add(5);
        edgeScrollCursorTypes.Add(3);
        edgeScrollCursorTypes.Add(6);
        edgeScrollCursorTypes.Add(2);
    }

    void Update()
    {

    }

    public void SetCursorDefault()
    {
        SetCursorWithSize(ConstantsAndTools.CURSOR_DEFAULT);
    }

    public void SetCursorAttack()
    {
        SetCursorWithSize(0);
    }

    public void SetCursorBuild()
    {
        SetCursorWithSize(4, 7f, 8f);
    }

    public void SetCursorScrollRight()
    {
        SetCursorWithSize(5);
    }
    public void SetCursorScrollLeft()
    {
        SetCursorWithSize(3);
    }
    public void SetCursorScrollUp()
    {
        SetCursorWithSize(6);
    }
    public void SetCursorScrollDown()
    {
        SetCursorWithSize(2);
    }


    /// <summary>
    /// Indices address cursorsS. The hotspot is an offset from the texture's top-left corner, so
    /// the build cursor's (7, 8) moves the click point inward, while every other cursor clicks at
    /// the corner.
    /// </summary>
    private void SetCursorWithSize(int index, float offSetX = 0f, float offSetY = 0f)
    {
        cursorType = index;
        Vector2 hotspot = new Vector2(offSetX, offSetY);
        Cursor.SetCursor(cursorsS[index], hotspot, CursorMode.Auto);
    }
}
