using UnityEngine;

public class RectInt
{
	public int x;
	public int y;
	public int width;
	public int height;

	public RectInt()
	{
	}

	public RectInt(int x, int y, int width, int height)
	{
		SetByWidthHeight(x, y, width, height);
	}

	public void SetByWidthHeight(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	public bool Contains(V2Int p)
	{
		return p.x >= x && p.x <= x + width && p.y >= y && p.y <= y + height;
	}
}
