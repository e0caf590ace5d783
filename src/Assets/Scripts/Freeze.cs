/*
 * Plays a freeze effect's frame animation from this component's own sprites, using the frame end
 * times that ManageContent holds for freeze.
 */
using System.Collections.Generic;
using UnityEngine;

public class Freeze : MonoBehaviour
{
    public GameObject manager;
    public General general;
    public ManageContent manageContent;
    SpriteRenderer spriteRenderer;
    ManualAnimation manualAnimation;

    public List<Sprite> sprites = new List<Sprite>();
    public List<int> frameEndTimes = new List<int>();

    void Awake()
    {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageContent = general.manageContent;
        spriteRenderer = GetComponent<SpriteRenderer>();
        manualAnimation = GetComponent<ManualAnimation>();
    }

    /// <summary>
    /// Start runs after Awake, so manageContent is available here, and Reset can also be called
    /// later to re-initialise the animation.
    /// </summary>
    void Start()
    {
        Reset();
    }

    public void Reset()
    {
        if (manualAnimation != null)
        {
            manualAnimation.Init(spriteRenderer, sprites, manageContent.freezeFrameEndTimes, 1, 0);
        }
    }
}
