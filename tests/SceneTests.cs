/*
 * Each test gets a fresh instance, so it rebuilds the scene, captures standard output in host,
 * plays 3 seconds and then drives commands. The Send helper plays 3 seconds after each command so
 * that the state settles. Tests that must see a state in transition call Scene.Send with
 * Engine.Frame or a short Scene.Play, or call ctrl.Message several times to queue commands with no
 * frame between them. The engine state and Console.Out are static, which is why the assembly
 * attribute in RuleTests turns parallel runs off.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The wallpaper's commands through the example's scene: each test starts the scene and plays 3
/// seconds, as the example does, and reads the host's replies from standard output.
/// </summary>
public class SceneTests : IDisposable
{
	/// <summary>
	/// Field initializers run before the constructor body, so Build resets the engine before output
	/// is redirected.
	/// </summary>
	readonly CameraCtrl ctrl = Scene.Build();
	readonly StringWriter host = new StringWriter();
	/// <summary>
	/// This is taken before SetOut so that Dispose can restore the real output.
	/// </summary>
	readonly TextWriter terminal = System.Console.Out;

	public SceneTests()
	{
		System.Console.SetOut(host);
		// Each test starts from an AOD pose that has had 3 seconds to settle.
		Scene.Play(3f);
	}

	public void Dispose()
	{
		System.Console.SetOut(terminal);
	}

	void Send(string line)
	{
		Scene.Send(ctrl, line);
		Scene.Play(3f);
	}

	/// <summary>
	/// The lock camera's spring ends at 0.994 of the way, hence the lock tests' wider tolerance.
	/// </summary>
	static void Near(Vector3 want, Vector3 got, float tolerance = 0.5f)
	{
		// Compares by straight-line distance, so a single wrong axis fails the check as well.
		Assert.True((want - got).magnitude < tolerance, "want " + want + ", got " + got);
	}

	Renderer Landscape()
	{
		// Reads the private field by name; if the field is renamed, GetField returns null and
		// GetValue throws.
		return (Renderer)typeof(CameraCtrl).GetField("landscape", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ctrl);
	}

	float PlanetScreenY()
	{
		// The planet's centre is the world origin, and screen y counts up from the bottom, so on a
		// screen 2400 high the centre is 1200.
		return ctrl.GetComponent<Camera>().WorldToScreenPoint(Vector3.zero).y;
	}

	[Fact]
	public void StartsInTheAODPoseWithTheSunOfTheTimeOfDay()
	{
		Assert.Equal(CameraCtrl.ViewState.AOD, ctrl.curState);
		Near(ctrl.AOD_prdn[0].posDay, ctrl.transform.position);
		Assert.Equal(ctrl.getAODSun(ctrl.getTimeScale()).intensity, ctrl.sunLight.intensity, 2);
		Assert.Equal(0, ctrl.tgtLandsPoint);
		Assert.Equal("mars_0", Landscape().gameObject.name);
		Assert.True(Landscape().enabled);
	}

	[Fact]
	public void LockNEndsAtLockCameraNMinusOneWithTheSkyLit()
	{
		// "Lock_3" has no method of that name and reaches Message. The expected pose is index 2,
		// one below the number sent, with a tolerance of 10 for the spring.
		Send("Lock_3");
		Assert.Equal(CameraCtrl.ViewState.Lock, ctrl.curState);
		Near(ctrl.Lock_prdn[2].posDay, ctrl.transform.position, 10f);
		Assert.Equal(ctrl.skyBoxExposure, RenderSettings.skybox.GetFloat("_Exposure"), 2);
	}

	[Fact]
	public void DeskLandsRepliesOnceAndPlaysTheLandingEffect()
	{
		Send("BindClass_com.example.Wallpaper");
		Send("Desk");
		// A further 3 seconds play, so the landing has 6 seconds in all.
		Scene.Play(3f);
		Assert.Equal(CameraCtrl.ViewState.Land, ctrl.curState);
		Vector3 pos = ctrl.transform.position;
		Assert.Contains(ctrl.Land_prdn, p => (p.posDay - pos).magnitude < 0.5f);
		// Single means the reply is sent once rather than on every frame.
		Assert.Single(Regex.Matches(host.ToString(), @"OnUnityMessage\(LandFinish\)"));
		ParticleSystem parts = ctrl.Effect.GetComponent<ParticleSystem>();
		Assert.True(parts.isPlaying);
		Assert.Equal(1f, parts.colorOverLifetime.color.alphaKeys[1].alpha, 3);
		Assert.Equal(1f, ctrl.EffectLight.intensity, 3);
	}

	[Fact]
	public void AODFromTheLockScreenRepliesTheTargetsHeight()
	{
		Send("BindClass_com.example.Wallpaper");
		Send("Lock");
		Send("AOD_1");
		Assert.Equal(CameraCtrl.ViewState.AOD, ctrl.curState);
		// The first AODFinish reply carries a height in pixels, expected at the screen's centre of
		// 1200.
		int y = int.Parse(Regex.Match(host.ToString(), @"OnUnityMessage\(AODFinish_(\d+)\)").Groups[1].Value);
		Assert.InRange(y, 1199, 1201);
	}

	[Fact]
	public void ForceLockIsThereAfterOneFrame()
	{
		// Sent without the 3-second play, so the checks below see the state after one frame.
		Scene.Send(ctrl, "ForceLock");
		Engine.Frame(1f / Application.targetFrameRate);
		Assert.Equal(CameraCtrl.ViewState.Lock, ctrl.curState);
		Assert.Equal(1f, ctrl.rt);
		Vector3 pos = ctrl.transform.position;
		Assert.Contains(ctrl.Lock_prdn, p => (p.posDay - pos).magnitude < 10f);
		Assert.InRange(ctrl.getForceTimer(), 0.5f, 0.52f);
		// After one more second, the timer reads exactly 1.
		Scene.Play(1f);
		Assert.Equal(1f, ctrl.getForceTimer());
	}

	[Fact]
	public void ZoomNarrowsTheViewOnTheHomeScreenOnly()
	{
		Camera cam = ctrl.GetComponent<Camera>();
		Send("Lock");
		// On the lock screen ZoomIn leaves 40. On the home screen it gives 30, and ZoomOut goes
		// back to 40.
		Send("ZoomIn");
		Assert.Equal(40f, cam.fieldOfView, 1);
		Send("Desk");
		Send("ZoomIn");
		Assert.Equal(30f, cam.fieldOfView, 1);
		Send("ZoomOut");
		Assert.Equal(40f, cam.fieldOfView, 1);
	}

	[Fact]
	public void BindClassRepliesInitFinishAndNothingIsSentBeforeIt()
	{
		Send("Desk");
		// Before BindClass there is no Java class to call, so nothing is printed.
		Assert.Equal("", host.ToString());
		Send("BindClass_com.example.Wallpaper");
		// The path joins the class name, the static field mCurrentWallpaper and the method, as
		// AndroidJavaObject.Call prints it.
		Assert.Equal("com.example.Wallpaper.mCurrentWallpaper.OnUnityMessage(InitFinish)", host.ToString().Trim());
	}

	[Fact]
	public void AODOffsetPutsThePlanetAtTheScaledHeightOnASettledAOD()
	{
		Send("SysRes_1440_3200");
		Send("AODOffset_0_800");
		// Worked example: 800 on a 3200-high system screen scales to 800 × 2400 / 3200 = 600 on
		// this 2400-high screen, which puts the planet at 1200 + 600 = 1800.
		Assert.InRange(PlanetScreenY(), 1798f, 1802f);
	}

	[Fact]
	public void AODOffsetBeforeAODSettlesPutsTheTargetBackInTheCentre()
	{
		Send("Lock");
		// Both messages arrive before any frame, so the offset comes while AOD has not yet
		// settled. The planet is then expected at the centre, 1200.
		ctrl.Message("AOD_0");
		ctrl.Message("AODOffset_0_800");
		Scene.Play(3f);
		Assert.InRange(PlanetScreenY(), 1199f, 1201f);
	}

	[Fact]
	public void TimeChangePinsTheSunAndTheLandscapesDay()
	{
		Send("TimeChange 0.5");
		Assert.Equal(ctrl.AOD_prdn[0].intensityStart, ctrl.sunLight.intensity, 2);
		Assert.True(ctrl.landscapeInDay());
		Send("TimeChange 0");
		Assert.Equal(ctrl.AOD_prdn[0].intensityEnd, ctrl.sunLight.intensity, 2);
		Assert.False(ctrl.landscapeInDay());
	}

	[Fact]
	public void SettingsSetSoundFrameRateAndResolution()
	{
		Send("Sound_On");
		Assert.False(AudioListener.pause);
		Send("Sound_Off");
		Assert.True(AudioListener.pause);
		Send("Refresh_60");
		Assert.Equal(60, Application.targetFrameRate);
		Send("ResScale_0.5");
		// 0.5 of 1080 by 2400 is 540 by 1200.
		Assert.Equal(540, Screen.width);
		Assert.Equal(1200, Screen.height);
	}

	[Fact]
	public void LandCrossFadesToTheNewLandscapeOnASettledHomeScreen()
	{
		Send("Desk");
		Renderer land0 = Landscape();
		Scene.Send(ctrl, "Land_1");
		// A quarter second catches the cross-fade partway through.
		Scene.Play(0.25f);
		Assert.True(ctrl.landChanging());
		Scene.Play(3f);
		Assert.False(ctrl.landChanging());
		Assert.Equal("mars_1", Landscape().gameObject.name);
		Assert.True(Landscape().enabled);
		Assert.False(land0.enabled);
	}

	[Fact]
	public void LandAskedForOnTheLockScreenIsSetWhenTheHomeScreenSettles()
	{
		Send("Lock");
		Send("Land_1");
		// On the lock screen the chosen land waits, and it is applied once Desk settles.
		Assert.Equal(0, ctrl.tgtLandsPoint);
		Send("Desk");
		Assert.Equal(1, ctrl.tgtLandsPoint);
	}

	[Fact]
	public void OffsetTurnsTheLandscapeAndItsMaterialGetsTheDay()
	{
		Send("TimeChange 0.5");
		Send("Desk");
		Vector3 cam = ctrl.transform.position;
		float yaw = Landscape().transform.eulerAngles.y;
		Send("Offset_50");
		// Offset_50 is half a page, and half of LandscapeRotate's 60 degrees is 30.
		Assert.Equal(yaw + 30f, Landscape().transform.eulerAngles.y, 1);
		Near(cam, ctrl.transform.position);
		// The material getter gives the landscape its own copy, and _dayLerp is 1 by day.
		Assert.Equal(1f, Landscape().material.GetFloat("_dayLerp"), 2);
	}

	[Fact]
	public void CameraChangePansTheHomeScreenWithinZeroToOne()
	{
		Send("Desk");
		Vector3 cam = ctrl.transform.position;
		// 1.5 lies outside 0..1 and starts no pan, whereas 0.3 does. After 10 seconds the camera
		// has moved 0.3 of cameraOffset to the right.
		Send("CameraChange 1.5");
		Assert.False(ctrl.isShift());
		Send("CameraChange 0.3");
		Assert.True(ctrl.isShift());
		Scene.Play(10f);
		Assert.False(ctrl.isShift());
		Near(cam + ctrl.transform.right * (ctrl.cameraOffset * 0.3f), ctrl.transform.position);
	}

	[Fact]
	public void PlanetRotAnglesFollowTheChosenLandPoint()
	{
		Send("Desk");
		// The expected angles are the land points' elevations: asin(0.2 / 0.51) = 23.11 for
		// LandsPoint0 and asin(-0.1 / 0.50) = -11.57 for LandsPoint1.
		Assert.Equal(23.11f, ctrl.GetPlanetRotAngleV(), 1);
		Send("Land_1");
		Assert.Equal(-11.57f, ctrl.GetPlanetRotAngleV(), 1);
		float h1 = ctrl.GetPlanetRotAngleH();
		// Set directly with no frame between, so both horizontal angles come from the same scene.
		ctrl.tgtLandsPoint = 0;
		float h0 = ctrl.GetPlanetRotAngleH();
		Assert.InRange(h1, -180f, 180f);
		// 94.81 is the angle between the two points' directions in the x-z plane, (0.3, 0.36) and
		// (-0.4, 0.28).
		Assert.Equal(94.81f, (h1 - h0 + 360f) % 360f, 1);
	}

	[Fact]
	public void NightAndDayMoveTheLockSunWithinASecond()
	{
		Send("TimeChange 0.5");
		Send("Lock_1");
		CameraCtrl.CameraPosRotDayNight pose = ctrl.Lock_prdn[0];
		Scene.Send(ctrl, "Night");
		Scene.Play(1f);
		// One second of Night is expected to bring the sun halfway from the day intensity to the
		// night intensity.
		Assert.Equal(Mathf.Lerp(pose.intensityStart, pose.intensityEnd, 0.5f), ctrl.sunLight.intensity, 2);
		Scene.Send(ctrl, "Day");
		Scene.Play(1f);
		Assert.Equal(pose.intensityStart, ctrl.sunLight.intensity, 2);
	}

	[Fact]
	public void ChangeLockTiltsTheLockScreensFramingOnly()
	{
		Vector3 cam = ctrl.transform.position;
		Send("ChangeLock");
		// On the AOD screen ChangeLock must leave the camera within 0.01 of where it was, but on
		// the lock screen it must move it more than 0.5.
		Near(cam, ctrl.transform.position, 0.01f);
		Send("Lock");
		cam = ctrl.transform.position;
		Send("ChangeLock");
		Assert.True((cam - ctrl.transform.position).magnitude > 0.5f);
	}

	[Fact]
	public void LockRightAfterAODInOneFrameTakesTheLandingsLockCamera()
	{
		Send("Desk");
		// Set before both messages, so that AOD and then Lock arrive within one frame and end at
		// lock pose 4.
		ctrl.forceCamIdx = 4;
		ctrl.Message("AOD");
		ctrl.Message("Lock");
		Scene.Play(3f);
		Near(ctrl.Lock_prdn[4].posDay, ctrl.transform.position, 10f);
	}
}
