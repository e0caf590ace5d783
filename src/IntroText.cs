/*
 * Shows an intro panel with the game mode's name and a text built from the mode description and
 * two tutorial tips; closing it by click or Escape unpauses the game, hides the panel and starts
 * the camera zoom to the local player's start circle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Lean.Pool;

public class IntroText : MonoBehaviour
{
	GameObject manager;
	General general;
	public Text title;
	public Text text;
	GameObject panel;

	void Awake()
	{
		manager = GameObject.Find("Manager");
		general = manager.GetComponent<General>();
        panel = transform.Find("Panel").gameObject;
        
		title = panel.transform.Find("Title").GetComponent<Text>();
		text = panel.transform.Find("Text").GetComponent<Text>();
	}
	
	public void Click()
	{
		general.UnPause();
		gameObject.SetActive(false);
		// Order: unpause first, then hide the panel, then start the camera move.
		general.manageUI.cameraMoves.ZoomAndPanForGameStart(general.locallyControlledPlayer.startCircle);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) == true)
		{
			// Escape closes the panel the same way a click does, after setting ManageUI's
			// escapeRePressDelay to 0.25.
			GameObject.Find("Manager").GetComponent<ManageUI>().escapeRePressDelay = 0.25f;
			Click();
		}
	}
	
	void OnEnable()
	{
		//die sind null wenn die im Editor ist
		if (general == null || general.localizationManager == null)
		{
			return;
		}
		
		title.text = general.gameMode.name;
		
		string s = string.Empty;
		s += general.gameMode.description + "\n\n";
		// The tip at index 0 always appears, followed by GetNextTip's result; the list must be
		// non-empty and that result non-null.
		s += general.tutorialManager.tutorialTips[0].text + "\n\n";
		TutorialTip tutorialTip = general.tutorialManager.GetNextTip();
		s += string.Empty + tutorialTip.text + "\n\n";
		text.text = s;
	}
}
