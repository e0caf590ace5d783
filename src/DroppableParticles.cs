using UnityEngine;

public class DroppableParticles : MonoBehaviour
{
	public GameObject owner;
	public int isDropped;
	public int timeLeft;
	public Circle circle;
	General general;

	void Awake() {
		general = GameObject.FindGameObjectWithTag("Manager").GetComponent<General>();
		isDropped = 0;
	}

	public void Init(GameObject towner) {
		owner = towner;
		isDropped = 0;
	}

	public void Drop(V2Int pos, Circle tcircle, int durationMs, int tunused) {
		if(!gameObject.activeSelf) {
			Destroy(gameObject);
			return;
		}
		isDropped = 1;
		owner = null;
		circle = tcircle;
		timeLeft = durationMs;
		transform.SetParent(general.generateMap.thingsGroup.transform);
		transform.position = new Vector3(pos.x / 1000f, pos.y / 1000f * general.angleY / 1000f, 0);
	}

	void Update() {
		if(isDropped <= 0) {
			return;
		}
		timeLeft -= general.dTime;
		if(timeLeft <= 0) {
			Destroy(gameObject);
		}
	}
}
