// Stand-in for Unity's Camera: view settings as state, and a plain perspective (or orthographic) projection from its transform and the Screen size.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public float[] layerCullDistances = new float[32];
        public bool orthographic;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The first enabled camera tagged MainCamera on an active object in the scene.
        public static Camera main
        {
            get
            {
                foreach (var root in Engine.Roots())
                    foreach (var c in root.GetComponentsInChildren<Camera>(false))
                        if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        /// <summary>
        /// This stub computes the aspect from the fixed Screen size and the viewport rect and does
        /// not let it be set, unlike Unity's Camera.aspect, which can be assigned.
        /// </summary>
        public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

        // Half the view height at distance z.
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position, up = t.up, fw = t.forward, right = Vector3.Cross(up, fw);
            float x = Vector3.Dot(d, right), y = Vector3.Dot(d, up), z = Vector3.Dot(d, fw), h = HalfHeight(z);
            return new Vector3(0.5f + x / (2f * h * aspect), 0.5f + y / (2f * h), z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 up = t.up, fw = t.forward, right = Vector3.Cross(up, fw);
            float h = HalfHeight(position.z);
            return t.position + right * ((position.x - 0.5f) * 2f * h * aspect) + up * ((position.y - 0.5f) * 2f * h) + fw * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3((rect.xMin + v.x * rect.width) * Screen.width, (rect.yMin + v.y * rect.height) * Screen.height, v.z);
        }
    }
}
