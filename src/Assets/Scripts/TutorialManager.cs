/*
 * Builds a fixed list of tutorial tips in Awake and hands them out in a cycle through GetNextTip.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    General general;
    ManageContent manageContent;

    public List<TutorialTip> tutorialTips = new List<TutorialTip>();
    public int lastShowTip;

    private void Awake()
    {
        general = GetComponent<General>();
        manageContent = GetComponent<ManageContent>();

        CreateTips();
        lastShowTip = 0;
    }

    public void CreateTips()
    {
        // Each id comes from the list count before its add, so ids run 0 to 7 and match positions.
        tutorialTips.Add(new TutorialTip(tutorialTips.Count, "Zoom in and out with mouse scroll. Move around with W, A, S, D and mouse middle button."));
        tutorialTips.Add(new TutorialTip(tutorialTips.Count, "Circles with the blue flags belong to you."));
        tutorialTips.Add(new TutorialTip(tutorialTips.Count, "Double - click on your creatures to select all similar creatures in the circle."));
        tutorialTips.Add(new TutorialTip(tutorialTips.Count, "Killing enemies gives you small amounts of resources"));
        tutorialTips.Add(new TutorialTip(tutorialTips.Count, "Natural resources slowly replenish."));
        tutorialTips.Add(new TutorialTip(tutorialTips.Count, "Your creatures can gain xp and levels"));
        tutorialTips.Add(new TutorialTip(tutorialTips.Count, "Use fast creatures like Horse archer to lure enemies into fighting against each other"));
        tutorialTips.Add(new TutorialTip(tutorialTips.Count, "Select some creatures, then press Ctrl + 1 to save that selection. Press 1 to restore the saved selection. Works with numbers from 0-9."));
    }

    /// <summary>
    /// Advances before reading and wraps to 1 instead of 0. With 8 tips and lastShowTip starting at
    /// 0, the calls return tips 1 to 7 and then 1 again, so tip 0 is never returned here.
    /// </summary>
    public TutorialTip GetNextTip()
    {
        lastShowTip++;
        if(lastShowTip >= tutorialTips.Count)
        {
            lastShowTip = 1;
        }

        return tutorialTips[lastShowTip];
    }
}

public class TutorialTip
{
    public int id;
    public string text;

    public TutorialTip(int id, string text)
    {
        this.id = id;
        this.text = text;
    }
}
