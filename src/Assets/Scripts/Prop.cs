/*
 * Gives a placed prop its sprite, draw order and footprint rectangle. Awake caches the renderer
 * and sets scale, and Init relies on both, so Init must run after Awake.
 */
using UnityEngine;

public class Prop : MonoBehaviour
{

	[HideInInspector] public PropType propType;
	[HideInInspector] public SpriteRenderer spriteRenderer;
	[HideInInspector] public V2Int currentPos;
	[HideInInspector] public Circle circle;
	[HideInInspector] public int scale ;
	[HideInInspector] public Rect rect;
	[HideInInspector] public int spriteIndex;

	private GameObject manager;
	private General general;
	private ManageContent manageContent;
	private Animator animator;

	void Awake()
	{
		manager = GameObject.Find ("Manager");
		general = manager.GetComponent<General> ();
		manageContent = general.manageContent;

		spriteRenderer = GetComponent<SpriteRenderer> ();
		animator = GetComponent<Animator> ();

		scale = 7;
	}	

	public int Init(PropType propType, int spriteIndex, Circle circle, V2Int currentPos)
	{


		this.propType = propType;
		this.spriteIndex = spriteIndex;
		spriteRenderer.sprite = propType.sprites [spriteIndex];
		this.circle = circle;
		this.currentPos = currentPos;

		spriteRenderer.sortingLayerName = propType.sortingLayerName;
		if (spriteRenderer.sortingLayerName != "Terrain") {
			// Lower props draw in front: at y = 1.25 the order is -125 plus the type's offset.
			spriteRenderer.sortingOrder = -Mathf.RoundToInt(100.0f * transform.position.y) + propType.sortingOrder;
		}
			

		// Integer math: a dimension of 300 gives 300 * 7 / 1000 = 2, and anything under 143 gives
		// 0.
		int width =  propType.dimensions[spriteIndex].x * scale / 1000;
		int height =  propType.dimensions[spriteIndex].y * scale / 1000;
		// The rectangle is centered horizontally on currentPos, with y shifted up by half the
		// height.
		rect = new Rect (currentPos.x - width/2, currentPos.y + height/2, width, height);

		return 1;
	}
}
