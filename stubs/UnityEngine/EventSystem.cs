// Part of the stand-in for the Unity engine (not Unity itself): the UI event system, written from the
// calls the game scripts make. A UI object's transform.position is its centre in screen pixels and its
// screen rect is that centre +- RectTransform.sizeDelta * lossyScale / 2 (Screen Space Overlay).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem _current;

        // The last enabled EventSystem; one is created when the scene has none.
        public static EventSystem current
        {
            get
            {
                if (_current == null)
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return _current;
            }
            set { _current = value; }
        }

        private void OnEnable() { _current = this; }

        // True while the mouse is over an active raycast-target Graphic (Text excluded) or a Button.
        public bool IsPointerOverGameObject()
        {
            Vector3 mouse = Input.mousePosition;
            foreach (GameObject go in UIObjectsInDrawOrder())
            {
                if (!ScreenRectContains(go, mouse)) continue;
                Button button = go.GetComponent<Button>();
                if (button != null && button.enabled) return true;
                foreach (Graphic g in go.GetComponents<Graphic>())
                    if (g.enabled && g.raycastTarget && !(g is Text)) return true;
            }
            return false;
        }

        // Called by the engine on a left-button press: the top-most active, enabled and interactable Button,
        // Toggle or Slider whose screen rect holds the point acts like Unity's: a Button invokes onClick, a
        // Toggle flips isOn, a Slider takes the value at the point's place along its width (left = minValue).
        // A listener's exception is logged (Debug.LogException, Engine.exceptions) and the frame goes on.
        public static void HandleClick(Vector3 screenPoint)
        {
            Selectable top = null;
            foreach (GameObject go in UIObjectsInDrawOrder())
                foreach (Selectable s in go.GetComponents<Selectable>())
                    if ((s is Button || s is Toggle || s is Slider) && s.enabled && s.interactable && ScreenRectContains(go, screenPoint))
                        top = s;
            try
            {
                if (top is Button button) button.onClick.Invoke();
                else if (top is Toggle toggle) toggle.isOn = !toggle.isOn;
                else if (top is Slider slider)
                {
                    float width = ((RectTransform)slider.transform).sizeDelta.x * slider.transform.lossyScale.x;
                    float t = Mathf.Clamp01((screenPoint.x - (slider.transform.position.x - width / 2f)) / width);
                    slider.value = Mathf.Lerp(slider.minValue, slider.maxValue, t);
                }
            }
            catch (System.Exception e) { Engine.Report(e); }
        }

        // Active-in-hierarchy objects, depth first from the root objects in creation order:
        // parents before children, earlier siblings before later ones (later ones draw on top).
        private static List<GameObject> UIObjectsInDrawOrder()
        {
            var result = new List<GameObject>();
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
                if (go.transform.parent == null) Walk(go.transform, result);
            return result;
        }

        private static void Walk(Transform t, List<GameObject> result)
        {
            if (!t.gameObject.activeInHierarchy) return;
            result.Add(t.gameObject);
            foreach (Transform child in t) Walk(child, result);
        }

        private static bool ScreenRectContains(GameObject go, Vector3 point)
        {
            RectTransform rt = go.GetComponent<RectTransform>();
            if (rt == null) return false;
            Vector3 centre = go.transform.position;
            Vector3 scale = go.transform.lossyScale;
            float halfW = rt.sizeDelta.x * scale.x / 2f, halfH = rt.sizeDelta.y * scale.y / 2f;
            return point.x >= centre.x - halfW && point.x <= centre.x + halfW
                && point.y >= centre.y - halfH && point.y <= centre.y + halfH;
        }
    }
}
