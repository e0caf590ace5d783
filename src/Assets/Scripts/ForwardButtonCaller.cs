/*
 * Lets Space, Return or keypad Enter press the Button on this object by invoking its click
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForwardButtonCaller : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            Button button = GetComponent<Button>();
            button.onClick.Invoke();
        }
    }
}
