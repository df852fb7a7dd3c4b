// Stand-in for the Unity engine (see README.md): asset types (textures, sprites, shaders, materials, audio clips) and Graphics.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Never returns null here, even for an unknown shader name, unlike Unity's Shader.Find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : default(Vector4); }
    }

    public class AudioClip : Object { }

    public static class Graphics
    {
        /// <summary>
        /// This stub does nothing, so the destination texture is left unchanged; Unity draws the
        /// source into it through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
