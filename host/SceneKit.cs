// Stand-in for the Unity player (not part of the game): helpers that create scene objects the way Unity's
// scene file and the inspector did, using only Unity's API as the engine stand-in provides it.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneKit
{
    // A plain object under a parent (null = a root object).
    public static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    // A world object at a local position under its parent.
    public static GameObject WorldObj(string name, Transform parent, float x = 0, float y = 0, string tag = null)
    {
        GameObject go = Obj(name, parent, tag);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // A world object with a SpriteRenderer (no sprite: the game's import assigns them).
    public static SpriteRenderer SpriteObj(string name, Transform parent, string tag = null)
    {
        return Add<SpriteRenderer>(WorldObj(name, parent, 0, 0, tag));
    }

    // A UI object: RectTransform of w x h whose centre is the screen point (cx, cy) (Screen Space Overlay).
    public static GameObject UI(string name, Transform parent, float cx, float cy, float w, float h, string tag = null)
    {
        GameObject go = Obj(name, parent, tag);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        go.transform.position = new Vector3(cx, cy, 0);
        return go;
    }

    // A UI object placed relative to its parent's centre (for prefab children).
    public static GameObject UILocal(string name, Transform parent, float dx, float dy, float w, float h, string tag = null)
    {
        GameObject go = UI(name, parent, 0, 0, w, h, tag);
        go.transform.localPosition = new Vector3(dx, dy, 0);
        return go;
    }

    public static Image Img(string name, Transform parent, float cx, float cy, float w, float h)
    {
        return Add<Image>(UI(name, parent, cx, cy, w, h));
    }

    public static Text Label(string name, Transform parent, float cx, float cy, float w, float h, string text)
    {
        Text t = Add<Text>(UI(name, parent, cx, cy, w, h));
        t.text = text;
        return t;
    }

    public static Text LabelLocal(string name, Transform parent, float dx, float dy, float w, float h, string text)
    {
        Text t = Add<Text>(UILocal(name, parent, dx, dy, w, h));
        t.text = text;
        return t;
    }

    // A menu button as the scene held them: RectTransform, Image, Button, MainMenuButtons, a child "Text"
    // (Text) with its label; onClick calls MainMenuButtons.CustomMouseDown (the click sound the scene's
    // pointer-down trigger played; not for buttons the game presses itself) and then the handler chosen by
    // `handler` (null = no handler).
    public static MainMenuButtons MenuButton(string name, Transform parent, float cx, float cy, float w, float h,
        string label, Func<MainMenuButtons, UnityAction> handler, string tag = null, int nr = 0, bool clickSound = true)
    {
        GameObject go = UI(name, parent, cx, cy, w, h, tag);
        Add<Image>(go);
        Button button = Add<Button>(go);
        MainMenuButtons mmb = Add<MainMenuButtons>(go);
        mmb.nr = nr;
        LabelLocal("Text", go.transform, 0, 0, w, h, label);
        if (clickSound) button.onClick.AddListener(mmb.CustomMouseDown);
        if (handler != null) button.onClick.AddListener(handler(mmb));
        return mmb;
    }

    // A button wired to some other component's handler (IntroText, SocialButton, ...), with a "Text" label.
    public static Button PlainButton(string name, Transform parent, float cx, float cy, float w, float h,
        string label, UnityAction handler, string tag = null)
    {
        GameObject go = UI(name, parent, cx, cy, w, h, tag);
        Add<Image>(go);
        Button button = Add<Button>(go);
        LabelLocal("Text", go.transform, 0, 0, w, h, label);
        if (handler != null) button.onClick.AddListener(handler);
        return button;
    }

    // AddComponent (the stand-in gives it the values Unity's serializer gives a scene component).
    public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    public static Sprite BlankSprite(string name)
    {
        Texture2D tex = new Texture2D(1, 1);
        Sprite s = Sprite.Create(tex, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }
}
