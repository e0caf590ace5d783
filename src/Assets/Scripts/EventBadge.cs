/*
 * Shows an on-screen badge for an event at a map position and plays the under-attack sound when
 * initialised. It removes itself in one of three ways: a click that moves the camera to the
 * position, a timeout, or the position staying in view while the camera is zoomed in. Each removal
 * drops the badge from manageUI.eventBadges before destroying it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EventBadge : MonoBehaviour
{
    public int type;
    public V2Int eventPos;
    private EventBadge thisEventBadge;
    public GameObject visualObject;
    public GameObject buttonObject;
    public GameObject textObject;
    public Text textComponent;
    public Button button;
    public Sprite buttonSprite;
    public string toolTip;

    public int autoRemoveTime;

    public int removeByRectTimer;
    public int removeByRectTimerMax;

    GameObject manager;
    General general;
    ManageUI manageUI;

    void Awake()
    {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageUI = general.manageUI;
        visualObject = transform.Find("Visual").gameObject;
        buttonObject = visualObject.transform.Find("Button").gameObject;
        button = buttonObject.GetComponent<Button>();
        textObject = buttonObject.transform.Find("Text").gameObject;
        textComponent = textObject.GetComponent<Text>();
        thisEventBadge = GetComponent<EventBadge>();
        // The deadline is 60000 beyond the current levelDuration, and Update compares it against
        // the growing levelDuration.
        autoRemoveTime = general.levelDuration + (10 * 6 * 1000);
        removeByRectTimerMax = 2 * 1000;
        removeByRectTimer = removeByRectTimerMax;
    }

    void Update()
    {
        if (general.levelDuration > autoRemoveTime)
        {
            Remove();
        }

        // When the camera is beyond the zoom threshold, the timer neither counts down nor resets,
        // so it keeps its value.
        if(general.cameraDistance < manageUI.cameraMoves.cameraDistanceMaxWherePeopleNoticeAttacks)
        {
            if(manageUI.cameraMoves.visibleRectWorldSmall.Contains(eventPos))
            {
                // With removeByRectTimerMax of 2000 and a dTime of 16 per frame, the badge goes
                // after 125 consecutive frames in view.
                removeByRectTimer -= general.dTime;
                if(removeByRectTimer <= 0)
                {
                    Remove();
                }
            }
            else
            {
                removeByRectTimer = removeByRectTimerMax;
            }
        }
    }

    public void Init(int ttype, V2Int teventPos)
    {
        eventPos = teventPos;
        general.manageSound.PlaySound(general.manageSound.underAttack, -1, 0);
    }

    void Remove()
    {
        // Taking the badge out of the UI's list first keeps that list from holding a destroyed
        // badge.
        manageUI.eventBadges.Remove(thisEventBadge);
        Destroy(gameObject);
    }

    public void Click()
    {
        general.manageUI.cameraMoves.ToV2Int(eventPos);
        Remove();
    }
}
