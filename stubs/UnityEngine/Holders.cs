// Stands in for the Unity engine: inspector attributes and the rendering, audio, particle, camera and asset
// classes, as plain holders of the values the scripts set and read (nothing is drawn or played).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// The tooltip text, and the min and max given to RangeAttribute below, are dropped; Unity's
	/// attributes keep them in public read-only fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } }

	// assets
	public class Shader : Object { }
	public class Material : Object { public Shader shader; public Vector2 mainTextureOffset; }
	public class Sprite : Object { }
	public class Font : Object { }
	public class RuntimeAnimatorController : Object { }
	public class TextAsset : Object
	{
		public string text = "";
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}
	/// <summary>length (seconds) is set by the host.</summary>
	public class AudioClip : Object { public float length; }

	public enum TextureFormat { RGB24 = 3 }
	public class Texture : Object { public int width { get; set; } public int height { get; set; } }
	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}
	public class Texture2D : Texture
	{
		public Color[] pixels = new Color[0];
		public Texture2D() { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width; this.height = height; pixels = new Color[width * height];
		}
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		/// <summary>Nothing is rendered, so the pixels read are black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < width && destY + y < height) pixels[(destY + y) * width + destX + x] = Color.black;
		}
		public void Apply() { }
	}

	// renderers
	public class Renderer : Component
	{
		/// <summary>No culling happens: visible unless the host says otherwise.</summary>
		public bool isVisible = true;
		public bool enabled = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		[SerializeField] Material[] m_Materials = new Material[0];
		/// <summary>
		/// The getter returns the stored material itself, whereas Unity's material and materials
		/// getters first give this renderer its own copies, so edits here also change every other
		/// holder of that material.
		/// </summary>
		public Material material
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set { var m = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1]; m[0] = value; m_Materials = m; }
		}
		public Material[] materials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])(value ?? new Material[0]).Clone(); }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public bool updateWhenOffscreen; }
	public class SpriteRenderer : Renderer { }

	/// <summary>
	/// Does nothing; Unity merges the static meshes under the root for batching.
	/// </summary>
	public static class StaticBatchingUtility { public static void Combine(GameObject staticBatchRoot) { } }

	public static class RenderSettings { public static Color ambientLight; public static float ambientIntensity = 1; }

	public static class QualitySettings
	{
		static int level;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) { level = index; }
	}

	// camera and lights
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5;
		public bool orthographic;
		public RenderTexture targetTexture;
		public void Render() { }
		/// <summary>0..1 across the view (Screen's aspect), z = distance along the camera's forward.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float aspect = (float)Screen.width / Screen.height;
			float halfH = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector3(0.5f + p.x / (halfH * aspect) / 2, 0.5f + p.y / halfH / 2, p.z);
		}
	}
	public class Light : Behaviour { public float range = 10, intensity = 1, bounceIntensity = 1; public Color color = Color.white; }
	public class Projector : Behaviour { public float fieldOfView = 60; }

	// audio
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1, spatialBlend;
		public bool mute, loop, isPlaying;
		/// <summary>
		/// isPlaying stays true until Stop, even for a clip that does not loop; in Unity it turns
		/// false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
	public class AudioListener : Behaviour { }

	/// <summary>Unity 5.5 API. Emit adds to particleCount (particles never die: nothing is simulated).</summary>
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying;
		public int particleCount;
		/// <summary>The death sub-emitter (a child system); null unless set, as in Unity.</summary>
		[SerializeField] ParticleSystem m_Death0;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { particleCount += count; }
		public SubEmittersModule subEmitters => new SubEmittersModule(this);
		public struct SubEmittersModule
		{
			readonly ParticleSystem owner;
			internal SubEmittersModule(ParticleSystem owner) { this.owner = owner; }
			public ParticleSystem death0 { get => owner.m_Death0; set => owner.m_Death0 = value; }
		}
	}

	public class CanvasGroup : Behaviour { public float alpha = 1; }

	// immediate-mode GUI
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class GUIStyleState { public Color textColor = Color.black; }
	public class GUIStyle { public TextAnchor alignment; public int fontSize; public GUIStyleState normal = new GUIStyleState(); }
	public static class GUI
	{
		/// <summary>The text of the last Label drawn.</summary>
		public static string lastLabel;
		public static void Label(Rect position, string text, GUIStyle style) { lastLabel = text; }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}
