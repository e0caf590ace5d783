using UnityEngine;

[System.Serializable]
public class ConnectionData
{
    public int id;
    public int circle1Id;
    public int circle2Id;
    public int isHorisontal;

    public ConnectionData (int tid) {
        id = tid;
    }

    public void Refresh () {
        General general = GameObject.Find ("Manager").GetComponent<General> ();
        Connection c = general.connections [id];
        circle1Id = general.circles.IndexOf (c.circle1);
        circle2Id = general.circles.IndexOf (c.circle2);
        isHorisontal = c.isHorisontal;
    }
}
