/*
 * Floating text that rises from where it is spawned and destroys itself after 2000 units of game
 * time. It stays frozen in place while the game is paused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FlyingLabel : MonoBehaviour
{
    Text textRenderer;
    Text textShadowRenderer;
    GameObject textObject;
    GameObject textShadowObject;
    int duration;
    Vector3 moveVector;
    GameObject manager;
    General general;

    void Awake()
    {
        manager = GameObject.FindGameObjectWithTag("Manager");
        general = manager.GetComponent<General>();
        textObject = transform.Find("Text").gameObject;
        textShadowObject = transform.Find("TextShadow").gameObject;
        textRenderer = textObject.GetComponent<Text>();
        textShadowRenderer = textShadowObject.GetComponent<Text>();
        duration = 2 * 1000;
        moveVector = new Vector3(0.0f, 0.3f, 0.0f);
    }

    void Update()
    {
        if (general.isPaused != 0)
            return;
        // With a dTime of 16, the label rises 0.3 * 16 / 1000 = 0.0048 units per frame, or 0.6
        // units over its lifetime.
        duration -= general.dTime;
        if (duration <= 0)
            Destroy(gameObject);
        transform.Translate(moveVector * (float)general.dTime / 1000.0f);
    }

    public void Init(string ttext, Color tcolor)
    {
        textRenderer.text = ttext;
        textShadowRenderer.text = ttext;
        // Only the main text takes the colour, and the shadow keeps the colour it already has.
        textRenderer.color = tcolor;
    }
}
