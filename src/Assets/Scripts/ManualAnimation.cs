/*
 * Plays a sprite sequence on a SpriteRenderer using the game's own delta time, so it halts while
 * General reports a pause. Awake leaves the sprite list null, so nothing plays until Init supplies
 * sprites and cumulative frame end times; Update then advances the frame index and swaps the
 * sprite only when the index changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManualAnimation : MonoBehaviour
{
    public GameObject manager;
    public General general;

    /// <summary>
    /// Cumulative end time of each frame, in the units of general.dTime; the last entry is the
    /// length of one full cycle.
    /// </summary>
    public List<int> frameEndTimes = new List<int>();
    public int manualAnimationTime;
    public int manualAnimationFrame;
    public string manualAnimation;
    public int lastActivatedFrame;
    public int playOnce;

    public SpriteRenderer spriteRenderer;
    public List<Sprite> sprites;

    void Awake()
    {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manualAnimationFrame = 0;
        lastActivatedFrame = -1;
        sprites = null;
        playOnce = 0;
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Init(SpriteRenderer spriteRenderer, List<Sprite> sprites, List<int> frameEndTimes, int randomizeStartFrame = 0, int playOnce = 0)
    {
        this.spriteRenderer = spriteRenderer;
        this.sprites = sprites;
        this.frameEndTimes = frameEndTimes;
        this.playOnce = playOnce;
        if (sprites == null)
        {
            Debug.Log("manual animation sprites null");
        }
        if (randomizeStartFrame > 0)
        {
            // Random.Range with ints excludes its maximum, so with 5 sprites the start frame is 0,
            // 1 or 2, and with two or fewer sprites it is 0.
            manualAnimationFrame = Random.Range(0, Mathf.Max(0, sprites.Count - 2));
        }
    }

    void Update()
    {
        if (general.isPaused > 0)
        {
            return;
        }
        if (sprites != null)
        {
            manualAnimationTime += general.dTime;
            // The loop can step over several frames after one long tick. With end times 100, 200,
            // 300 and time 350 on frame 2, it wraps to frame 0 and the time becomes 50.
            while (manualAnimationTime > frameEndTimes[manualAnimationFrame])
            {
                if (manualAnimationFrame >= sprites.Count - 1)
                {
                    if (playOnce > 0)
                    {
                        // The frame index stays on the last frame here, so the change check below
                        // never puts a sprite back after it is cleared.
                        spriteRenderer.sprite = null;
                        break;
                    }
                    else
                    {
                        manualAnimationFrame = 0;
                        manualAnimationTime = Mathf.Max(0, manualAnimationTime - frameEndTimes[sprites.Count - 1]);
                    }
                }
                else
                {
                    manualAnimationFrame++;
                }
            }
            if (manualAnimationFrame != lastActivatedFrame)
            {
                spriteRenderer.sprite = sprites[manualAnimationFrame];
                lastActivatedFrame = manualAnimationFrame;
            }
        }
    }
}
