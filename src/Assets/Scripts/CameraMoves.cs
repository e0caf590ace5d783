/*
 * Each frame, unless a menu is open or the game is paused, this decays screen shake, eases zoom
 * toward a target, and applies keyboard, middle-mouse and edge scrolling. It then clamps the
 * camera around the map centre, keeps the sky under the camera scaled to the zoom, and refreshes
 * two world-space visibility rects. General holds cameraDistance, which is copied into
 * Camera.main's orthographic size every frame. Other code sets cameraDistanceTarget through
 * ZoomToDistance or ZoomAndPanForGameStart, and Update eases toward it. Game positions are integer
 * thousandths with y foreshortened by angleY/1000, and this class converts between them and Unity
 * units.
 */
using UnityEngine;

public class CameraMoves : MonoBehaviour {

	public float cameraDistanceMax, cameraDistanceMin, scrollSpeed, zoomSpeed;
	private float skyTransMultiplier;
	public float defaultCameraDistance;

    private GameObject listener;
    private GameObject skyObject;
	private Transform skyTrans;

	public GameObject skyPatternObject;

    private ManageCursors manageCursors;

    private Transform camTrans;
    public RectInt visibleRectWorld;
    public RectInt visibleRectWorldSmall;
    public Texture debugTexture;
    
    /// <summary>
    /// Set in Awake to half of cameraDistanceMax, which is 35 with the max of 70.
    /// </summary>
    public float cameraDistanceMaxWherePeopleNoticeAttacks;

    private float centreX;
    private Vector3 centre;
    
    
    // position to move to
    public float cameraDistanceTarget;

    /// <summary>
    /// Mouse position from the previous frame, needed to compute the middle-button pan delta.
    /// </summary>
    private Vector3 mousePos;

    private GameObject manager;
    private General general;

    /// <summary>
    /// screenShakeDistance is the current shake amplitude in world units; it is raised by
    /// ScreenShake up to maxShake and drained in Update by screenShakeDistanceReduction.
    /// </summary>
    public float screenShakeDistance, screenShakeDistanceReduction,
        maxShake, defaultShake, minShakeTreshold;

    // Use this for initialization
    void Awake()
    {

        // Awake needs a "Manager" object with General and ManageCursors, a child "AudioListener"
        // and a "SkyBackground" object; if Find returns null, the following member accesses fail.
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageCursors = manager.GetComponent<ManageCursors>();

        camTrans = Camera.main.transform;

        listener = transform.Find("AudioListener").gameObject;

        skyObject = GameObject.Find("SkyBackground");
		skyTrans = skyObject.transform;

        cameraDistanceMax = 70;
        cameraDistanceMin = 1;
        cameraDistanceMaxWherePeopleNoticeAttacks = cameraDistanceMax / 2;

        defaultCameraDistance = 5;

        // This must come after general and listener are assigned and defaultCameraDistance is set,
        // because it writes general.cameraDistance and moves the listener.
        ResetCameraDistance();

        scrollSpeed = 4f;
        zoomSpeed = 4f;

        visibleRectWorld = new RectInt();
        visibleRectWorldSmall = new RectInt();

        screenShakeDistance = 0;

        defaultShake = 0.002f;
        minShakeTreshold = 0.01f;
        maxShake = 0.05f;
        // Reduction is half the cap per unit of dTime/1000, so a full 0.05 shake drains to zero
        // over two such units.
        screenShakeDistanceReduction = maxShake / 2;
    }


    // Update is called once per frame
    void Update()
    {
        // With a menu open or the game paused the whole frame is skipped, including shake decay,
        // input and rect updates.
        if (general.manageUI.activeMenu != ActiveMenu.NA)
		{
            return;
		}

        if (general.isPaused > 0)
        {
            return;
        }

        

        // The shake shown this frame uses the value from before decay, but it is zeroed below once
        // the decayed value falls under minShakeTreshold (0.01).
        float visualScreenShake = screenShakeDistance;
        if (screenShakeDistance > 0f)
        {
            screenShakeDistance = Mathf.Max(
                screenShakeDistance - screenShakeDistanceReduction * general.dTime / 1000,
                0);
        }


        
        // Map centre in Unity units: (mapSize-1) spacings of
        // circleSizeInNodes+2*halfConnectionLength, halved, then divided by 1000. For example,
        // mapSize 5, circle 800 and half connection 100 give 4*1000/2/1000 = 2. The y value is x
        // scaled by angleY/1000.
        centreX = (general.mapSize - 1) * (general.circleSizeInNodes 
            + 2f * general.halfConnectionLength) / 2f / 1000f;
        centre = new Vector3(centreX, centreX * general.angleY / 1000f);

        if (screenShakeDistance < minShakeTreshold)
        {
            visualScreenShake = 0;
        }

        // Change zoom
        ChangeZoom(Input.GetAxis("Mouse ScrollWheel"));
        // Any wheel movement cancels an ongoing eased zoom so the player's input takes over.
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Cancel zoom to position
            cameraDistanceTarget = -1;
        }

