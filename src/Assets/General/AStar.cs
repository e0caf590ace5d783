/*
 * Finds routes between map positions with A* over a graph whose nodes sit just inside and just
 * outside each connected wall point of every circle. Reset rebuilds that stationary graph:
 * RefreshPointList makes an inner and an outer point per connected wall point, and
 * CalculateNeighboursForStationaryPoints links them. Search adds a temporary start and target
 * point and links them into the graph. It then expands the cheapest open point until the target is
 * closed, walks parent links back into a position list, and strips the temporary links again.
 * Scores and parents live on the shared APoint objects, so each Search overwrites what the
 * previous one left there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class AStar: MonoBehaviour {

    /// <summary>
    /// Number of stationary points, cached by RefreshPointList; Search derives its loop limits from
    /// it.
    /// </summary>
    private int aPointCount;
    private V2Int targetV2;
    private General general;
    private List<APoint> openList = new List<APoint>();
    private List<APoint> closedList = new List<APoint>();
    private List<APoint> aPoints = new List<APoint>();
    private APoint targetPoint;
    private int firstGameStepWithUsablePaths;

    private List<APoint> debugHasBeenOpenListed = new List<APoint>();

    void Awake(){
        general = GetComponent<General> ();
    }
    /// <summary>
    /// Clears the old points first, so the new points start with empty neighbour lists that the
    /// single linking pass below fills.
    /// </summary>
    public void Reset(){
        firstGameStepWithUsablePaths = -1;
        aPoints.Clear ();
        debugHasBeenOpenListed.Clear();
        RefreshPointList ();
        CalculateNeighboursForStationaryPoints ();
    }
    public void ResetFirstGameStepWithUsablePaths(){
        firstGameStepWithUsablePaths = general.currentGameStepId + 1;
    }
    public void RefreshPointList(){
        foreach (Circle c in general.circles) {
            foreach (WallPoint wp in c.wallPoints) {
                // Only wall points with a connection get points, an inner one (flag 1) and an
                // outer one (flag 0).
                if (wp.HasConnection () > 0) {
                    aPoints.Add (new APoint (wp.attackPointInside, c, wp, 1));
                    aPoints.Add (new APoint (wp.attackPointOutside, c, wp, 0));
                }
            }
        }
        aPointCount = aPoints.Count;
    }
    /// <summary>
    /// Linear scan that returns the first point whose offset from tpos has magnitude below 10, or
    /// null when none does; a point 9 away matches, one 10 away does not.
    /// </summary>
    public APoint FindAPointWithPos(V2Int tpos){
        int mag;
        for (int i = 0; i < aPoints.Count; i++) {
            mag = V2Int.AMinusB(aPoints[i].currentPos, tpos).magnitude;
            if (mag<10 & mag >= 0) {
                return aPoints [i];
            }
        }
        return null;
    }
    public void CalculateNeighboursForStationaryPoints(){
        foreach (APoint p in aPoints) {
            CalculateNeighbourForWallPoint(p);
        }
    }
    public void CalculateNeighbourForWallPoint(APoint tpoint){
        float dist;
        APoint p;
        // An inner point links to its own wall point's outer point and to the inner points of
        // every other wall point in its circle; both ends share a circle, so the whole distance
        // goes on our side.
        if (tpoint.isInner == 1) {
            if (tpoint.wallpoint.HasConnection () > 0) {
                // The outer partner was created together with this point, so this lookup finds it.
                p = FindAPointWithPos (tpoint.wallpoint.attackPointOutside);
                dist = V2Int.Distance (tpoint.currentPos, p.currentPos);
                tpoint.AddNeighbour (p,  dist, 0);
            }
            foreach (WallPoint wp in tpoint.circle.wallPoints) {
                if (wp != tpoint.wallpoint) {
                    p = FindAPointWithPos(wp.attackPointInside);
                    // Wall points without a connection have no points, so the lookup can return
                    // null.
                    if (p != null) {
                        dist = V2Int.Distance(tpoint.currentPos, p.currentPos);
                        tpoint.AddNeighbour(p, dist, 0);
                    }
                }
            }
        }
        // An outer point links back to its inner partner and across the connection to the outer
        // point of the facing wall point in the adjacent circle.
        if (tpoint.isInner == 0) {
            p = FindAPointWithPos (tpoint.wallpoint.attackPointInside);
            dist = V2Int.Distance (tpoint.currentPos, p.currentPos);
            tpoint.AddNeighbour (p, dist, 0);
            Circle connectedCircle = tpoint.circle.ConnectedCircleInDirection (tpoint.wallpoint.circleAreaToSplit);
            // The facing wall point sits at the opposite direction index in the connected circle's
            // wall point array.
            WallPoint oppositeWallPoint = connectedCircle.wallPoints [general.OppositeDirection (tpoint.wallpoint.circleAreaToSplit)];
            p = FindAPointWithPos (oppositeWallPoint.attackPointOutside);
            dist = V2Int.Distance (tpoint.currentPos, p.currentPos);
            // The crossing is split in halves so CostBetweenPoints can weight each half by its own
            // circle's terrain; a distance of 400 gives 200 per side.
            tpoint.AddNeighbour (p, dist/2, dist/2);
        }
    }
    /// <summary>
    /// Links a temporary start or target point into the stationary graph, one way only, from tpoint
    /// outward. An inner point connects to every existing inner point of its circle; an outer point
    /// connects through the wall point facing its position, as an outer wall point does.
    /// </summary>
    public void CalculateNeighbourForNonWallPoint(APoint tpoint){
        float dist;
        APoint p;
        if (tpoint.isInner == 1) {
            foreach (WallPoint wp in tpoint.circle.wallPoints) {
                p = FindAPointWithPos(wp.attackPointInside);
                if (p != null) {
                    dist = V2Int.Distance(tpoint.currentPos, p.currentPos);
                    tpoint.AddNeighbour(p, dist, 0);
                }
            }
        }
        if (tpoint.isInner == 0) {
            WallPoint ourWallpoint = tpoint.circle.WallPointTowardsAPointOutsideOfTheInnerCircle (tpoint.currentPos);
            if (ourWallpoint == null) {
                Debug.LogError ("Ourwallpoint null!");
            }
            p = FindAPointWithPos (ourWallpoint.attackPointOutside);
            // Returning here leaves tpoint with no neighbours, so no path can be found from or to
            // it.
            if (p == null) {
                Debug.LogError ("P = null. ourWallpoint: " + ourWallpoint.currentPos + " attpointOutside: " + ourWallpoint.attackPointOutside + "  tpoint: " + tpoint.currentPos);
                return;
            }
            dist = V2Int.Distance (tpoint.currentPos, p.currentPos);
            tpoint.AddNeighbour (p, dist, 0);
            Circle connectedCircle = tpoint.circle.ConnectedCircleInDirection (ourWallpoint.circleAreaToSplit);
            WallPoint oppositeWallPoint = connectedCircle.wallPoints [general.OppositeDirection (ourWallpoint.circleAreaToSplit)];
            p = FindAPointWithPos (oppositeWallPoint.attackPointOutside);
            if (p != null) {
                dist = V2Int.Distance (tpoint.currentPos, p.currentPos);
                tpoint.AddNeighbour (p, dist / 2, dist / 2);
            }
        }
    }
    /// <summary>
    /// Returns null when start equals target, when the target is in no circle, or when no path is
    /// found. It returns just the target when both ends share a circle and area, and otherwise the
    /// positions from start to target.
    /// </summary>
    public ThreadSafeList<V2Int> Search(V2Int startV2, V2Int newTargetV2, Circle circle1, Circle circle2, 
            int circleArea1, int circleArea2, Player tplayer){
        targetV2 = newTargetV2;
        if (startV2 == targetV2) {
            return null;
        }
        // The start falls back to the nearest circle when it lies outside all circles; the target
        // has no such fallback.
        Circle c = general.CircleWithPoint (startV2.x, startV2.y, 0);
        Circle d = general.CircleWithPoint (targetV2.x, targetV2.y, 0);
        if (c == null) {
            Debug.LogWarning ("Astar startpoint circle null. point: " +startV2.x + " ; " + startV2.y);
            c = general.ClosestCircleToPoint (startV2.x, startV2.y);
        }
        if (d == null) {
            Debug.LogWarning ("Astar targetpoint circle null. point: " +targetV2.x + " ; " + targetV2.y);
            return null;
        }
        if (c == d) {
            //spezialfall: wir laufen innerhalb eines kreises
            if (c.AreaWithPoint(startV2.x, startV2.y, 1) == d.AreaWithPoint(targetV2.x, targetV2.y, 1)) {
                ThreadSafeList<V2Int> directPath = new ThreadSafeList<V2Int> ();
                directPath.Add (targetV2);
                return directPath;
            }
        }
        // Temporary points have no wall point; their inner flag decides how
        // CalculateNeighbourForNonWallPoint links them.
        APoint startPoint = new APoint (startV2, c, null, IsPointInner (c, startV2));
        targetPoint = new APoint (targetV2, d, null, IsPointInner (d, targetV2));
        CalculateNeighbourForNonWallPoint (startPoint);
        CalculateNeighbourForNonWallPoint (targetPoint);
        // Gives each neighbour of the target a link back, with the two distance parts swapped
        // because the sides are seen from the other end. The start needs no reverse links since
        // the search only leaves it.
        for (int i = 0; i < targetPoint.neighbours.Count; i++) {
            targetPoint.neighbours [i].AddNeighbour (targetPoint, targetPoint.neighbourDistancesTheirSide[i], targetPoint.neighbourDistancesOurSide[i]);
        }
        openList.Clear ();
        closedList.Clear ();
        openList.Add (startPoint);
        startPoint.aStarG = 0;
        // Caps expansions at twice the stationary point count.
        int errorTimer = aPointCount*2;
        float cGcost;
        int targetPointReached = 0;
        while (errorTimer > 0) {
            errorTimer -= 1;
            // The open list is never empty here: it starts with the start point, and the loop
            // breaks once it empties.
            APoint currentPoint = BestOpenListPoint ();
            openList.Remove (currentPoint);
            closedList.Add (currentPoint);
            for (int i = 0; i < currentPoint.neighbours.Count; i++) {
                APoint neighbourPoint = currentPoint.neighbours [i];
                if (!closedList.Contains (neighbourPoint)) {
                    if (!openList.Contains (neighbourPoint)) {//menge der Knoten die in miese untersucht sind, aber ihre Nachbarn noch nicht
                        openList.Add (neighbourPoint);//necessary, in case that its not already in there                        
                        neighbourPoint.aStarParent = currentPoint;
                        neighbourPoint.aStarH = Heuristic (neighbourPoint, tplayer);                        
                        // First visit: the point takes currentPoint as its parent and gets its
                        // heuristic and cost; index i addresses the matching entries in
                        // currentPoint's distance lists.
                        neighbourPoint.aStarG = neighbourPoint.aStarParent.aStarG + CostBetweenPoints (neighbourPoint.aStarParent, neighbourPoint, i, tplayer);
                        neighbourPoint.aStarF = neighbourPoint.aStarG + neighbourPoint.aStarH;
                    } else {//check if the new path is better than the old
                        // Already open: re-parent only if the route through currentPoint is
                        // cheaper; H is unchanged, so F is rebuilt from the stored H.
                        cGcost = currentPoint.aStarG + CostBetweenPoints (currentPoint, neighbourPoint, i, tplayer);
                        if (cGcost < neighbourPoint.aStarG) {
                            neighbourPoint.aStarParent = currentPoint;
                            neighbourPoint.aStarG = cGcost;
                            neighbourPoint.aStarF = neighbourPoint.aStarH + neighbourPoint.aStarG;
                        }
                    }
                }
            }
            // Success counts only once the target was chosen as cheapest and closed, not when it
            // was first opened.
            if (closedList.Contains (targetPoint)) {
                targetPointReached = 1;
                break;
            }
            if (openList.Count <= 0) {
                print ("Didnt find path because openlist is empty");
                break;
            }
        }
        if (targetPointReached == 0) {
            print ("Astar didn't find path. Errortimer: " + errorTimer);
            // Temporary links are removed on every exit, leaving the shared graph as Reset built
            // it.
            CleanStartAndTargetPoints (startPoint, targetPoint);
            return null;
        }
        ThreadSafeList<V2Int> path = new ThreadSafeList<V2Int>();
        ThreadSafeList<APoint> shortPath = new ThreadSafeList<APoint> ();
        // Walks parent links from the target back to the start, inserting at the front so the list
        // reads start to target.
        errorTimer = aPointCount;
        APoint oppositeBackwardPoint = targetPoint;
        path.Add (oppositeBackwardPoint.currentPos);
        int reachedStartPoint = 0;
        while (errorTimer > 0) {
            errorTimer -= 1;
            if (oppositeBackwardPoint == null) {
                Debug.Log ("Backwards point null!");
                break;
            }
            if (oppositeBackwardPoint.aStarParent == null) {
                Debug.Log ("Backwards astarparent null!");
                break;
            }
            oppositeBackwardPoint = oppositeBackwardPoint.aStarParent;
            path.Insert (0, oppositeBackwardPoint.currentPos);
            shortPath.Insert (0, oppositeBackwardPoint);
            // The start point is new for each search and is closed first, so it keeps a null
            // parent and the walk ends here.
            if (oppositeBackwardPoint == startPoint) {
                reachedStartPoint = 1;
                break;
            }
        }
        if (reachedStartPoint == 0) {//somehow it didnt make it to the startpoint
            Debug.LogWarning ("Astar path construction didn't work");
            CleanStartAndTargetPoints (startPoint, targetPoint);
            return null;
        }
        CleanStartAndTargetPoints (startPoint, targetPoint);//man kann von jedem punkt aus hierhin kommen, das muss entfernt werden
        // Drops the start position unless IsPointInner places it inside its circle, so such paths
        // begin at the first graph point.
        if (IsPointInner (startPoint.circle, path [0]) <= 0) {
            path.RemoveAt (0);
        }
        return path;
    }
    /// <summary>
    /// Waits until done is positive, then copies the stored points' positions, skipping the first.
    /// </summary>
    private ThreadSafeList<V2Int> GetSavedPathPath(SavedPath savedPath){
        while (savedPath.done <= 0) {
        }
        ThreadSafeList<V2Int> ret = new ThreadSafeList<V2Int> ();
        for (int b = 1; b < savedPath.path.Count; b++) {
            ret.Add (savedPath.path[b].currentPos);
        }
        return ret;
    }
    /// <summary>
    /// Removes every link to the start or target from the points they link to; where a link is
    /// absent, RemoveNeighbourFrom does nothing.
    /// </summary>
    private void CleanStartAndTargetPoints(APoint startPoint, APoint targetPoint){
        foreach (APoint p in startPoint.neighbours) {
            RemoveNeighbourFrom (p, startPoint);
        }
        foreach (APoint p in targetPoint.neighbours) {
            RemoveNeighbourFrom (p, targetPoint);
        }
    }
    private void RemoveNeighbourFrom(APoint p, APoint neighbour){
        // The same index goes from all three lists to keep them aligned.
        int index = p.neighbours.IndexOf (neighbour);
        if (index >= 0) {
            p.neighbours.RemoveAt (index);
            p.neighbourDistancesOurSide.RemoveAt (index);
            p.neighbourDistancesTheirSide.RemoveAt (index);
        }
    }
    /// <summary>
    /// Linear scan for the lowest F; on ties the earlier point in the list wins.
    /// </summary>
    private APoint BestOpenListPoint(){
        float minFCost = 10000000000;
        APoint best = null;
        foreach (APoint p in openList) {
            if (p.aStarF < minFCost) {
                minFCost = p.aStarF;
                best = p;
            }
        }
        return best;
    }
    private float Heuristic(APoint p, Player tplayer){
        // Manhattan distance to the target, e.g. from (3000,1000) to (1000,2000) it is 3000.
        float newCost = Mathf.Abs (p.currentPos.x - targetV2.x) + Mathf.Abs (p.currentPos.y - targetV2.y);
        if (p.circle.owner != tplayer) {
            // Reads as (value above 30 and not the target's circle) or human: for a human player
            // every circle it does not own adds 10000. For others, only such circles with
            // ownerCombinedAIValue above 30, other than the target's circle, add 70000. The
            // penalty sits in H, so it steers which points expand first rather than summing along
            // the route.
            if (p.circle.ownerCombinedAIValue > 30 && p.circle != targetPoint.circle || tplayer.isHumanPlayer > 0) {
                if (tplayer.isHumanPlayer > 0) {
                    newCost += 10000;
                } else {
                    newCost += 70000;
                }
            }
        }
        return newCost;
    }
    private float CostBetweenPoints(APoint p1, APoint p2, int p2Index, Player tplayer){
        float returnCost = 0;
        // A circle's speed factor is its native one on ground terrain and its penalty one
        // otherwise.
        int ps1 = p1.circle.terrainType.nativeSpeedFactor;
        if (p1.circle.terrainType.isGround <= 0) {
            ps1 = p1.circle.terrainType.penaltySpeedFactor;
        }
        int ps2 = p2.circle.terrainType.nativeSpeedFactor;
        if (p2.circle.terrainType.isGround <= 0) {
            ps2 = p2.circle.terrainType.penaltySpeedFactor;
        }
        // Within one circle both parts use the first circle's factor; across circles each part
        // uses its own, e.g. parts 200 and 200 with factors 1000 and 2000 cost 200 + 400 = 600.
        if (p1.circle == p2.circle) {
            returnCost += (p1.neighbourDistancesOurSide [p2Index] + p1.neighbourDistancesTheirSide [p2Index]) * ps1 / 1000;
        } else {
            returnCost += p1.neighbourDistancesOurSide [p2Index] * ps1 / 1000;
            returnCost += p1.neighbourDistancesTheirSide [p2Index] * ps2 / 1000;
        }
        // Stepping between the two points of one wall point adds the pathFindingPenalty of a thing
        // there owned by another player.
        if (p1.wallpoint == p2.wallpoint) {
            if (p1.wallpoint.thing != null) {
                if (p1.wallpoint.thing.player != tplayer) {
                    returnCost += p1.wallpoint.thing.thingType.pathFindingPenalty;
                }
            }
        }
        // Poison terrain at either end adds half again, so 600 becomes 900.
        if (p1.circle.terrainType.poisonDuration > 0 || p2.circle.terrainType.poisonDuration > 0) {
            returnCost += returnCost / 2;
        }
        return returnCost;
    }
    private int IsPointInner(Circle c, V2Int v2){
        return c.PointIsInCircleNoConnections (v2.x, v2.y, 0);
    }
}
