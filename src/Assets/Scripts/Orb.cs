/*
 * Moves a small sprite that trails a target Thing at a random offset, using integer positions in
 * thousandths of a world unit. Update shows or hides it along with the target's visual group,
 * destroys it once the target is gone, and moves it only while the game is not paused. Speed grows
 * with distance while the orb is farther than its comfort distance and decays toward zero inside
 * it.
 */
using UnityEngine;

public class Orb : MonoBehaviour
{
    public Orb orb;
    public GameObject visualGroup;
    public SpriteRenderer spriteRenderer;

    public V2Int currentPos;
    public int realSpeed;
    V2Int unitVector;
    

    GameObject manager;
    public ManageContent manageContent;
    public GenerateMap generateMap;
    public General general;
    public ManageUI manageUI;
    public ManageSound manageSound;

    public int vspeed;
    public int hspeed;
    public V2Int targetPos;

    public Thing targetThing;

    public int type; //0 gather
    
    int targetX;
    int targetY;

    int xOff;
    int yOff;

    int comfyDist; //random per orb

    public int currentDistance;


    void Awake()
    {
        manager = GameObject.FindGameObjectWithTag("Manager");
        orb = GetComponent<Orb>();

        manageContent = manager.GetComponent<ManageContent>();
        generateMap = manager.GetComponent<GenerateMap>();

        general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();
        manageSound = general.manageSound;


        visualGroup = transform.Find("VisualGroup").gameObject;
        spriteRenderer = visualGroup.GetComponent<SpriteRenderer>();

        hspeed = 0;
        vspeed = 0;
    }

    public void Init(int xx, int yy, Thing ttargetThing, int ttype)
    {
        type = ttype;

        targetThing = ttargetThing;

        // Each orb picks its own offset and comfort distance, so several orbs on one target spread
        // apart.
        xOff = Random.Range(-250, 250);
        yOff = Random.Range(-250, 250);

        comfyDist = Random.Range(300, 700);

        currentPos = new V2Int(xx, yy);
        // Y is scaled by general.angleY over 1000 before the fixed-point value is turned into
        // world units.
        transform.position = new Vector3(currentPos.x / 1000f, (currentPos.y * general.angleY / 1000f/1000f), transform.position.z);
    }

    void Update()
    {
        // A destroyed Unity object compares equal to null, so the orb removes itself along with
        // its target.
        if (targetThing == null)
        {
            Remove();
            return;
        }
        if (targetThing.visualGroup.activeSelf == true)
        {
            if (visualGroup.activeSelf == false)
            {
                visualGroup.SetActive(true);
            }
        }
        else
        {
            if (visualGroup.activeSelf == true)
            {
                visualGroup.SetActive(false);
            }
        }
        if (general.isPaused == 0)
        {
            MoveAround();
        }
    }

    void MoveAround()
    {
        targetX = targetThing.currentPos.x + xOff;
        targetY = targetThing.currentPos.y + yOff;
        targetPos = new V2Int(targetX, targetY);
        unitVector = V2Int.AMinusB(targetPos, currentPos);
        currentDistance = unitVector.magnitude;
        if (currentDistance > comfyDist)
        {
            // Beyond comfyDist the speed is 1.5 times the distance; inside it the speed kept from
            // the previous frame shrinks to four fifths minus 1 each frame, e.g. 100 becomes 79,
            // until it reaches 0.
            realSpeed = unitVector.magnitude * 3 / 2;
        }
        else
        {
            realSpeed = Mathf.Max(0, realSpeed * 4/5 - 1);
        }

        if (unitVector.magnitude != 0)
        {
            // Multiplying before dividing keeps integer precision: a distance of 1000 along x with
            // dTime 16 gives realSpeed 1500 and hspeed 1500*1000/1000*16/1000 = 24.
            hspeed = realSpeed * unitVector.x / unitVector.magnitude * general.dTime / 1000;
            vspeed = realSpeed * unitVector.y / unitVector.magnitude * general.dTime / 1000;
        }
        else
        {
            hspeed = 0;
            vspeed = 0;
        }

        if (hspeed != 0 || vspeed != 0)
        {
            currentPos = new V2Int(currentPos.x + hspeed, currentPos.y + vspeed);
            transform.position = new Vector3(currentPos.x / 1000f, (currentPos.y * general.angleY / 1000f/1000f), transform.position.z);
        }
    }

    public void Remove()
    {
        Destroy(gameObject);
    }
}
