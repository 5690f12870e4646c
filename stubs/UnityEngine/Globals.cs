// Stand-in for the Unity engine's global state and attributes: Unity does not run here. Written from
// the callers in src/ and example/; Engine.Reset puts the state back as it is here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed for a frame when it starts: the frame's step times timeScale.
		/// </summary>
		public static float deltaTime;
		public static float timeScale = 1f;
		public static float time;
	}

	public static class Screen
	{
		public static int width;
		public static int height;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		// What a phone plays at until the project sets it.
		public static int targetFrameRate = 30;
	}

	public static class RenderSettings
	{
		public static Material skybox;
		public static Color ambientSkyColor;
		public static Color ambientEquatorColor;
		public static Color ambientGroundColor;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// max is left out.
		/// </summary>
		public static int Range(int min, int max)
		{
			return min < max ? random.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(random.NextDouble());
				return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
			}
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>
		/// What the host put there under path, else null.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			return assets.GetValueOrDefault(path) as T;
		}

		/// <summary>
		/// The host's part, which Unity has no member for: the prefab leaves the scene and is kept
		/// under path.
		/// </summary>
		public static void Add(string path, GameObject prefab)
		{
			foreach(Transform t in prefab.GetComponentsInChildren<Transform>())Engine.scene.Remove(t.gameObject);
			assets[path] = prefab;
		}
	}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}

namespace UnityEngine.Rendering
{
	public static class OnDemandRendering
	{
		/// <summary>
		/// Render every Nth frame; the stand-in draws nothing and runs every frame's Update.
		/// </summary>
		public static int renderFrameInterval = 1;
	}
}
