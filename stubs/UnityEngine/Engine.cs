// Stand-in for the Unity engine's own loop, which Unity has no member for: the example (the engine's
// scene and the Android host) calls Frame to play a frame and Reset to start a new scene.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>();

		internal class Pending
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		/// <summary>
		/// Plays one frame of step seconds: Start once on each behaviour not yet started, Update on
		/// each, then the Invokes that have come due.
		/// </summary>
		public static void Frame(float step)
		{
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach(GameObject go in scene.ToArray())
			{
				foreach(Component c in go.components)
				{
					if(c is MonoBehaviour b)behaviours.Add(b);
				}
			}
			foreach(MonoBehaviour b in behaviours)
			{
				if(b.started)continue;
				b.started = true;
				Call(b, "Start");
			}
			foreach(MonoBehaviour b in behaviours)Call(b, "Update");
			foreach(Pending p in invokes.ToArray())
			{
				if(p.time > Time.time)continue;
				invokes.Remove(p);
				Call(p.target, p.method);
			}
		}

		static void Call(MonoBehaviour b, string method)
		{
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes);
			if(m != null)m.Invoke(b, null);
		}

		/// <summary>
		/// Empties the scene, the Resources and the Invokes, and puts the static state back as at
		/// the start.
		/// </summary>
		public static void Reset()
		{
			scene.Clear();
			invokes.Clear();
			Resources.assets.Clear();
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Time.time = 0f;
			Screen.width = Screen.height = 0;
			Application.targetFrameRate = 30;
			RenderSettings.skybox = null;
			RenderSettings.ambientSkyColor = RenderSettings.ambientEquatorColor = RenderSettings.ambientGroundColor = default(Color);
			AudioListener.pause = false;
			OnDemandRendering.renderFrameInterval = 1;
		}
	}
}
