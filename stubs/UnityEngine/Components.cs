// Stand-in for the Unity engine's components and materials: Unity does not run here, nothing is
// drawn. Written from the callers in src/ and example/.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A perspective camera over the whole Screen: pixels from the bottom left, z the distance along
	/// the camera's forward.
	/// </summary>
	public class Camera : Component
	{
		public float fieldOfView = 60f;

		Vector3 Frustum(float z)
		{
			float h = z * (float)Math.Tan(fieldOfView * Mathf.PI / 360f);
			return new Vector3(h * Screen.width / Screen.height, h, z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.rotation.inverse * (position - transform.position);
			Vector3 f = Frustum(p.z);
			return new Vector3((p.x / f.x + 1f) * 0.5f * Screen.width, (p.y / f.y + 1f) * 0.5f * Screen.height, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 f = Frustum(position.z);
			Vector3 p = new Vector3((position.x / Screen.width * 2f - 1f) * f.x, (position.y / Screen.height * 2f - 1f) * f.y, position.z);
			return transform.position + transform.rotation * p;
		}
	}

	public class Light : Component
	{
		public float intensity = 1f;
	}

	public class AudioListener : Component
	{
		public static bool pause;
	}

	public class Material
	{
		readonly Dictionary<string, float> floats;
		readonly Dictionary<string, Vector4> vectors;
		readonly Dictionary<string, Color> colors;

		public Material()
		{
			floats = new Dictionary<string, float>();
			vectors = new Dictionary<string, Vector4>();
			colors = new Dictionary<string, Color>();
		}

		public Material(Material source)
		{
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			colors = new Dictionary<string, Color>(source.colors);
		}

		public float GetFloat(string name) { return floats.GetValueOrDefault(name); }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public Vector4 GetVector(string name) { return vectors.GetValueOrDefault(name); }
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
		public Color GetColor(string name) { return colors.GetValueOrDefault(name); }
		public void SetColor(string name, Color value) { colors[name] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownMaterial;

		/// <summary>
		/// The renderer's own copy of its material, made on first use.
		/// </summary>
		public Material material
		{
			get
			{
				if(!ownMaterial)
				{
					sharedMaterial = new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color color, float time)
		{
			this.color = color;
			this.time = time;
		}
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	public class Gradient
	{
		public GradientColorKey[] colorKeys;
		public GradientAlphaKey[] alphaKeys;

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		Gradient lifetimeColor;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule { system = this }; } }

		/// <summary>
		/// A view on its particle system: what is assigned to color stays with the system.
		/// </summary>
		public struct ColorOverLifetimeModule
		{
			internal ParticleSystem system;

			public Gradient color
			{
				get { return system.lifetimeColor; }
				set { system.lifetimeColor = value; }
			}
		}
	}
}
