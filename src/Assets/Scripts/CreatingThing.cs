using UnityEngine;

public class CreatingThing : MonoBehaviour
{
    public ThingType thingType;
    GameObject manager;
    General general;
    ManageUI manageUI;
    SpriteRenderer spriteRenderer;

    void Awake()
    {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Clear()
    {
        thingType = null;
        manageUI.manageCursors.SetCursorDefault();
        spriteRenderer.enabled = false;
    }

    public void CustomUpdate()
    {
        if (thingType == null)
        {
            return;
        }
        V2Int pos = manageUI.mouseWorldPos;
        manageUI.manageCursors.SetCursorBuild();
        spriteRenderer.enabled = true;
        spriteRenderer.sprite = thingType.sprite;
        transform.position = new Vector3(pos.x / ConstantsAndTools.FLOATTOGAMESCALE, pos.y / ConstantsAndTools.FLOATTOGAMESCALE * general.angleY / ConstantsAndTools.FLOATTOGAMESCALE, 0);

        if (!Input.GetMouseButtonDown(0) || UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        Player player = general.locallyControlledPlayer;
        Circle circle = general.CircleWithPoint(pos.x, pos.y, ConstantsAndTools.MAINCIRCLEONLY);
        if (circle == null || circle.IsValidForBuyingForPlayer(player, thingType) <= 0 || general.HasResourcesToBuy(player, thingType, 1) <= 0)
        {
            return;
        }
        WallPoint wallPoint = null;
        if (thingType.isWall > 0)
        {
            wallPoint = circle.WallPointClosestToPoint(pos.x, pos.y);
            if (wallPoint.thing != null)
            {
                return;
            }
        }
        general.AddOrderBuy(pos.x, pos.y, thingType, circle, wallPoint, player);
        if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
        {
            Clear();
        }
    }
}
