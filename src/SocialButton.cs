/*
 * Button handlers that each open a fixed page in the browser: share pages on three social sites
 * and a community forum.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialButton : MonoBehaviour {
	
	void Start () {
		
	}
	
	public void ShareFB () {
		Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=gamejolt.com/games/circle-empires/121625");
	}

	public void Tweet () {
		Application.OpenURL("https://twitter.com/home?status=gamejolt.com/games/circle-empires/121625");
	}

	public void ShareGooglePlus () {
		Application.OpenURL("https://plus.google.com/share?url=gamejolt.com/games/circle-empires/121625");
	}
	
	public void CommunityForum () {
		Application.OpenURL("http://www.game-home.example/forum");
	}
}
