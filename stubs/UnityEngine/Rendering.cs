// Stand-in for Unity's UnityEngine rendering: a top-down orthographic camera, materials, renderers, textures, cursor, gizmos.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsByType<Camera>(FindObjectsSortMode.None))
                {
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        private float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// Unlike Unity, which uses the camera's rotation and projection, this stub treats the
        /// camera as looking straight down. A screen point maps to world x and z around the camera,
        /// scaled by orthographicSize, and the ray always points down.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = transform.position;
            float k = UnitsPerPixel;
            Vector3 origin = new Vector3(p.x + (position.x - Screen.width / 2f) * k, p.y, p.z + (position.y - Screen.height / 2f) * k);
            return new Ray(origin, Vector3.down);
        }

        /// <summary>
        /// This also ignores the camera's rotation, unlike Unity; z here is the camera's height
        /// above the point.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - p.x) / k + Screen.width / 2f, (position.z - p.z) / k + Screen.height / 2f, p.y - position.y);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        /// <summary>
        /// Copies only the name and colour, where Unity copies the whole material.
        /// </summary>
        public Material(Material source) => (name, color) = (source.name, source.color);
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetColor(string name, Color value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public Color GetColor(string name) => values.TryGetValue(name, out object v) && v is Color c ? c : default;
        public void Clear() => values.Clear();

        internal void CopyTo(MaterialPropertyBlock dest)
        {
            dest.values.Clear();
            foreach (var kv in values)
            {
                dest.values[kv.Key] = kv.Value;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        private bool instanced;
        private MaterialPropertyBlock block;

        public Material sharedMaterial
        {
            set
            {
                m_Material = value;
                instanced = false;
            }
        }

        public Material material
        {
            get
            {
                if (!instanced && m_Material != null)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    instanced = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                instanced = true;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                block = null;
                return;
            }
            block = new MaterialPropertyBlock();
            properties.CopyTo(block);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            block?.CopyTo(dest);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public Gradient colorGradient = new Gradient();

        /// <summary>
        /// Does nothing, where Unity removes the trail's points.
        /// </summary>
        public void Clear()
        {
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) => (color, this.time) = (col, time);
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) => (this.alpha, this.time) = (alpha, time);
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = (GradientColorKey[])colorKeys.Clone();
            this.alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
        }
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) => (this.width, this.height, format) = (width, height, textureFormat);

        /// <summary>
        /// Keeps no pixels: unlike Unity, nothing is read from the active render texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) => (this.width, this.height) = (width, height);

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) =>
            new RenderTexture(width, height, depthBuffer);

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Draws nothing, where Unity copies source into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }
    }

    public enum CursorMode
    {
        ForceSoftware = 1
    }

    public static class Cursor
    {
        /// <summary>
        /// Empty, so the cursor never changes in this stub, unlike in Unity.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) => new Sprite
        {
            texture = texture,
            rect = rect,
            pivot = pivot,
            name = texture != null ? texture.name : ""
        };
    }

    public class ParticleSystem : Component
    {
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class DecalProjector : Behaviour
    {
        public Material material;
        public Vector3 size = Vector3.one;
    }
}
