using UnityEngine;

public class Connection
{
    public Circle circle1;
    public Circle circle2;
    public int x;
    public int y;
    public V2Int currentPos;
    public int isHorisontal;
    public RectInt rectEntire;
    public RectInt rectC1;
    public RectInt rectC2;
    public RectInt rectC1Narrow;
    public RectInt rectC2Narrow;
    public Thing thing;

    public Connection (Circle c1, Circle c2) {
        circle1 = c1;
        circle2 = c2;
        x = (c1.currentPos.x + c2.currentPos.x) / 2;
        y = (c1.currentPos.y + c2.currentPos.y) / 2;
        currentPos = new V2Int (x, y);
        isHorisontal = 0;
    }
}
