// Part of the stand-in for the Unity engine (not Unity itself): the UnityEngine.UI components, written
// from the calls the game scripts make. Nothing is drawn; clicks are routed by EventSystem.HandleClick.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;

        // Recomputed from the current text on every access.
        public TextGenerator cachedTextGenerator => new TextGenerator(CountLines());

        // '\n' starts a new line; a line longer than the rect's width wraps at word boundaries,
        // estimating a glyph as half the font size wide.
        private int CountLines()
        {
            if (string.IsNullOrEmpty(text)) return 0;
            RectTransform rt = GetComponent<RectTransform>();
            float width = rt != null ? rt.rect.width : 0f;
            int perLine = width > 0f ? Math.Max(1, (int)(width / (fontSize * 0.5f))) : int.MaxValue;
            int lines = 0;
            foreach (string line in text.Split('\n'))
            {
                lines++;
                int used = 0;
                foreach (string word in line.Split(' '))
                {
                    int need = used == 0 ? word.Length : used + 1 + word.Length;
                    if (need <= perLine) { used = need; continue; }
                    if (used > 0) lines++;
                    used = word.Length;
                    while (used > perLine) { lines++; used -= perLine; }
                }
            }
            return lines;
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        // Like Unity, a change of value notifies the listeners.
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float _value;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        // Like Unity, the value is clamped to [minValue, maxValue] and a change notifies the listeners.
        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float _value;

        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class CanvasScaler : MonoBehaviour
    {
        private float _scaleFactor = 1f;

        // Like Unity's constant-pixel-size mode: the canvas is scaled by the factor.
        public float scaleFactor
        {
            get => _scaleFactor;
            set { _scaleFactor = value; transform.localScale = new Vector3(value, value, value); }
        }

        public float referencePixelsPerUnit { get; set; } = 100f;
    }

    // An enabled group places its active children, in sibling order and at their sizeDelta, in a column
    // down from its top edge (vertical) or a row right from its left edge (horizontal), centred across
    // (where Unity's default child-force-expand puts them); no padding or spacing. The engine calls
    // LayoutAll at the end of every frame (Unity lays out canvases before drawing them).
    public abstract class LayoutGroup : MonoBehaviour
    {
        internal static void LayoutAll()
        {
            foreach (Behaviour b in Engine.behaviours)
                if (b is HorizontalOrVerticalLayoutGroup g && g.enabled && !g.destroyed && g.gameObject.IsLive) g.Arrange();
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        internal void Arrange()
        {
            if (!(transform is RectTransform rt)) return;
            bool vertical = this is VerticalLayoutGroup;
            float x = -rt.sizeDelta.x / 2f, y = rt.sizeDelta.y / 2f; // its left and top edges, local space
            foreach (Transform child in transform)
            {
                if (!(child is RectTransform c) || !child.gameObject.activeSelf) continue;
                Vector2 size = c.sizeDelta;
                child.localPosition = vertical ? new Vector3(0f, y - size.y / 2f, child.localPosition.z)
                                               : new Vector3(x + size.x / 2f, 0f, child.localPosition.z);
                if (vertical) y -= size.y; else x += size.x;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}

namespace UnityEngine
{
    public class TextGenerator
    {
        public int lineCount { get; }

        internal TextGenerator(int lineCount) { this.lineCount = lineCount; }
    }
}
