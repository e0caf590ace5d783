/*
 * Finds the shared Manager and the FlagPole and FlagFlag child objects, then starts the flag's
 * frame animation with the sprites and frame end times held by ManageContent.
 */
using System.Collections.Generic;
using UnityEngine;

public class Flag : MonoBehaviour
{
    GameObject flagPoleObject;
    GameObject flagObject;
    SpriteRenderer flagRenderer;
    ManualAnimation flagManualAnimation;
    public GameObject manager;
    public General general;
    public ManageContent manageContent;

    public SpriteRenderer spriteRenderer;

    public List<Sprite> sprites = new List<Sprite>();
    public List<int> frameEndTimes = new List<int>();

    void Awake()
    {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageContent = general.manageContent;
        flagPoleObject = transform.Find("FlagPole").gameObject;
        flagObject = flagPoleObject.transform.Find("FlagFlag").gameObject;
        flagRenderer = flagObject.GetComponent<SpriteRenderer>();
        flagManualAnimation = flagObject.GetComponent<ManualAnimation>();
    }

    /// <summary>
    /// Start runs after Awake, so manageContent and flagManualAnimation are already set when the
    /// animation is initialised here.
    /// </summary>
    void Start()
    {
        flagManualAnimation.Init(flagRenderer, manageContent.flag, manageContent.flagFrameEndTimes, 1, 0);
    }
}
