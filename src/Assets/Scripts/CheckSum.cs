/*
 * A serializable checksum record for one game step: construction takes the current step id from
 * General, starts sum at 0, and begins a text log headed with that id.
 */
using UnityEngine;

[System.Serializable]
public class CheckSum {

    [System.NonSerialized] private General general;
    public int sum;
    public string str;
    public int gameStepId;

    public CheckSum()
    {
        GameObject manager = GameObject.Find("Manager");
        General general = manager.GetComponent<General>();

        gameStepId = general.currentGameStepId;

        sum = 0;

        str = "gst: " + gameStepId + "\n";

        str += "\n";
    }

}
