/*
 * Waits until content import has reached its last step, then plays the attached VideoPlayer, and
 * at the video's end invokes the onClick of the sibling CloseIntroVideoButton as if it were
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class IntroVideo : MonoBehaviour
{
	VideoPlayer videoPlayer;
	
	public int startDone;
	public GameObject manager;
	public General general;
	public ManageContent manageContent;
	
	void Awake()
	{
		manager = GameObject.FindGameObjectWithTag("Manager");
		general = manager.GetComponent<General>();
		manageContent = manager.GetComponent<ManageContent>();
		
		startDone = 0;
	}
	
	void Update()
	{
		// startDone becomes 1 in StartVideo, so the video is started only once.
		if (startDone == 0 && manageContent.importingStep >= manageContent.lastImportingStep)
		{
			StartVideo();
		}
	}
	
	void StartVideo()
	{
		Debug.Log("Starting video");
		videoPlayer = GetComponent<VideoPlayer>();
        videoPlayer.loopPointReached += EndReached;
		videoPlayer.Play();
		startDone = 1;
	}

    void EndReached(VideoPlayer vp)
    {
		Debug.Log("Video end reached");
		// The button must be a direct child of this object's parent, named
		// "CloseIntroVideoButton".
		Button b = transform.parent.Find("CloseIntroVideoButton").gameObject.GetComponent<Button>();
		b.onClick.Invoke();
    }
}
