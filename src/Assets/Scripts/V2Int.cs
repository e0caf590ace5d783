using UnityEngine;

public class V2Int
{
    public int x;
    public int y;
    public int magnitude; //distance from zero, always return positive, so a vector should always point towards origin

    public V2Int(int x, int y)
    {
        this.x = x;
        this.y = y;
        // Squares wrap on int overflow once a component passes about 46340, so the root can be
        // wrong or negative; the clamp catches a negative one.
        magnitude = Isqrt(x*x + y*y);
        if (magnitude < 0 || magnitude > 2000000000) //2^31-1 is the max int
        {
            magnitude = 2000000000;
        }
    }

    //static because we don't want to use instance methods, because "this" always refers to the positive(target) in calculation. By using static, -- :P
    public static int Distance(V2Int v1, V2Int v2) //(target x - negative x) + (target y - negative y)
    {
        int dx = v2.x - v1.x;
        int dy = v2.y - v1.y;

        //d*d cant be greater than max int
        int d = Isqrt(dx*dx + dy*dy);

        if (d < 0 || d > 2000000000) //2^31-1 is the max int
        {
            d = 2000000000;
        }

        return d;
    }

    public static int DistanceLargeNumbers(V2Int v1, V2Int v2, int precision) //(target x - negative x) + (target y - negative y)
    {
        int dx = v2.x - v1.x;
        int dy = v2.y - v1.y;

        // Dividing first keeps the squares in range; e.g. dx 100050, dy 0, precision 100 gives
        // 100000. precision must be non-zero.
        dx = dx /precision ;
        dy = dy /precision ;

        int d = Isqrt(dx*dx + dy*dy);

        if (d < 0 || d > 2000000000) //2^31-1 is the max int
        {
            d = 2000000000;
        }

        return  d * precision;
    }

    /// <summary>
    /// Newton's integer square root, rounded down: for 10 it steps 6, 3 and returns 3.
    /// </summary>
    static int Isqrt(int num)
    {
        if (num == 0)
        {
            return 0;
        }

        int n = num/2 + 1;
        int n1 = (n + num/n)/2;

        while (n1 < n)
        {
            n = n1;
            n1 = (n + num/n)/2;
        }

        return n;
    }

    //useful shortcuts
    public static V2Int APlusB(V2Int a, V2Int b)
    {
        return new V2Int(a.x + b.x, a.y + b.y);
    }

    public static V2Int AMinusB(V2Int a, V2Int b)
    {
        return new V2Int(a.x - b.x, a.y - b.y);
    }

    public static V2Int ATimesIntB(V2Int a, int b)
    {
        return new V2Int(a.x * b, a.y * b);
    }
    
    public static V2Int ADividedByB(V2Int a, V2Int b)
    {
        return new V2Int(a.x / b.x, a.y / b.y);
    }
    public static V2Int ADividedByIntB(V2Int a, int b)
    {
        return new V2Int(a.x / b, a.y / b);
    }

    public static V2Int Zero() 
    {
        return new V2Int(0,0);
    }

    public void DivideBy(int a)
    {
        // magnitude is not recomputed and keeps the value from before the division.
        x = x / a;
        y = y / a;
    }

    public string ToStringCustom()
    {
        return "V2Int x: " + x + " y: " + y;
    }
}