        int movedCamera = 0;

        if (cameraDistanceTarget != -1)
        {
            // Each frame closes 5% of the remaining gap and snaps once within 0.005. From 7 toward
            // 5 this gives 6.9, then 6.805, and so on.
            general.cameraDistance -= (general.cameraDistance - cameraDistanceTarget) * 0.05f;
            if (Mathf.Abs(general.cameraDistance - cameraDistanceTarget) < 0.005)
            {
                general.cameraDistance = cameraDistanceTarget;
                cameraDistanceTarget = -1;
            }
            movedCamera = 1;
        }
        
        // Any change to general.cameraDistance by other code takes effect here.
        Camera.main.orthographicSize = general.cameraDistance;
        if (movedCamera > 0)
        {
            MoveAudioListenerInScene();
            UpdateVisibleRects();
        }

        float addedPos_X = 0, addedPos_Y = 0;

        // Pan speed scales with zoom so a keypress covers a similar share of the view. With
        // scrollSpeed 4 this is cameraDistance*5 units per dTime/1000.
        float scrollStep = general.cameraDistance * 5 * general.dTime / 1000 * scrollSpeed / 4f;

        // When opposite keys are held, the later check wins, so D overrides A and S overrides W.
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            addedPos_X = -scrollStep;
        }
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            addedPos_X = scrollStep;
        }
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            addedPos_Y = scrollStep;
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            addedPos_Y = -scrollStep;
        }
        // Shake adds a random offset of up to visualScreenShake on each axis to this frame's
        // movement.
        camTrans.Translate(new Vector3(addedPos_X + Random.Range(-visualScreenShake, visualScreenShake),
            addedPos_Y + Random.Range(-visualScreenShake, visualScreenShake), 0));

        // Pan camera with mouse
        if (Input.GetMouseButton(2))
        {
            // The world point under last frame's mouse minus the one under the current mouse moves
            // the view so the map follows the dragging cursor.
            Vector3 diff = FromMainScreenToWorld(mousePos) - FromMainScreenToWorld(Input.mousePosition);
            camTrans.Translate(diff);
        }

        // Edge scrolling runs only while the window has focus and the setting is positive. Within
        // 5 pixels of an edge it scrolls at half speed. It switches to an arrow cursor only if the
        // current cursor is EDGE_SCROLL_DEFAULT.
        if (Application.isFocused)
        {
            if (general.edgeScrollSetting > 0)
            {
                addedPos_X = 0;
                addedPos_Y = 0;

                float edge = 5;
                float mul = 0.5f;
                int edgeScrolled = 0;

                if (Input.mousePosition.x <= edge)
                {
                    addedPos_X = -scrollStep * mul;
                    edgeScrolled = 1;
                    if (manageCursors.cursorType == ConstantsAndTools.EDGE_SCROLL_DEFAULT)
                    {
                        manageCursors.SetCursorScrollLeft();
                    }
                }
                if (Input.mousePosition.x >= Screen.width - edge)
                {
                    addedPos_X = scrollStep * mul;
                    edgeScrolled = 1;
                    if (manageCursors.cursorType == ConstantsAndTools.EDGE_SCROLL_DEFAULT)
                    {
                        manageCursors.SetCursorScrollRight();
                    }
                }
                if (Input.mousePosition.y <= edge)
                {
                    addedPos_Y = -scrollStep * mul;
                    edgeScrolled = 1;
                    if (manageCursors.cursorType == ConstantsAndTools.EDGE_SCROLL_DEFAULT)
                    {
                        manageCursors.SetCursorScrollUp();
                    }
                }
                if (Input.mousePosition.y >= Screen.height - edge)
                {
                    addedPos_Y = scrollStep * mul;
                    edgeScrolled = 1;
                    if (manageCursors.cursorType == ConstantsAndTools.EDGE_SCROLL_DEFAULT)
                    {
                        manageCursors.SetCursorScrollDown();
                    }
                }

                // Leaving the edges restores the default cursor only when the cursor is one of the
                // edge-scroll types, so other cursors are left alone.
                if (edgeScrolled == 0)
                {
                    if (manageCursors.edgeScrollCursorTypes.Contains(manageCursors.cursorType))
                    {
                        manageCursors.SetCursorDefault();
                    }
                }

                camTrans.Translate(new Vector3(addedPos_X, addedPos_Y, 0));
            }

        }

        // The camera may sit up to centreX from the centre on each axis, which gives a square
        // clamp box of side 2*centreX around the map centre.
        float unitsInViewRange = centreX;

        Vector3 cameraPosition  = camTrans.position;
        cameraPosition.x = Mathf.Clamp(cameraPosition.x, centre.x - unitsInViewRange
            , centre.x + unitsInViewRange);

        cameraPosition.y = Mathf.Clamp(cameraPosition.y, centre.y - unitsInViewRange
            , centre.y + unitsInViewRange);

        camTrans.position = cameraPosition;

        // This is stored after all movement so next frame's pan compares against this frame's
        // mouse.
        mousePos = Input.mousePosition;

        // Move the sky
        skyTrans.Translate(new Vector3(camTrans.position.x, camTrans.position.y, skyTrans.position.z) - skyTrans.position);

		// Sky scale grows with zoom and with the larger screen side relative to 1920; at 1920 wide
		// and distance 10 the scale is 0.5*10*1 = 5.
		skyTransMultiplier = 1f * Mathf.Max(Screen.width, Screen.height) / 1920;
		float size = 0.5f * general.cameraDistance * skyTransMultiplier;

		skyTrans.localScale = new Vector3(size, size, 1);

        // Update rects, use to check if object is visible
        UpdateVisibleRects();
    }

    /// <summary>
    /// Draws a marker at the map centre computed in the last Update.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(centre, 3);
    }

    private Vector3 FromMainScreenToWorld(Vector3 v)
    {
        return Camera.main.ScreenToWorldPoint(v);
    }

    public void ResetCameraDistance()
    {
        general.cameraDistance = defaultCameraDistance;
        MoveAudioListenerInScene();
    }

    /// <summary>
    /// Positions in thousandths are turned into Unity units by dividing x and y by 1000. For
    /// example, (3000, 4000) against a camera at the origin gives 5.
    /// </summary>
    public float DistanceFromV2Point(V2Int v2)
    {
        return Vector2.Distance(new Vector2((float)v2.x / 1000, (float)v2.y / 1000)
            , new Vector2(camTrans.position.x, camTrans.position.y));
    }

    public void ToV2Int(V2Int pos)
    {
        // Converts the thousandths position to Unity units, with y foreshortened by angleY/1000.
        Vector3 toV3 = new Vector3((float)pos.x / 1000, (float)pos.y / 1000 *
            general.angleY / 1000, 0);

		// Translating by the difference from this object's position sets the absolute x and y
		// while keeping its z.
		camTrans.Translate (new Vector3 (toV3.x, toV3.y, transform.position.z) 
			- transform.position);

        // After the jump, things in camera-visible circles refresh their visibility at once, and
        // visible ones refresh their positions.
        foreach (var c in general.circles)
        {
            if (c.IsVisibleToCamera() > 0)
            {
                foreach (var v in c.things)
                {
                    //Show thing visibility
                    v.UpdateVisibilityToCamera();

                    if (v.visibleToCamera > 0)
                    {
                        v.UpdateTransformPosition();
                    }
                }
            }
        }

    }

    public void ToCircle(Circle c)
    {
        ToV2Int(c.currentPos);
    }


    public void ChangeZoom(float scrollDelta)
    {
        // The step grows as (1 + d/max)^3, from 1x at distance 0 to 8x at 70, so zooming far out
        // moves faster. The result is then clamped to 1..70.
        general.cameraDistance -= scrollDelta * zoomSpeed * Mathf.Pow(1f + general.cameraDistance / cameraDistanceMax, 3);

        general.cameraDistance =
            Mathf.Clamp(general.cameraDistance, cameraDistanceMin, cameraDistanceMax);

        MoveAudioListenerInScene();
        UpdateVisibleRects();
    }

    private void MoveAudioListenerInScene()
    {
        // The listener is placed at z = -cameraDistance; translating by the difference sets that
        // absolute depth.
        float targetPos = -general.cameraDistance;
        listener.transform.Translate(new Vector3(0, 0, targetPos - listener.transform.position.z));
    }

    private void UpdateVisibleRects()
    {
        // The large rect's pixel margin shrinks with zoom as 1800/sqrt(d): 1800 at d=1 and about
        // 304 at d=35. The small rect has no margin and matches the screen.
        float margins = 1800 / Mathf.Sqrt(general.cameraDistance);

        float margins2 = 0;

        // The rect
        Rect vr = new Rect();
        vr.x = -margins;
        vr.y = -margins;
        vr.width = Screen.width + 2 * margins;
        vr.height = Screen.height + 2 * margins;

        // Translate to world by corners
        Vector3 v1 = Camera.main.ScreenToWorldPoint(new Vector3(vr.x, vr.y, 0));
        Vector3 v2 = Camera.main.ScreenToWorldPoint(new Vector3(vr.xMax, vr.yMax, 0));
        
        // Translate to world sizes and calculate vector
        int wsw = Mathf.Abs(Mathf.RoundToInt(v1.x - v2.x));
        int wsh = Mathf.Abs(Mathf.RoundToInt(v1.y - v2.y));

        // Converts to thousandths, dividing y by angleY/1000 to undo the foreshortening. The y
        // origin is the top minus the height. Widths are rounded to whole units first, so the x
        // size is a multiple of 1000.
        visibleRectWorld.SetByWidthHeight(Mathf.RoundToInt(1000f * v1.x),
            Mathf.RoundToInt(1000f * (v2.y - wsh) * 1000 / general.angleY),
            1000 * wsw, 1000 * wsh * 1000 / general.angleY);


        // The rect
        vr = new Rect();
        vr.x = -margins2;
        vr.y = -margins2;
        vr.width = Screen.width + 2 * margins2;
        vr.height = Screen.height + 2 * margins2;

        // Translate to world by corners
        v1 = Camera.main.ScreenToWorldPoint(new Vector3(vr.x, vr.y, 0));
        v2 = Camera.main.ScreenToWorldPoint(new Vector3(vr.xMax, vr.yMax, 0));

        // Translate to world sizes and calculate vector
        wsw = Mathf.Abs(Mathf.RoundToInt(v1.x - v2.x));
        wsh = Mathf.Abs(Mathf.RoundToInt(v1.y - v2.y));

        visibleRectWorldSmall.SetByWidthHeight(Mathf.RoundToInt(1000f * v1.x),
            Mathf.RoundToInt(1000f * (v2.y - wsh) * 1000 / general.angleY),
            1000 * wsw, 1000 * wsh * 1000 / general.angleY);
    }

    public void ZoomToDistance()
    {
        // Targets half the max (35), the same value Awake gives
        // cameraDistanceMaxWherePeopleNoticeAttacks.
        cameraDistanceTarget = cameraDistanceMax / 2f;
    }

    /// <summary>
    /// The camera starts at max/10 (7) and Update then eases it in to the default of 5.
    /// </summary>
    public void ZoomAndPanForGameStart(Circle zoomCircle)
    {
        cameraDistanceTarget = defaultCameraDistance;
        general.cameraDistance = cameraDistanceMax / 10f;
    }

    public void ScreenShake()
    {
        // Each call adds 0.002 up to the 0.05 cap, so at least five calls (0.010) are needed
        // before any shake can show.
        screenShakeDistance = Mathf.Min(maxShake, screenShakeDistance + defaultShake);
    }

	/// <summary>
	/// This only activates the pattern object; nothing here deactivates it.
	/// </summary>
	public void EnableSky()
	{
		if (!skyPatternObject.activeSelf) {
			skyPatternObject.SetActive (true);
		}
	}
}
