using UnityEngine;

public class WallPoint 
{
    //the point for the existence of this wall
    //Not the actual point of the wall, but the back points are real wallpoints
    public V2Int currentPos;
    public int circleAreaToSplit;
    public V2Int attackPointInside;
    public V2Int attackPointOutside;
    General general;

    public Circle circle;
    public Thing thing;

    //single wallpoint per spot or multiple
    public WallPoint(Circle tcircle, int ca)
    {
        //front
        int atpDist = 300; //distance how close a wall can be attacked from
        int wpDist = 50; //distance between wall point on circle edge and wall front wall point

        // Needs an object named Manager with a General component at construction time.
        general = GameObject.Find("Manager").GetComponent<General>();
        // The wall point sits wpDist inside the circle edge, e.g. circleSizeInNodes 1000 gives 450
        // from the centre.
        int halfCircle = general.circleSizeInNodes/2 - wpDist;

        circle = tcircle;
        circleAreaToSplit = ca;
        thing = null;
        // Areas 0 to 3 face +x, +y, -x, -y; any other value leaves the positions null. The inside
        // attack point is 2*atpDist back toward the centre, the outside one atpDist beyond.
        switch (circleAreaToSplit)
        {
            //wallpoints are spawned on the edge of jumporignin circle area
            case 0:
                // With centre (0,0) and halfCircle 450: wall point (450,0), inside (-150,0),
                // outside (750,0).
                currentPos = new V2Int(circle.currentPos.x + halfCircle, circle.currentPos.y);
                attackPointInside = new V2Int(currentPos.x - 2*atpDist, currentPos.y);
                attackPointOutside = new V2Int(currentPos.x + atpDist, currentPos.y);
                break;

            case 1:
                currentPos = new V2Int(circle.currentPos.x, circle.currentPos.y + halfCircle);
                attackPointInside = new V2Int(currentPos.x, currentPos.y - 2*atpDist);
                attackPointOutside = new V2Int(currentPos.x, currentPos.y + atpDist);
                break;

            case 2:
                currentPos = new V2Int(circle.currentPos.x - halfCircle, circle.currentPos.y);
                attackPointInside = new V2Int(currentPos.x + 2*atpDist, currentPos.y);
                attackPointOutside = new V2Int(currentPos.x - atpDist, currentPos.y);
                break;

            case 3:
                currentPos = new V2Int(circle.currentPos.x, circle.currentPos.y - halfCircle);
                attackPointInside = new V2Int(currentPos.x, currentPos.y + 2*atpDist);
                attackPointOutside = new V2Int(currentPos.x, currentPos.y - atpDist);
                break;
        }
    }

    public int HasConnection() 
    {
        return circle.ConnectionInDirectionExists(circleAreaToSplit);
    }
}
