// Part of the stand-in for the Unity engine (not Unity itself): Camera, written from the calls the game
// scripts make. Orthographic maths as Unity's, camera looking down +z without rotation:
// world = camera position + (screen - screen size / 2) * (2 * orthographicSize / Screen.height).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        // The enabled camera on a live object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.cameras)
                    if (c.enabled && !c.destroyed && c.gameObject.tag == "MainCamera" && c.gameObject.IsLive) return c;
                return null;
            }
        }

        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        // z of the result = camera z + screen z (the distance in front of the camera).
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 cam = transform.position;
            return new Vector3(cam.x + (p.x - Screen.width / 2f) * UnitsPerPixel,
                               cam.y + (p.y - Screen.height / 2f) * UnitsPerPixel, cam.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 cam = transform.position;
            return new Vector3((p.x - cam.x) / UnitsPerPixel + Screen.width / 2f,
                               (p.y - cam.y) / UnitsPerPixel + Screen.height / 2f, p.z - cam.z);
        }
    }
}
