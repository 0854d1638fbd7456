// Stand-in for Unity: the scene, its objects and their components, as far as the game's scripts use them.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class GameObject
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string name;
        public Transform transform = new Transform();
        public bool isStatic;

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
        }

        public static GameObject Find(string name)
        {
            return scene.Find(go => go.name == name);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Sprite sprite = GetComponent<SpriteRenderer>()?.sprite;
            if (component is BoxCollider box && sprite != null)
            {
                box.size = new Vector3(sprite.rect.width / 100, sprite.rect.height / 100, 0.2f);
            }
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.Find(c => c is T);
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color32 color;
    }

    public class Sprite
    {
        internal Texture2D texture;
        internal Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is ignored in this stub, whereas Unity uses it as the sprite's origin
            // within its rect.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Texture2D
    {
        public int width, height;
        internal string name;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size from IHDR and the name from the tEXt chunk "Title"; the pixels are not drawn here.
        public bool LoadImage(byte[] data)
        {
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            for (int at = 8, length; at < data.Length; at += 12 + length)
            {
                length = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(at));
                if (Encoding.ASCII.GetString(data, at + 4, 4) != "tEXt") continue;
                string[] text = Encoding.Latin1.GetString(data, at + 8, length).Split('\0');
                if (text[0] == "Title") name = text[1];
            }
            // Always true here, unlike Unity, which returns false when the data cannot be decoded.
            return true;
        }
    }

    public class Camera : Component
    {
        // Orthographic size 5 on a 540×960 px screen: 96 px a unit.
        internal const float halfWidth = 270 / 96f, halfHeight = 5, pixelsPerUnit = 96;
        /// <summary>
        /// The first Camera constructed becomes main here; Unity returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get; private set; }
        public bool orthographic;
        public CameraClearFlags clearFlags;
        public Color32 backgroundColor;

        public Camera()
        {
            if (main == null) main = this;
        }

        public Ray ScreenPointToRay(Vector3 pixel)
        {
            Vector3 c = gameObject.transform.position;
            return new Ray(new Vector3(c.x + pixel.x / pixelsPerUnit - halfWidth, c.y + pixel.y / pixelsPerUnit - halfHeight, c.z), new Vector3(0, 0, 1));
        }

        /// <summary>
        /// The returned z is always 0 here; Unity gives the point's distance from the camera in
        /// world units.
        /// </summary>
        internal Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 c = gameObject.transform.position;
            return new Vector3((point.x - c.x + halfWidth) * pixelsPerUnit, (point.y - c.y + halfHeight) * pixelsPerUnit, 0);
        }
    }

    public enum CameraClearFlags { SolidColor }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // The nearest box collider (position ± size × localScale / 2) that the ray passes through.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.PositiveInfinity;
            foreach (GameObject go in GameObject.scene)
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null) continue;
                Vector3 p = go.transform.position, s = go.transform.localScale;
                // Starting near at 0 makes a box that contains the ray's origin count as a hit at
                // distance 0; Unity does not detect colliders that the ray starts inside.
                float near = 0, far = float.PositiveInfinity;
                Slab(ray.origin.x, ray.direction.x, p.x, box.size.x * s.x / 2, ref near, ref far);
                Slab(ray.origin.y, ray.direction.y, p.y, box.size.y * s.y / 2, ref near, ref far);
                Slab(ray.origin.z, ray.direction.z, p.z, box.size.z * s.z / 2, ref near, ref far);
                if (near <= far && near < nearest)
                {
                    nearest = near;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }

        private static void Slab(float origin, float direction, float centre, float half, ref float near, ref float far)
        {
            float t1 = (centre - half - origin) / direction, t2 = (centre + half - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
        }
    }
}
