/*
 * Holds one pathfinding node: a position, its circle, an optional wall point, an inner flag, A*
 * scores with a parent link, and neighbours kept in three parallel lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class APoint {
    //data
    public V2Int currentPos;
    public Circle circle;
    public WallPoint wallpoint;
    public int isInner;
    public float aStarF;
    public float aStarG;
    public float aStarH;
    public APoint aStarParent;
    public List<APoint> neighbours = new List<APoint>();
    public List<float> neighbourDistancesOurSide = new List<float>();
    public List<float> neighbourDistancesTheirSide = new List<float>();

    public APoint(V2Int tcurrentPos, Circle tcircle, WallPoint twallPoint, int tisInner)
    {
        currentPos = tcurrentPos;
        circle = tcircle;
        wallpoint = twallPoint;
        isInner = tisInner;
        aStarParent = null;
    }
    /// <summary>
    /// Keeps the three lists index-aligned, so index i gives a neighbour and both parts of the
    /// distance to it.
    /// </summary>
    public void AddNeighbour(APoint tpoint, float distOurSide, float distTheirSide){
        neighbours.Add (tpoint);
        neighbourDistancesOurSide.Add (distOurSide);
        neighbourDistancesTheirSide.Add (distTheirSide);
    }
}
