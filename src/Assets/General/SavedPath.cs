/*
 * Stores a route of APoints between two circle areas with the game step it was saved at; the
 * constructor sets done to 1, which GetSavedPathPath waits for.
 */
using UnityEngine;

public class SavedPath {
    public int done;
    public Circle circle1, circle2;
    public int circleArea1, circleArea2;
    public int savingGameStep;
    public ThreadSafeList<APoint> path;
    public SavedPath(Circle circle1, Circle circle2, int circleArea1, int circleArea2, int savingGameStep, ThreadSafeList<APoint> path){
        this.circle1 = circle1;
        this.circle2 = circle2;
        this.circleArea1 = circleArea1;
        this.circleArea2 = circleArea2;
        this.savingGameStep = savingGameStep;
        this.path = path;
        done = 1;
    }
}
