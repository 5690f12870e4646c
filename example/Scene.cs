/*
 * Builds a small scene of GameObjects wired into a CameraCtrl, advances it by fixed-length frames,
 * routes command lines to it and formats its state as one line. Build must come first: it calls
 * Engine.Reset, which empties the scene, the Resources and the static settings, so a CameraCtrl
 * from an earlier Build is no longer updated. Send either calls a public CameraCtrl method by
 * reflection or hands the line to Message. Play then runs Engine frames so the command takes
 * effect, and Status reads the result back.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The wallpaper's scene as the engine would load it, and the wallpaper host's side: lines of
/// commands in, frames played, the state read back.
/// </summary>
public static class Scene
{
	static GameObject Child(string name, Transform parent)
	{
		// The parent setter keeps the local pose, so the child starts at its parent's origin with
		// identity rotation and unit scale.
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static Material Blank()
	{
		Material m = new Material();
		// PlanetFakeShadow.GetShadowColor reads this colour's alpha, which is 1 for white.
		m.SetColor("_Color", Color.white);
		return m;
	}

	/// <summary>
	/// A pose dist away from target looking at it; day and night sun angles and intensities.
	/// </summary>
	static CameraCtrl.CameraPosRotDayNight Pose(Vector3 target, Vector3 rot, float dist, float sunYaw, float day, float night, float atom)
	{
		// Worked example: rot (0, 90, 0) and dist 500 turn (0, 0, -500) into (-500, 0, 0), whose
		// forward (1, 0, 0) points at the target. sunYaw 30 gives sunStart (20, 30, 0) and sunEnd
		// (20, 180, 0).
		return new CameraCtrl.CameraPosRotDayNight {
			posDay = target + Quaternion.Euler(rot) * new Vector3(0, 0, -dist),
			rotDay = rot,
			sunStart = new Vector3(20, sunYaw, 0),
			sunEnd = new Vector3(20, sunYaw + 150, 0),
			sunPStart = new Vector3(0, 0, 0),
			sunPEnd = new Vector3(0, 30, 10),
			intensityStart = day,
			intensityEnd = night,
			atomStrength = new Vector4(atom, atom, atom, 1),
		};
	}

	public static CameraCtrl Build()
	{
		// Reset leaves Console.consoleStr alone, so it is cleared on the next line to let each
		// Build start with no debug text.
		Engine.Reset();
		Console.consoleStr = null;
		// Reset sets Screen to 0 by 0, and the Camera's projection divides by Screen.width and
		// height, so this must run before any frame projects a point.
		Screen.SetResolution(1080, 2400, true);
		// Later commands read and write floats such as _Exposure on the skybox, so it must not be
		// null.
		RenderSettings.skybox = new Material();

		GameObject focus = new GameObject("Planet");
		GameObject sphere = Child("Sphere", focus.transform);
		sphere.transform.localScale = new Vector3(100, 100, 100);
		MeshRenderer planet = sphere.AddComponent<MeshRenderer>();
		planet.sharedMaterial = Blank();
		PlanetRot planetRot = sphere.AddComponent<PlanetRot>();
		Transform[] landsPoint = { Child("LandsPoint0", sphere.transform).transform, Child("LandsPoint1", sphere.transform).transform };
		// The sphere's scale of 100 carries over to its children, so LandsPoint0 sits at world
		// (30, 20, 36), about 51 from the centre.
		landsPoint[0].localPosition = new Vector3(0.3f, 0.2f, 0.36f);
		landsPoint[1].localPosition = new Vector3(-0.4f, -0.1f, 0.28f);

		GameObject shadow = new GameObject("Shadow");
		shadow.AddComponent<MeshRenderer>().sharedMaterial = Blank();
		GameObject axis = new GameObject("Axis");
		GameObject sunPos = new GameObject("SunPos");
		GameObject sun = Child("Sun", sunPos.transform);

		GameObject effect = new GameObject("Effect");
		effect.AddComponent<ParticleSystem>();
		GameObject debris = Child("Debris", effect.transform);
		debris.AddComponent<MeshRenderer>().sharedMaterial = Blank();
		debris.AddComponent<RandomPos>();
		Transform[] effectLoc = { new GameObject("EffectLoc0").transform, new GameObject("EffectLoc1").transform };
		effectLoc[0].localPosition = new Vector3(-110, 0, 0);
		effectLoc[1].localPosition = new Vector3(-40, 30, -20);
		effectLoc[1].localEulerAngles = new Vector3(0, 30, 0);

		for(int i = 0; i < 2; i++)
		{
			GameObject land = new GameObject("mars_" + i);
			land.AddComponent<MeshRenderer>().sharedMaterial = Blank();
			land.AddComponent<LandscapeRotate>();
			// Resources.Add takes each landscape out of the scene, so it gets no Start or Update
			// and stays a template to be loaded by name.
			Resources.Add("mars_" + i, land);
		}

		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		// Camera is added before CameraCtrl so that GetComponent<Camera> finds it, as Status
		// needs.
		CameraCtrl ctrl = camera.AddComponent<CameraCtrl>();
		ctrl.focus = focus.transform;
		ctrl.planet = planet;
		ctrl.planetRot = planetRot;
		ctrl.landsPoint = landsPoint;
		ctrl.shadow = shadow.AddComponent<PlanetFakeShadow>();
		ctrl.axis = axis.transform;
		ctrl.baseRot = axis.AddComponent<PlanetAxisRot>();
		ctrl.sun = sun.transform;
		ctrl.sunLight = sun.AddComponent<Light>();
		ctrl.sunDirect = new GameObject("SunDirect").transform;
		ctrl.Effect = effect;
		ctrl.EffectLight = new GameObject("EffectLight").AddComponent<Light>();
		ctrl.EffectLoc = effectLoc;

		// This is read before any frame has played, and the first Land pose looks at that point.
		Vector3 land0 = ctrl.GetLandsPosition();
		ctrl.AOD_prdn = new CameraCtrl.CameraPosRotDayNight[4];
		// The pitch cycles -15, 0, 15, -15 and the yaw steps 0, 90, 180, 270, all 500 from the
		// origin, with sunYaw 30, 50, 70 and 90.
		for(int i = 0; i < 4; i++)ctrl.AOD_prdn[i] = Pose(Vector3.zero, new Vector3(15 * (i % 3) - 15, 90 * i, 0), 500, 30 + 20 * i, 1.2f, 0.2f, 1f);
		ctrl.Lock_prdn = new CameraCtrl.CameraPosRotDayNight[6];
		// The pitch cycles 10, 5, 0 and the yaw steps 20, 80 … 320, all 350 from the origin.
		for(int i = 0; i < 6; i++)ctrl.Lock_prdn[i] = Pose(Vector3.zero, new Vector3(10 - 5 * (i % 3), 20 + 60 * i, 0), 350, 60 + 15 * i, 1f, 0.3f, 0.6f);
		ctrl.Land_prdn = new CameraCtrl.CameraPosRotDayNight[] {
			Pose(land0, new Vector3(10, 90, 0), 60, 100, 1.1f, 0.4f, 0.3f),
			Pose(Vector3.zero, new Vector3(20, 60, 0), 250, 120, 1.1f, 0.4f, 0.3f),
		};
		// The camera starts in the first AOD pose.
		camera.transform.position = ctrl.AOD_prdn[0].posDay;
		camera.transform.rotation = Quaternion.Euler(ctrl.AOD_prdn[0].rotDay);
		return ctrl;
	}

	/// <summary>
	/// Plays frames at Application.targetFrameRate for the given seconds.
	/// </summary>
	public static void Play(float seconds)
	{
		// targetFrameRate is read on each pass. At 30, 3 seconds are about 90 frames of 1/30 s. At
		// 0 the step is infinite, so one frame plays and the loop ends.
		for(float t = 0f; t < seconds; t += 1f / Application.targetFrameRate)
		{
			Engine.Frame(1f / Application.targetFrameRate);
		}
	}

	/// <summary>
	/// A line whose first word is a public method of CameraCtrl other than Message calls it with the
	/// words after it; any other line goes to Message.
	/// </summary>
	public static void Send(CameraCtrl ctrl, string line)
	{
		// An empty or blank line leaves words empty, and words[0] then throws. Program skips such
		// lines.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// DeclaredOnly keeps inherited members such as Invoke out of reach. "TimeChange 0.5" calls
		// TimeChange with 0.5, while "Lock_3" matches no method and goes to Message. A name with
		// several overloads makes GetMethod throw AmbiguousMatchException.
		MethodInfo m = typeof(CameraCtrl).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		if(m == null || m.Name == "Message")
		{
			ctrl.Message(line.Trim());
			return;
		}
		ParameterInfo[] ps = m.GetParameters();
		object[] args = new object[ps.Length];
		// The invariant culture makes "0.5" parse the same way in every locale. Too few words
		// throw, and extra words are ignored. Invoke wraps a throw from the method in
		// TargetInvocationException, and Program reports its InnerException.
		for(int i = 0; i < ps.Length; i++)args[i] = Convert.ChangeType(words[i + 1], ps[i].ParameterType, CultureInfo.InvariantCulture);
		m.Invoke(ctrl, args);
	}

	public static string Status(CameraCtrl ctrl)
	{
		// Sound shows off while AudioListener.pause is set, and the screen size is the one Screen
		// holds now.
		return string.Format(CultureInfo.InvariantCulture, "{0} rt={1:F2} cam={2} rot={3} fov={4:F1} sun={5:F2} land={6} fps={7} screen={8}x{9} sound={10}",
			ctrl.curState, ctrl.rt, ctrl.transform.position, ctrl.transform.eulerAngles, ctrl.GetComponent<Camera>().fieldOfView, ctrl.sunLight.intensity,
			ctrl.tgtLandsPoint, Application.targetFrameRate, Screen.width, Screen.height, AudioListener.pause ? "off" : "on");
	}
}
