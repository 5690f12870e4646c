using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, through the example's scene: each starts the scene and plays 3 seconds, as the
/// example does, and reads the host's replies from standard output.
/// </summary>
public class JobTests : IDisposable
{
	readonly CameraCtrl ctrl = Scene.Build();
	readonly StringWriter host = new StringWriter();
	readonly TextWriter terminal = System.Console.Out;

	public JobTests()
	{
		System.Console.SetOut(host);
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
		Assert.True((want - got).magnitude < tolerance, "want " + want + ", got " + got);
	}

	float PlanetScreenY()
	{
		return ctrl.GetComponent<Camera>().WorldToScreenPoint(Vector3.zero).y;
	}

	[Fact]
	public void StartsInTheAODPoseWithTheSunOfTheTimeOfDay()
	{
		Assert.Equal(CameraCtrl.ViewState.AOD, ctrl.curState);
		Near(ctrl.AOD_prdn[0].posDay, ctrl.transform.position);
		Assert.Equal(ctrl.getAODSun(ctrl.getTimeScale()).intensity, ctrl.sunLight.intensity, 2);
	}

	[Fact]
	public void LockNEndsAtLockCameraNMinusOneWithTheSkyLit()
	{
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
		Scene.Play(3f);
		Assert.Equal(CameraCtrl.ViewState.Land, ctrl.curState);
		Vector3 pos = ctrl.transform.position;
		Assert.Contains(ctrl.Land_prdn, p => (p.posDay - pos).magnitude < 0.5f);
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
		int y = int.Parse(Regex.Match(host.ToString(), @"OnUnityMessage\(AODFinish_(\d+)\)").Groups[1].Value);
		Assert.InRange(y, 1199, 1201);
	}

	[Fact]
	public void ForceLockIsThereAfterOneFrame()
	{
		Scene.Send(ctrl, "ForceLock");
		Engine.Frame(1f / Application.targetFrameRate);
		Assert.Equal(CameraCtrl.ViewState.Lock, ctrl.curState);
		Assert.Equal(1f, ctrl.rt);
		Vector3 pos = ctrl.transform.position;
		Assert.Contains(ctrl.Lock_prdn, p => (p.posDay - pos).magnitude < 10f);
	}

	[Fact]
	public void ZoomNarrowsTheViewOnTheHomeScreenOnly()
	{
		Camera cam = ctrl.GetComponent<Camera>();
		Send("Lock");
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
		Assert.Equal("", host.ToString());
		Send("BindClass_com.example.Wallpaper");
		Assert.Equal("com.example.Wallpaper.mCurrentWallpaper.OnUnityMessage(InitFinish)", host.ToString().Trim());
	}

	[Fact]
	public void AODOffsetPutsThePlanetAtTheScaledHeightOnASettledAOD()
	{
		Send("SysRes_1440_3200");
		Send("AODOffset_0_800");
		Assert.InRange(PlanetScreenY(), 1798f, 1802f);
	}

	[Fact]
	public void AODOffsetBeforeAODSettlesPutsTheTargetBackInTheCentre()
	{
		Send("Lock");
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
		Assert.Equal(540, Screen.width);
		Assert.Equal(1200, Screen.height);
	}
}
