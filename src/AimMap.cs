using UnityEngine;
using System.Collections.Generic;

public class AimMap {


	public int x;
	public int y;
    int size;
    int radius;

    float errorTimerX;

    float speed;

    public List<bool[,]> ms = new List<bool[,]>();

	public bool[,] oneCircleWalls;
    public bool[,] walls;

    public AimMap(int tx,int ty) {

        size = 12;
        radius = 5;
        speed = 0.1f;
        errorTimerX = 4 * size / speed;
        
		x=tx;
		y=ty;

	
		oneCircleWalls=new bool[size,size];

        Vector2 oCenter = new Vector2(size/2f-0.5f,size/2f-0.5f);
        for (int i = 0; i < size; i++)
        {
	        for(int j = 0; j < size; j++)
            {
                if (Vector2.Distance(new Vector2(i, j), oCenter) <= radius)
                {
                    oneCircleWalls[i, j] = false;
                }
                else
                {
                    oneCircleWalls[i, j] = true;
                }
            }
        }

        oneCircleWalls[0, 5] = false;
        oneCircleWalls[0, 6] = false;
        oneCircleWalls[1, 5] = false;
        oneCircleWalls[1, 6] = false;

        oneCircleWalls[5, 0] = false;
        oneCircleWalls[6, 0] = false;
        oneCircleWalls[5, 1] = false;
        oneCircleWalls[6, 1] = false;

        oneCircleWalls[5, 10] = false;
        oneCircleWalls[6, 10] = false;
        oneCircleWalls[5, 11] = false;
        oneCircleWalls[6, 11] = false;

        oneCircleWalls[10, 5] = false;
        oneCircleWalls[10, 6] = false;
        oneCircleWalls[11, 5] = false;
        oneCircleWalls[11, 6] = false;

        walls = new bool[size*2,size*2];
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                walls[i, j] = oneCircleWalls[i, j];
            }
        }
        for (int i = size; i < 2 * size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                walls[i, j] = oneCircleWalls[i-size, j];
            }
        }
        for (int i = 0; i < size; i++)
        {
            for (int j = size; j < 2 * size; j++)
            {
                walls[i, j] = oneCircleWalls[i, j-size];
            }
        }

        int currentM = 0;
        ms.Add(new bool[size, size]);
        for (int i=0;i<size;i++){
            for (int j=0;j<size;j++){       
                ms[currentM][i,j] = CanAim(x, y, currentM, size + i, j);
            }
        }

        currentM = 1;
        ms.Add(new bool[size, size]);
        for (int i=0;i<size;i++){
            for (int j=0;j<size;j++){
                ms[currentM][i,j] = CanAim(x, y, currentM, i, size + j);
            }
        }

    }

	bool CanAim(int x,int y,int n,int i, int k){

		float currentX=x;
		float currentY=y;


		Vector2 c = new Vector2(i,k);
		Vector2 currentPos = new Vector2 (currentX,currentY);
		Vector2 diff = (c - currentPos);
		Vector2 d_diff = diff / diff.magnitude * speed;

		float safetyBreaker = errorTimerX;//4*size/speed

		while (Vector2.Distance (c,currentPos)>1f)
		{

			safetyBreaker+=1;
			if (safetyBreaker < 0)
			{
				Debug.LogError("Aimmap error");
				return true;
			}

			currentPos+=d_diff;

			if (walls [Mathf.FloorToInt (currentPos.x), Mathf.FloorToInt (currentPos.y)])
			{
				return false;
			}

		}

		return true;
    }


}
