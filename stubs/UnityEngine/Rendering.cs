// Stand-in for Unity's rendering types: Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, Mesh, Material, Camera, Gizmos and ScriptableObject.
using System;
using System.Collections.Immutable;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class Material : Object
    {
        ImmutableDictionary<string, Color> colors = ImmutableDictionary<string, Color>.Empty;

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;

        public void SetColor(string name, Color value)
        {
            colors = colors.SetItem(name, value);
        }

        /// <summary>
        /// Does nothing in this stub, so the value is dropped; Unity's Material.SetVector stores it
        /// as a named shader property.
        /// </summary>
        public void SetVector(string name, Vector4 value)
        {
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (position.x / Screen.width * 2f - 1f) * halfHeight * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * halfHeight;
            var t = transform;
            return t.position + t.right * x + t.up * y + t.forward * position.z;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// These three draw calls have empty bodies here, whereas Unity draws the gizmo in the
        /// Scene view.
        /// </summary>
        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }
}
