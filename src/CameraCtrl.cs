/*
 * Animates a Unity camera, sun light, skybox and planet material between three view states: AOD,
 * Lock and Land. String commands arrive through Message and mostly end in switchTo. switchTo
 * records the current camera, sun and atmosphere values as start values, then picks preset
 * indices, a target position on the 0–2 state scale and a transition time. Each Update advances
 * stateTrans, turns it into the linear progress rt and the eased curPer, and blends from those
 * start values toward the active preset. Sun angles come from a 0–1 day fraction, and finished
 * transitions are reported back through SendMsgToOS. Start must run first because it sets sunP,
 * cam and skyBox, which Update reads.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Rendering;


public class CameraCtrl : MonoBehaviour {


	/// <summary>
	/// Fetched in Start; Zoom writes its field of view, and it projects points for the AODFinish
	/// message and for AODOffsetTo.
	/// </summary>
	private Camera cam;
	/// <summary>
	/// The state being entered. switchTo returns false without doing anything when asked for this
	/// same state.
	/// </summary>
	[NonSerialized]
	public ViewState curState = ViewState.AOD;
	/// <summary>
	/// The state that was left. Several branches choose speeds, times or indices based on it.
	/// </summary>
	[NonSerialized]
	public ViewState preState = ViewState.AOD;

	/// <summary>
	/// curPer is a position on a 0–2 scale where AOD is 0, Lock is 1 and Land is 2. fromPer holds
	/// curPer at switch time, so an interrupted transition resumes from where it currently is.
	/// </summary>
	protected float curPer = 0f;
	protected float fromPer = 0f;
	protected float toPer = 0f;
	/// <summary>
	/// Equals min(curPer, 1). For example, curPer 1.5 gives 1, so Lock-only effects stay at full
	/// strength in Land.
	/// </summary>
	[NonSerialized]
	public float aod2lock = 0;
	/// <summary>
	/// Equals max(curPer − 1, 0). For example, curPer 1.5 gives 0.5; it drives the Land zoom.
	/// </summary>
	[NonSerialized]
	public float lock2land = 0;

	/// <summary>
	/// Written to _AtomDistPower every frame; the Lerp there uses weight 0, so the value sent is
	/// always this one.
	/// </summary>
	protected float AODAtom = 1f;
	/// <summary>
	/// Seconds of scaled time spent in the current transition, clamped to TransTime once the
	/// transition ends.
	/// </summary>
	protected float stateTrans = 0f;
	/// <summary>
	/// Transition length in seconds, chosen by switchTo: 1–1.4 s into AOD, 1.3 or 1.6 s into Lock,
	/// and 1.6 s into Land.
	/// </summary>
	protected float TransTime = 2f;


	/// <summary>
	/// One camera preset. The day and night sun values are the two ends that the getXSun methods
	/// blend by a 0–1 night factor.
	/// </summary>
	[Serializable]
	public struct CameraPosRotDayNight{
		[Tooltip("摄像机位置")]
		public Vector3 posDay;
		[Tooltip("摄像机角度")]
		public Vector3 rotDay;
		[Tooltip("白天的太阳角度")]
		public Vector3 sunStart;
		[Tooltip("夜晚的太阳角度")]
		public Vector3 sunEnd;
		[Tooltip("白天的太阳父节点SunPos角度")]
		public Vector3 sunPStart;
		[Tooltip("夜晚的太阳父节点SunPos角度")]
		public Vector3 sunPEnd;
		[Tooltip("白天的太阳光强度")]
		public float intensityStart;
		[Tooltip("夜晚的太阳光强度")]
		public float intensityEnd;
		[Tooltip("光晕强度")]
		public Vector4 atomStrength;
	};

	/// <summary>
	/// NULL means no switch is pending in switchCache.
	/// </summary>
	public enum ViewState
	{
		AOD = 0,
		Lock = 1,
		Land = 2,
		NULL = 3,
	}

	/// <summary>
	/// Indexed by aodIdx, which the random pick sets to 0–3. Entry 0 also supplies the atmosphere
	/// level passed through on the way to Lock or Land.
	/// </summary>
	[Tooltip("熄屏幕状态时的摄像机和太阳参数")]
	public CameraPosRotDayNight[] AOD_prdn;
	/// <summary>
	/// Indexed by camIdx. Random picks cover 0–5, and a "Lock_N" message sets camIdx to N − 1.
	/// </summary>
	[Tooltip("锁屏幕状态时的摄像机和太阳参数")]
	public CameraPosRotDayNight[] Lock_prdn;
	/// <summary>
	/// Indexed by landIdx, which switchTo sets to 0 or 1.
	/// </summary>
	[Tooltip("桌面状态时的摄像机和太阳参数")]
	public CameraPosRotDayNight[] Land_prdn;

	/// <summary>
	/// Update sets the skybox exposure to Lerp(0, this, aod2lock). It is therefore 0 in settled AOD
	/// and full whenever aod2lock is 1, which includes Land.
	/// </summary>
	[Tooltip("星空的最大亮度,这个亮度在锁屏时达到这个最大值，其他状态为0")]
	public float skyBoxExposure = 0.25f;
	/// <summary>
	/// Switches into AOD or Lock set curRotSpeed to this value. Update then moves it toward
	/// minSkyRotationSpeed at 100 units per second of scaled time.
	/// </summary>
	[Tooltip("星空在切换锁屏启动时最大旋转速度,这样向普通速度过度时产生一个减速效果")]
	public float maxSkyRotationSpeed = 10f;
	[Tooltip("星空的旋转速度")]
	public float minSkyRotationSpeed = 3f;
	protected float curRotSpeed = 3f;
	protected float curRotSky = 0f;

	[Header("Object Relation(Do Not Need Edit)")]
	[Tooltip("当前太阳的位置组件，从太阳Sun拖拽至此，无需编辑")]
	public Transform sun;
	/// <summary>
	/// Set to sun.parent in Start. Update writes curPSun into it.
	/// </summary>
	protected Transform sunP;
	[Tooltip("当前太阳的灯光组件，从太阳Sun拖拽至此，无需编辑")]
	public Light sunLight;
	/// <summary>
	/// Rotated directly by quaternion slerp, so the lit direction turns along the shortest arc. sun
	/// and sunP are moved by Euler lerps instead.
	/// </summary>
	public Transform  sunDirect;
	[Tooltip("星球的位置组件，从星球拖拽至此，无需编辑")]
	public Transform focus;
	[Tooltip("星球的渲染组件，从星球子节点Sphere拖拽至此，无需编辑")]
	public Renderer planet;
	[Tooltip("星球的旋转控制器组件，从星球子节点Sphere拖拽至此，无需编辑")]
	public PlanetRot planetRot;
	public PlanetFakeShadow shadow;


	protected Vector3 focusOrgRot = Vector3.zero;

	/// <summary>
	/// Values captured by switchTo at each switch, and once in Start. Update blends from these
	/// toward the target preset, so the motion starts from whatever pose was on screen.
	/// </summary>
	private Vector3 startPos = Vector3.zero;
	private Quaternion startRot = Quaternion.identity;
	private Vector3 startFocus = Vector3.zero;
	private Vector3 startSun = Vector3.zero;
	private Vector3 startPSun = Vector3.zero;
	private float startSunIntensity = 1f;
	private Vector4 startAtom = Vector4.zero;
	private float startShadow;

	/// <summary>
	/// Blended sun Euler angles. Update writes them to sun and sunP after the state branch.
	/// </summary>
	protected Vector3 curSun = Vector3.zero;
	protected Vector3 curPSun = Vector3.zero;
	/// <summary>
	/// Smoothed tilt input. acceOffset is that tilt turned into a world offset, scaled by aod2lock
	/// so it is zero in AOD.
	/// </summary>
	protected Vector3 curAcce = Vector3.zero;
	public Vector3 acceOffset = Vector3.zero;

	/// <summary>
	/// Extra planet spin added during a transition, weighted by a curve that falls to 0 as rt
	/// reaches 1.
	/// </summary>
	private float rotAddSpeed = 200f;

	private bool swapSun = false;

	protected float planetLandRotStart = 0f;
	protected float planetLandRotEnd = 0f;
	protected float focusV = 0f;


	/// <summary>
	/// The outgoing and incoming landscapes for the crossfade in UpdateChangeLand. The change is
	/// finished once the two are the same object.
	/// </summary>
	protected Renderer preLandscape = null;
	protected Renderer landscape = null;
	protected Renderer landscaver2 = null;
	protected LandscapeRotate landCtrl = null;
	/// <summary>
	/// Accumulated planet yaw in degrees, applied as −offsetRot around Y.
	/// </summary>
	protected float offsetRot = 0f;

	/// <summary>
	/// World units of sideways camera shift per unit of curCamRot.
	/// </summary>
	public float cameraOffset = 10;

	protected Material skyBox;

	/// <summary>
	/// Moves toward 1 during daytime and 0 at night, at a rate of 2 per second. It is clamped only
	/// at 1 and passed to landCtrl.UpdateTexture.
	/// </summary>
	protected float curLandLerp = 0f;


	protected int aodIdx = 0;
	protected int camIdx = 0;
	protected int landIdx = 0;
	/// <summary>
	/// −1 lets switchTo pick a random AOD preset; 0–3 pins aodIdx to that value.
	/// </summary>
	protected int forceAODIdx = -1;

	/// <summary>
	/// True when Land was entered from AOD or with offset −2. A later Lock switch with offset −1
	/// then picks camIdx from the range paired with landIdx.
	/// </summary>
	protected bool AOD2Land;
	/// <summary>
	/// One-shot flag set on switches into AOD or Land. Update clears it after sending LandFinish or
	/// AODFinish once the transition ends.
	/// </summary>
	private bool changeToLanding = false;


	[Header("Editor location and rotation")]
	[Tooltip("编辑器下禁用鼠标模拟陀螺仪")]
	public bool disableOffset = false;
	[Tooltip("拷贝机位信息到AOD_prdn或者Lock_prdn时候的索引值，当前因为都只有一个机位，所以全是0")]
	public int copyToIdx = 0;
	/// <summary>
	/// Distance along the Lock preset's forward axis to the point the camera looks at.
	/// </summary>
	public float tgtDistLock = 350;
	public float tgtDistAOD = 500;
	[Tooltip("夜间模式开关，开启夜间模式之后，锁屏会改变灯光角度，桌面会变暗")]
	public bool forceNight = false;
	[Tooltip("强制使用中午12点进行调试，这可以避免默认的自动真实时间时，调试落地点无法确定白天黑夜的问题。")]
	public bool forceDay = false;
	/// <summary>
	/// saveLookAt is updated every frame with the current look target. switchTo copies it into
	/// startLookAt, so the gaze continues without a jump when a transition is interrupted.
	/// </summary>
	protected Vector3 startLookAt = Vector3.zero;
	protected Vector3 saveLookAt = Vector3.zero;
	protected Quaternion startSunQuat = Quaternion.identity;
	/// <summary>
	/// Multiplies frame time. The force methods set it to 500 / timeScale for a single Update so
	/// the transition completes at once.
	/// </summary>
	protected float DeltaTimeScale = 1f;
	/// <summary>
	/// Set to 1.3 after a pending switch is applied, then decays back to 1 at 1 per second.
	/// </summary>
	protected float speedUp = 1f;

	/// <summary>
	/// Update sends _nightLight as Lerp(darkLightAOD, darkLightLock, aod2lock) while aod2lock &lt;
	/// 1. Once aod2lock reaches 1, including in Land, the Lerp weight is 0, so the value is
	/// darkLightLock.
	/// </summary>
	[Tooltip("星球夜间半球在熄屏下的亮度")]
	public float darkLightAOD = 0.1f;
	[Tooltip("星球夜间半球在锁屏下的亮度")]
	public float darkLightLock = 0.1f;
	[Tooltip("星球夜间半球在桌面下的亮度")]
	public float darkLightLand = 1f;

	/// <summary>
	/// Pins the day fraction returned by getTimeScale to value and stops using the clock. It also
	/// forces full-rate rendering and holds it for 1.5 s.
	/// </summary>
	public void TimeChange(float value)
	{
		timeScale = value;
		autoTime = false;
		OnDemandRendering.renderFrameInterval = 1;
		goSlowTimer = 1.5f;
	}

	public float returnSpeedNum;

	/// <summary>
	/// playToy, while true, keeps UpdateRefresh from lowering the frame rate.
	/// </summary>
	public bool playToyEnable;
	[NonSerialized]
	public bool playToy;

	/// <summary>
	/// switchTo resets baseRot's targetYaw to zero and starts the new yaw blend from its current
	/// yaw.
	/// </summary>
	public PlanetAxisRot baseRot;
	public Transform axis;


	protected bool autoTime = true;
	/// <summary>
	/// When not NULL, Update applies this switch with switchAODOffset once stateTrans equals
	/// TransTime. While it waits, the current transition runs four times faster.
	/// </summary>
	protected ViewState switchCache = ViewState.NULL;
	protected int switchAODOffset = 1;
	public float land2AodPlanrosTime = 0.75f;
	/// <summary>
	/// When true, UpdateRefresh never throttles rendering and Start preloads every landscape.
	/// </summary>
	public bool noOnDemandRendering = true;

	/// <summary>
	/// Starts a transition to sta and returns false if already in sta. AODOff meaning by target
	/// state: for AOD, 1 aims at the origin and 0 or another value offsets the target ±96 along the
	/// preset's up axis. For Lock, −1 keeps or picks a camera, −2 acts as if coming from AOD, and
	/// any other value is used directly as camIdx. For Land, −2 acts as if coming from AOD.
	/// </summary>
	public bool switchTo(ViewState sta, int AODOff = 1)
	{
		if(curState!=sta)
		{
			atomTimer = 0f;
			aodStopTimer = 0f;
			OnDemandRendering.renderFrameInterval = 1;
			goSlowTimer = 1.5f;
			// Leaving AOD discards time accumulated in realDeltatime, so the first frame does not
			// apply it all as a spin jump.
			if(curState==ViewState.AOD)realDeltatime = 0f;
			preState = curState;
			curState = sta;
			fromPer = curPer;
			if(sta == ViewState.AOD)
			{
				tgtZoom = 0f;
				if(forceAODIdx == -1){
					// A new AOD preset is drawn only when the previous transition was nearly
					// finished. The draw skips the current index: for aodIdx 3, drawing 3 becomes
					// 4 and wraps to 0.
					if(rt>=0.95f)
					{
						int rand = UnityEngine.Random.Range(0,4);
						if(rand == aodIdx)
						{
							rand ++;
							if(rand >= 4)rand = 0;
						}

						aodIdx = rand;
					}
				}
				else{
					aodIdx = forceAODIdx;
				}

				swapSun = false;
				changeToLanding = true;
				rotAddSpeed = 0f;
				if(preState==ViewState.Lock)
				{
					rotAddSpeed = 200f;
				}

				toPer = 0f;
				TransTime = preState==ViewState.Lock?1f:1.4f;
				curRotSpeed = maxSkyRotationSpeed;

				toAODSaveAreaStart = UnityEngine.Random.Range(13,15)*10f;
				toAODSaveAreaEnd = toAODSaveAreaStart+30f;
				// The AOD target moves from its current value to the new aodtgt over rt, but only
				// when leaving Lock or Land (see Update).
				aodstart = aodcur;
				// With AODOff 0 the target is +96 along the preset camera's up axis; any value
				// other than 0 or 1 gives −96.
				if(AODOff==1){
					aodtgt = Vector3.zero;
				}else{
					Quaternion quat = Quaternion.Euler(AOD_prdn[aodIdx].rotDay);
					aodtgt = (AODOff==0?1:-1)*96f*(quat*Vector3.up);
				}
				Invoke("StopEffect",0.7f);


				baseRot.targetYaw = Vector3.zero;
				baseRot.orgYaw = baseRot.curYaw;
				// Resetting rt here affects the rt checks in later switches, including a second
				// switch made in the same frame.
				rt = 0f;
			}
			else if(sta == ViewState.Lock)
			{
				tgtZoom = 0f;
				swapSun = false;

				// rt==0 with preState AOD covers a switch made right after one to AOD in the same
				// frame.
				if(rt>=0.95f||(rt==0f&&preState==ViewState.AOD))
				{
					//如果AODOff等于-1，但是上次是落地界面进来的，则继续使用上个界面的机位。
					if(AODOff==-1)
					{
						if(AOD2Land)
						{
							// Lock cameras 3–5 pair with land 0 and cameras 0–2 with land 1. This
							// mirrors the Lock→Land mapping further down.
							if(landIdx==0){
								camIdx = forceCamIdx>=0?forceCamIdx:UnityEngine.Random.Range(3,6);
							}else{
								camIdx = forceCamIdx>=0?forceCamIdx:UnityEngine.Random.Range(0,3);
							}
						}
					}
					else{
						camIdx = AODOff;
					}
				}
				rotAddSpeed = 0f;
				// Extra spin applies when coming from AOD. With a negative offset and a fully
				// finished previous transition, a new camera from 0–5 that differs from the
				// current one is drawn; for camIdx 5, drawing 5 becomes 0.
				if(preState==ViewState.AOD||AODOff==-2)
				{
					rotAddSpeed = 200f;
					if(AODOff<0&&rt==1f)
					{
						int rand = UnityEngine.Random.Range(0,6);
						if(rand == camIdx)
						{
							rand ++;
							if(rand >= 6)rand = 0;
						}

						camIdx = rand;
					}
				}
				toPer = 1f;
				TransTime = 1.3f;
				if(preState == ViewState.Land)TransTime = 1.6f;
				curRotSpeed = maxSkyRotationSpeed;


				Invoke("StopEffect",0.4f);


				baseRot.orgYaw = baseRot.curYaw;
				baseRot.targetYaw = Vector3.zero;
				rt = 0f;
			}
			else if(sta == ViewState.Land)
			{
				if(preState==ViewState.AOD||AODOff==-2)
				{
					// Random.Range(0,10) yields 0–9, so landIdx is 0 seven times in ten and 1
					// three times in ten.
					landIdx = UnityEngine.Random.Range(0,10)>=3?0:1;
					AOD2Land = true;
				}
				else if(preState==ViewState.Lock)
				{
					AOD2Land = false;
					if(camIdx == 0 || camIdx == 1 || camIdx == 2){
						landIdx = 1;
					}else{
						landIdx = 0;
					}
				}
				changeToLanding = true;



				rotAddSpeed = 0f;
				toPer = 2f;
				TransTime = 1.6f;
				Invoke("PlayEffect",0.5f);
			}

			// Subtracts the current tilt and sideways offsets from the start position. Update
			// re-adds fresh offsets on top of the blended base, so the camera does not jump on the
			// first frame.
			acceOffset = transform.right * curAcce.x * aod2lock + transform.up * curAcce.y * aod2lock + transform.right * (cameraOffset * curCamRot);
			startPos = transform.position - acceOffset;
			startRot = transform.rotation;
			startFocus = PeriodRotationInv(focus.eulerAngles);
			// The returned values are discarded; the calls still step aodlerp and lockLerp.
			getAODSun(getTimeScale());
			getLockSun(getTimeScale());
			getLandSun(curSun,getTimeScale());

			startSun = sun.localEulerAngles;
			startPSun = sun.parent.localEulerAngles;
			startSunIntensity = sunLight.intensity;
			if(planet != null)startAtom = planet.sharedMaterial.GetVector("_HighAtomStength");
			if(shadow!=null)startShadow = shadow.GetShadowColor();


			stateTrans = 0f;
			startLookAt = saveLookAt;

			startSunQuat = sunDirect.rotation;
				// The new transition begins at stateTrans 0 from the values captured above.
				return true;
		}
		return false;
	}


	private float toAODSaveAreaStart = 0f;
	private float toAODSaveAreaEnd = 0f;

	private float aodStopTimer = 0f;

	/// <summary>
	/// Order matters. Render pacing and the time step come first, then any pending switch, the
	/// progress ratio, the state-specific blending of camera, sun and atmosphere, and finally the
	/// shared material, skybox and sun writes.
	/// </summary>
	void Update () {


		UpdateRefresh();
		// Accumulates before the early return. Frames skipped at interval 10000 pile up here, and
		// the next full frame applies all of them to spins, fades and the atom timer.
		realDeltatime += Time.deltaTime*DeltaTimeScale*speedUp;
		if(OnDemandRendering.renderFrameInterval==10000)return;
		float t = Time.deltaTime*DeltaTimeScale*speedUp;

		// forceTimer counts down only in normal frames, not in the single forced Update a force
		// method runs.
		if(DeltaTimeScale==1f&&forceTimer>0f){
			forceTimer-=Time.deltaTime;
			if(forceTimer<0)forceTimer = 0f;
		}

		if(switchCache!=ViewState.NULL&&TransTime==stateTrans){
			switchTo(switchCache,switchAODOffset);
			switchCache = ViewState.NULL;
			speedUp = 1.3f;
		}

		if(speedUp>1f)
		{
			speedUp-=Time.deltaTime;
			if(speedUp<1f)speedUp = 1f;
		}
		Zoom();
		UpdateChangeLand();
		// Pending switches make the current transition run four times faster.
		stateTrans +=t*(switchCache!=ViewState.NULL?4:1);
		float ratio = 1f;
		// ratio is the linear 0–1 progress. A zero TransTime yields 0 while unfinished, which
		// avoids a division by zero.
		if(stateTrans<TransTime)
		{
			if(TransTime>0f)ratio = stateTrans / TransTime;
			else ratio = 0f;

		}else{
			stateTrans = TransTime;

			// Runs once per landing. It reports completion and then applies any landscape that a
			// "Land_N" message queued during the flight.
			if(curState==ViewState.Land&&preState!=ViewState.Land&&changeToLanding){
				SendMsgToOS("LandFinish");
				changeToLanding = false;
				// A landscape asked for before the home screen settled is set now.
				if(cacheLand>=0){
					SetLand(cacheLand);
					cacheLand = -1;
				}
			}

			//解决AOD一次性触发问题
			if(curState==ViewState.AOD&&changeToLanding){
				// The AOD target is projected to screen space and measured from the top. For
				// example, on a 2400-pixel-high screen a point 1600 px above the bottom sends
				// "AODFinish_800".
				Vector3 aodPos = cam.WorldToScreenPoint(aodtgt);
				aodPos.x = aodPos.x - Screen.width/2;
				int tgtY = Screen.height - (int)aodPos.y;
				SendMsgToOS("AODFinish_"+tgtY);
				changeToLanding = false;
			}


		}


		// rt keeps the linear progress. curPer uses the spring curve, which starts at 0 and
		// settles at 1 with a small overshoot, so curPer can pass toPer briefly.
		rt = ratio;
		ratio = spring(ratio,0.9f,0.85f);
		curPer = Mathf.Lerp(fromPer,toPer,ratio);
		aod2lock = Mathf.Min(curPer,1f);
		lock2land = Math.Max(curPer-1f,0);


		if(preState==ViewState.Land)
		{
			aodcur = Vector3.Lerp(aodstart,aodtgt,rt);
		}else if(preState==ViewState.Lock){
			aodcur = Vector3.Lerp(aodstart,aodtgt,rt);
		}


		// The planet focus is pinned at the world origin every frame.
		focus.position = Vector3.zero;

		float lerp = landscapeInDay()?1f:0f;
		curLandLerp += (lerp - curLandLerp)*t*2;
		if(curLandLerp>1f)curLandLerp = 1f;
		if(landCtrl!=null){
			landCtrl.UpdateTexture(curLandLerp);
		}
		// Only the direction of the tilt matters after Normalize; a zero vector stays zero. Land
		// damps vertical tilt to 0.15 and mirrors horizontal tilt at 0.3. Other states double the
		// horizontal tilt.
		Vector3 acceData = forceAcce;
		acceData.z = 0;
		acceData.Normalize();
		acceData.y*=(curState==ViewState.Land?0.15f:1f);
		acceData.x*=(curState==ViewState.Land?-0.3f:2f);



		// Exponential approach: each frame closes a fraction t of the gap, for example 1.6 % at 60
		// fps.
		curAcce.x += (acceData.x - curAcce.x)*t;
		curAcce.y += (acceData.y - curAcce.y)*t;

		//AOD静止状态均不运动
		if(rt>=1&&curState==ViewState.AOD)
		{
			curAcce = Vector3.zero;
		}

		//AOD到Lock没有左右移动改变量，会导致只有y手机算法
		//AOD状态下AOD2Lock的值是0，导致AOD下手机不能倾斜
		acceOffset = transform.right * curAcce.x *aod2lock + transform.up * curAcce.y * aod2lock;


		if(preState==ViewState.AOD&&curState==ViewState.AOD){
			rotAddSpeed = 0f;
		}



		// spring(1 − rt) is about 1 at the start and 0 at the end, so the extra spin from
		// rotAddSpeed fades out as the transition completes.
		float offsetSearchToAOD = Mathf.Clamp01(spring(1f-rt,0.9f,0.85f));
		if(offsetSearchToAOD>0f){
			aodStopTimer += t;
		}

		// Uses realDeltatime rather than t, so time skipped at interval 10000 is still applied.
		offsetRot += (planetRot.curSpeed + rotAddSpeed*offsetSearchToAOD) * realDeltatime;
		planetRot.transform.localEulerAngles = new Vector3(0,-offsetRot,0);

		CameraCtrl.SunSet aodSun = getAODSun(getTimeScale());
		CameraCtrl.SunSet lockSun = getLockSun(getTimeScale());
		CameraCtrl.SunSet landSun = getLandSun(curSun,getTimeScale());
		
		float targetIntensitySun = 0f;

		if(curState!=ViewState.Land)
		{
			float resolveRt = rt;
			if(curState==ViewState.AOD)
			{
				// y runs from 1 down to 0. Every Lerp below therefore starts at the captured
				// values and ends at the AOD preset, shifted by −aodtgt.
				float y = quadInOut(1f-resolveRt);
				// Both the camera position and the look target are shifted by −aodtgt, which moves
				// the planet on screen to the requested AOD spot.
				Vector3 saveAODTarget = AOD_prdn[aodIdx].posDay - aodtgt;


				Quaternion camQuat = Quaternion.Euler(AOD_prdn[aodIdx].rotDay);
				Vector3 endUp = startRot*Vector3.up;
				Vector3 tgtPos = Vector3.Lerp(Vector3.zero - aodtgt,startLookAt,y);
				saveLookAt = tgtPos;


				endUp = Vector3.Lerp(camQuat * Vector3.up,endUp,y);
					
				Vector3 tgtCamPos = Vector3.Lerp(saveAODTarget,startPos,y); 

				tgtPos = tgtPos - tgtCamPos;

				transform.position = tgtCamPos;

				// Outside Land, the sideways swipe offset decays toward 0 at rate t per frame.
				if(curCamRot<0){
					curCamRot += (0 - curCamRot)*t;
				}else{
					curCamRot -= (curCamRot - 0)*t;
				}	

				transform.position += transform.right*(cameraOffset * curCamRot);

				transform.position += acceOffset;

				transform.rotation = Quaternion.LookRotation(tgtPos.normalized,endUp);


				Vector3 startSunR = startSun;


				if(swapSun){
					startSunR.y -= 360;
				}
				y = quadOut(resolveRt);
				curSun = Vector3.Lerp(startSunR,aodSun.sun,y);
				curPSun = Vector3.Lerp(startPSun,aodSun.pSun,y);

				Quaternion endSunQ_AOD = Quaternion.Euler(aodSun.sun);

				// Parent rotation times child rotation reproduces the orientation of the sun's
				// hierarchy.
				Quaternion endSunQ = Quaternion.Euler(aodSun.pSun)*endSunQ_AOD;

				Quaternion curSunQ = Quaternion.Slerp(startSunQuat,endSunQ,y);

				sunDirect.rotation = curSunQ;

				targetIntensitySun = Mathf.Lerp(startSunIntensity,aodSun.intensity,y);

				Vector4 newAtom = Vector4.Lerp(startAtom,AOD_prdn[aodIdx].atomStrength,y);

				//多重lerp带来的衰减过快的问题。
				float len = quadInOut(sinOut(rt));
				float rlen = len;
				// The value written is never lower than the material's current _bloomt. For
				// example, with _bloomt 0.6 and len 0.3, 0.6 is written, so during this blend the
				// value only holds or rises.
				if(planet!=null){
					float bloomOffset = planet.sharedMaterial.GetFloat("_bloomt");
					if(len<bloomOffset)rlen = bloomOffset;
				}
				planetRot.planetSharedMaterialSetFloat("_distt",rlen);
				planetRot.planetSharedMaterialSetFloat("_bloomt",rlen);
				planetRot.planetSharedMaterialSetVector("_HighAtomStength",newAtom);
			}
			else if(curState==ViewState.Lock)
			{
				// Uses a slightly different spring for the camera path than the one used for
				// curPer.
				float y = spring(resolveRt,0.95f,0.99f);
				Vector3 endPos = Lock_prdn[camIdx].posDay;


				Vector3 tgtPos = Vector3.Lerp(startPos,endPos,y);

				transform.position = tgtPos;

				if(curCamRot<0){
					curCamRot += (0 - curCamRot)*t;
				}else{
					curCamRot -= (curCamRot - 0)*t;
				}	

				transform.position += transform.right*(cameraOffset * curCamRot);

				transform.position += acceOffset;

                    Quaternion camQuat = Quaternion.Euler(Lock_prdn[camIdx].rotDay);
					Vector3 targetFocus = endPos + camQuat * Vector3.forward * tgtDistLock;
					Vector3 endUp = camQuat * Vector3.up;
					// Camera 3 eases its look target twice through sinInOut, giving a slower start
					// and end than the spring.
					if(camIdx == 3){
						y = sinInOut(sinInOut(resolveRt));	
					}
					targetFocus = Vector3.Lerp(startLookAt,targetFocus,y);
					saveLookAt = targetFocus;

					endUp = Vector3.Lerp(startRot*Vector3.up,endUp,y);

					targetFocus = targetFocus - tgtPos;

					transform.rotation = Quaternion.LookRotation(targetFocus.normalized,endUp);

				if(swapSun){
					lockSun.sun.y -= 360;
				}
				y = quadOut(resolveRt);
				Quaternion endSunQ_Lock = Quaternion.Euler(lockSun.sun);

				Quaternion endSunQ = Quaternion.Euler(lockSun.pSun)*endSunQ_Lock;

				// Unclamped slerp; y here comes from quadOut of rt, which stays within 0–1.
				Quaternion curSunQ = Slerp(startSunQuat,endSunQ,camQuat,y);

				sunDirect.rotation = curSunQ;


				curSun = Vector3.Lerp(startSun,lockSun.sun,y);
				curPSun = Vector3.Lerp(startPSun,lockSun.pSun,y);

				y = sinInOut(resolveRt);
				targetIntensitySun = Mathf.Lerp(startSunIntensity,lockSun.intensity,y);

				Vector4 newAtom;

				// For the first 10 % of progress, the atmosphere moves from the start value to AOD
				// preset 0; for example, rt 0.05 gives the halfway point. After that, atomTimer
				// climbs 0.75 per second of realDeltatime with quadOut easing toward the Lock
				// preset, taking about 1.33 s.
				if(resolveRt<0.1f){
					newAtom = Vector4.Lerp(startAtom,AOD_prdn[0].atomStrength,resolveRt*10);
					atomTimer = 0f;
				}else{
					y = quadOut(atomTimer);
					atomTimer += realDeltatime*0.75f;
					if(atomTimer>1f)atomTimer = 1f;
					newAtom = Vector4.Lerp(AOD_prdn[0].atomStrength,Lock_prdn[camIdx].atomStrength,y);
				}

				//解决AOD衰减过快的问题，归因于多个衰减问题，特此修改引用手机静止状态的 resolveRt， 以及添加aod状态插值曲线，最后增加一个系数。
				float len = quadInOut(sinOut(rt));
				float rlen = len;
				if(planet!=null){
					// rlen is floored at 1 − _bloomt.
					float bloomOffset = 1f-planet.sharedMaterial.GetFloat("_bloomt");
					if(len<bloomOffset)rlen = bloomOffset;
				}
				planetRot.planetSharedMaterialSetFloat("_distt",Mathf.Lerp(1,bloomOffset,rlen));
				planetRot.planetSharedMaterialSetFloat("_bloomt",Mathf.Lerp(1,bloomOffset,rlen));
				planetRot.planetSharedMaterialSetVector("_HighAtomStength",newAtom);
			}
		}
		else
		{
			// Land blends position, look target and sun with quadInOut(sinOut(rt)). Intensity uses
			// a separate sinInOut curve.
			float y = quadInOut(sinOut(rt));			
			Vector3 tgtPos = Vector3.Lerp(startPos,Land_prdn[landIdx].posDay,y);
			transform.position = tgtPos;

			// In Land the swipe offset eases toward targetCamRot instead of 0.
			if(curCamRot<targetCamRot){
				curCamRot += (targetCamRot - curCamRot)*t;
			}else{
				curCamRot -= (curCamRot - targetCamRot)*t;
			}

			transform.position += transform.right*(cameraOffset * curCamRot);

			transform.position += acceOffset;

			Quaternion camQuat = Quaternion.Euler(Land_prdn[landIdx].rotDay);
			// Land looks at a point 100 units ahead of its preset rather than at tgtDistLock.
			Vector3 targetFocus = Land_prdn[landIdx].posDay + camQuat * Vector3.forward * 100f;
			Vector3 endUp = camQuat * Vector3.up;
			targetFocus = Vector3.Lerp(startLookAt,targetFocus,y);
			saveLookAt = targetFocus;

			endUp = Vector3.Lerp(startRot*Vector3.up,endUp,y);

			targetFocus = targetFocus - tgtPos;

			transform.rotation = Quaternion.LookRotation(targetFocus.normalized,endUp);


			curSun = Vector3.Lerp(startSun,landSun.sun,y);
			curPSun = Vector3.Lerp(startPSun,landSun.pSun,y);

			Quaternion endSunQ = Quaternion.Euler(landSun.pSun) * Quaternion.Euler(landSun.sun);
			
			Quaternion curSunQ = Slerp(startSunQuat,endSunQ,camQuat,y); 
			sunDirect.rotation = curSunQ;

			y = sinInOut(rt);


			targetIntensitySun = Mathf.Lerp(startSunIntensity,landSun.intensity,y);



			float planetBlend = y;

			if(curState == ViewState.Land || curState == ViewState.Lock){
				if(planet != null){
					float bloomOffset = 1f-planet.sharedMaterial.GetFloat("_bloomt");
					if(y<bloomOffset)planetBlend = bloomOffset;
				}
			}else{
				if(planet != null){
					float bloomOffset = 1f-planet.sharedMaterial.GetFloat("_bloomt");
					if(y>bloomOffset)planetBlend = bloomOffset;
				}
			}
			planetRot.planetSharedMaterialSetFloat("_distt",Mathf.Lerp(1,bloomOffset,planetBlend));
			planetRot.planetSharedMaterialSetFloat("_bloomt",Mathf.Lerp(1,bloomOffset,planetBlend));
			// Same two-phase atmosphere ramp as Lock, ending at the Land preset.
			if(y<0.1f){
				atomTimer = 0f;
				planetRot.planetSharedMaterialSetVector("_HighAtomStength",Vector4.Lerp(startAtom,AOD_prdn[0].atomStrength,y*10));
			}else{
				y = quadOut(atomTimer);
				atomTimer += realDeltatime*0.75f;
				if(atomTimer>1f)atomTimer = 1f;
				planetRot.planetSharedMaterialSetVector("_HighAtomStength",Vector4.Lerp(AOD_prdn[0].atomStrength,Land_prdn[landIdx].atomStrength,y));
			}
		}


		UpdateEffectState(realDeltatime);

		planetRot.planetSharedMaterialSetFloat("_landt",0);


		sun.localEulerAngles = curSun;
		sunP.localEulerAngles = curPSun;

		// forceTimer dims the sun right after a forced switch. For example, 0.5 after forceAOD
		// gives half intensity, recovering over 0.5 s.
		sunLight.intensity = targetIntensitySun*(1f-forceTimer);

		planetRot.planetSharedMaterialSetFloat("_nightLight",aod2lock < 1f?Mathf.Lerp(darkLightAOD,darkLightLock,aod2lock):Mathf.Lerp(darkLightLock,darkLightLand,0f));
		planetRot.planetSharedMaterialSetFloat("_AtomDistPower",Mathf.Lerp(AODAtom,0f,0f));
		planetRot.planetSharedMaterialSetFloat("_timeNow",getTimeScale());
		skyBox.SetFloat("_Exposure",Mathf.Lerp(0f,skyBoxExposure,aod2lock));
		planetRot.planetSharedMaterialSetFloat("_forceDark",1f-forceTimer);
		// Speed moves toward minSkyRotationSpeed at 100 per second of scaled time from either side
		// and stops exactly on it.
		if(curRotSpeed>minSkyRotationSpeed){
			curRotSpeed -= t*100;
			if(curRotSpeed<minSkyRotationSpeed)curRotSpeed = minSkyRotationSpeed;
		}else if(curRotSpeed<minSkyRotationSpeed){
			curRotSpeed += t*100;
			if(curRotSpeed>minSkyRotationSpeed)curRotSpeed = minSkyRotationSpeed;			
		}


		curRotSky += curRotSpeed * t;


		skyBox.SetFloat("_Rotation",curRotSky);

		// realDeltatime is consumed for this frame. Time.timeScale is reset to 1 at the end of
		// every full Update.
		realDeltatime = 0f;
		Time.timeScale = 1f;

	}
	/// <summary>
	/// Acts only in settled AOD. Incoming coordinates are scaled from the system resolution to the
	/// native resolution. For example, with ssheight 2400, sheight 2400 and resScale 0.5, y 800
	/// maps to screen row 1200 − 400 = 800 from the bottom.
	/// </summary>
	public void AODOffsetTo(int x,int y)
	{
		if(curState==ViewState.AOD && rt>=1)
		{
			//根据分辨率计算偏移，触发逻辑计算都在原始分辨率下执行，缩放后分辨率下缩放触发参数，再进行处理
			x = (int)(x*(swidth/sswidth));
			y = (int)(y*(sheight/ssheight));

			Console.consoleStr = string.Format("接收到的位置 {0} （Y * 分辨率缩放比 左下角为原点） = {1}\r\n",y,Screen.height-y*resScale);
			// Full-rate rendering is forced, and goSlowCount holds it for at least two more
			// frames.
			OnDemandRendering.renderFrameInterval = 1;
			goSlowCount = 2;
			Vector3 camPos = cam.transform.position;
			// The camera is moved to the AOD preset temporarily so ScreenToWorldPoint unprojects
			// from the preset view. It is restored after the unprojection.
			cam.transform.position = AOD_prdn[aodIdx].posDay;
			// The point is taken at the horizontal center of the screen, at a depth equal to this
			// camera's distance from the origin.
			aodtgt = cam.ScreenToWorldPoint(new Vector3(Screen.width*0.5f,Screen.height-y*resScale,transform.position.magnitude));
			aodcur = aodtgt;



			cam.transform.position = camPos;

			CameraCtrl.SunSet aodSun = getAODSun(getTimeScale());
			sun.localEulerAngles = aodSun.sun;
			sunP.localEulerAngles = aodSun.pSun;
			sunLight.intensity = aodSun.intensity;
			axis.localEulerAngles = new Vector3(0,UnityEngine.Random.Range(0,360f),0);
		}else{
			// Outside settled AOD, any offset request resets the target to the origin.
			aodtgt = aodcur = Vector3.zero;
		}
	}
	/// <summary>
	/// Picks a row within ±1/6 of the screen height around the middle and routes it through
	/// Message, as if it had come from the OS.
	/// </summary>
	public void RandomAODPos()
	{
		int x = 0;
		int y = Screen.height/2 + UnityEngine.Random.Range(-Screen.height/6,Screen.height/6);
		string message = "AODOffset_"+x+"_"+y;
		Message(message);
	}
	[Range(0f,1f)]
	public float AODOffsetStart = 0.5f;
	public float AODSpeedUp = 2f;
	/// <summary>
	/// Cycles rows through 0, 0.2, 0.4, 0.6 and 0.8 of the screen height on successive calls.
	/// </summary>
	public void AODStep()
	{
		int x = 0;
		int y = (int)(Screen.height*((count%5)/5f));
		count ++;


		string message = "AODOffset_"+x+"_"+y;
		Message(message);
	}

	/// <summary>
	/// Wraps an angle into [0, 360). The cast truncates toward zero, so −30 gives 0 turns and then
	/// adds 360 to reach 330; 725 gives 2 turns and results in 5.
	/// </summary>
	public float period(float t)
	{
		int num = (int)(t/360f);

		t-=360f*num;
		if(t<0f)t+=360f;

		return t;
	}

	private Vector3 aodtgt = Vector3.zero;
	private Vector3 aodcur = Vector3.zero;
	private Vector3 aodstart = Vector3.zero;
	private int count = 0;
	private float timeScale;

	/// <summary>
	/// Returns a 0–1 fraction of the day. forceDay pins 0.5 and also switches off the clock
	/// permanently. From the clock, 18:00:00 gives 64800 / 86400 = 0.75.
	/// </summary>
	public float getTimeScale()
	{

		if(forceDay){
			autoTime = false;
			timeScale = 0.5f;
			return timeScale;
		}
		if(autoTime)
		{
			//取系统时间
			DateTime t = DateTime.Now;
			int hour = t.Hour;
			int min = t.Minute;
			int sec = t.Second;
			return ((hour*60*60+min*60+sec)%86400)/86400f;
		}
		else return timeScale;
	}



	/// <summary>
	/// Shifts negative x and y angles up by 360; z is left unchanged.
	/// </summary>
	Vector3 PeriodRotation(Vector3 ea)
	{
		if(ea.x<0)ea.x = 360f + ea.x;
		if(ea.y<0)ea.y = 360f + ea.y;
		if(ea.y<0)ea.y = 360f + ea.y;
		return ea;
	}

	/// <summary>
	/// Maps x and y angles above 180 into the negative range, for example 270 to −90.
	/// </summary>
	Vector3 PeriodRotationInv(Vector3 ea)
	{
		if(ea.x>180)ea.x = ea.x - 360f;
		if(ea.y>180)ea.y = ea.y - 360f;
		if(ea.y>180)ea.y = ea.y - 360f;
		return ea;
	}

	/// <summary>
	/// Moves each component 360 across zero: 30 becomes −330, −30 becomes 330, and 0 becomes 360.
	/// </summary>
	Vector3 invertRot(Vector3 ea)
	{
		if(ea.x>0)ea.x = ea.x - 360f;else ea.x = 360f+ea.x;
		if(ea.y>0)ea.y = ea.y - 360f;else ea.y = 360f+ea.y;
		if(ea.z>0)ea.z = ea.z - 360f;else ea.z = 360f+ea.z;
		return ea;
	}

    /// <summary>
    /// qcam is ignored. The slerp is unclamped, so lambda outside 0–1 extrapolates past the ends.
    /// </summary>
    public Quaternion Slerp(Quaternion q1,Quaternion q2,Quaternion qcam,float lambda)
    {
		return Quaternion.SlerpUnclamped(q1,q2,lambda);
    }

	/// <summary>
	/// sin(p·π/2): 0→0, 0.5→0.707, 1→1.
	/// </summary>
	public float sinOut(float per)
	{
		float H = Mathf.PI * 0.5f;
		return Mathf.Sin(per * H);
	}
	/// <summary>
	/// 1 − cos(p·π/2): starts slowly; 0.5→0.293.
	/// </summary>
	public float sinIn(float per)
	{
		float H = Mathf.PI * 0.5f;
		return -Mathf.Cos(per * H)+1;
	}
	/// <summary>
	/// 0.5·(1 − cos(πp)): symmetric S-curve with 0.5→0.5.
	/// </summary>
	public float sinInOut(float per)
	{
		return (-0.5f * (Mathf.Cos(Mathf.PI * per) - 1));
	}

	/// <summary>
	/// In getEaseRatio, _power n raises r to the power n + 1. The cubic helpers therefore use a
	/// cube, quart a fourth power and quint a fifth.
	/// </summary>
	public float cubicOut(float per)
	{
		return getEaseRatio(per,1,2);
	}
	public float cubicIn(float per)
	{
		return getEaseRatio(per,2,2);
	}
	public float cubicInOut(float per)
	{
		return getEaseRatio(per,3,2);
	}
	
	public float quartOut(float per)
	{
		return getEaseRatio(per,1,3);
	}
	public float quartIn(float per)
	{
		return getEaseRatio(per,2,3);
	}
	public float quartInOut(float per)
	{
		return getEaseRatio(per,3,3);
	}

	public float quintOut(float per)
	{
		return getEaseRatio(per,1,4);
	}
	public float quintIn(float per)
	{
		return getEaseRatio(per,2,4);
	}
	public float quintInOut(float per)
	{
		return getEaseRatio(per,3,4);
	}

	
	/// <summary>
	/// Power 1 squares r. quadOut(0.5) = 1 − 0.25 = 0.75, and quadInOut(0.25) = 0.125.
	/// </summary>
	public float quadOut(float per)
	{
		return getEaseRatio(per,1,1);
	}
	public float quadIn(float per)
	{
		return getEaseRatio(per,2,1);
	}
	public float quadInOut(float per)
	{
		return getEaseRatio(per,3,1);
	}



	
	/// <summary> 
	/// Ease （缓出）：((1 - Node) ^ Power) * -1 + 1 
	/// EaseIn （渐入）：Node ^ Power 
	/// EaseInOut （渐入渐出）：((Node * 2) ^ Power) / 2..0 < Node < 0.5; Node < 1..0.5 <= Node 
	/// EaseOut（缓出）
	///	EaseIn（渐入） 
	///	EaseInOut（渐入渐出） 
	/// </summary> 

	public float getEaseRatio(float p,float _type, float _power ) { 
		// _type 1 eases out from 1 − p, type 2 eases in from p, and type 3 mirrors two halves. For
		// example, quadInOut(0.75) gives r = 0.5, squared 0.25, and returns 1 − 0.125 = 0.875. A
		// power outside 1–4 leaves r linear.
		float r; 
        r = _type == 1 ? 1 - p : (_type == 2 ? p : // Ease Out 
            p < 0.5 ? p * 2:(1 - p) * 2); // EaseIn || EaseInOut 
        
        if(_power == 1)r *= r; 
        else if(_power == 2)r *= r*r; 
        else if(_power == 3)r *= r*r*r; 
        else if(_power == 4)r *= r*r*r*r; 
        return _type!=1?(_type != 2 ? (p < 0.5 ? r/2 : 1 - r/ 2) : r): 1 - r; 
    } 

	//从alpha到1,damping衰减系数，response,返回0到+1之间的曲线计算值
	public float spring(float x,float damping,float response) {


        float a = -1;
        float b = 1;
        float c = a;
        float d = Mathf.Pow((2 * Mathf.PI) / response, 2) * b;
        float e = 4 * Mathf.PI * damping * b / response;
        float f = Mathf.Sqrt(4 * b * d - e * e) / (2 * b);
        float g = -(e / 2 * b);
        float h = (0 - (g * a)) / f;


        return (Mathf.Pow((float)Math.E,g*x) * ((c * Mathf.Cos(f*x)) + (h * Mathf.Sin(f*x)))) + 1;
    }

	//恒定帧率
	public void SetRefresh(int rate)
	{
		if(rate>0)Application.targetFrameRate = rate;
	}

	/// <summary>
	/// Manages on-demand rendering. While a transition runs, it renders every frame and rearms the
	/// 1.5 s hold. After the hold, Lock and Land render every 3rd frame, or every 4th when the
	/// target is at least 120 fps; for example, at 60 fps that is 20 renders per second.
	/// </summary>
	public void UpdateRefresh(){
		bool newRendering = rt<1;

		if(OnDemandRendering.renderFrameInterval > 1 && newRendering)
		{
			OnDemandRendering.renderFrameInterval = 1;
			goSlowTimer = 1.5f;
		}
		else if(OnDemandRendering.renderFrameInterval == 1 && !newRendering)
		{
			// Both counters step each frame while either is active, so goSlowCount can go
			// negative.
			if(goSlowTimer>0f||goSlowCount>0){
				goSlowCount--;
				goSlowTimer-=Time.deltaTime;
			}else if(!noOnDemandRendering && !playToy){
				if(curState == ViewState.Lock || curState == ViewState.Land)
				OnDemandRendering.renderFrameInterval = Application.targetFrameRate>=120?4:3;
			}
		}
		//只有桌面下才有放大，方向，倾斜问题
		if(!newRendering && curState == ViewState.Land&&!noOnDemandRendering&& !playToy){
			if( isShift() || Mathf.Abs(tgtZoom - curZoom) > 0.01f)
			{
				OnDemandRendering.renderFrameInterval = Application.targetFrameRate>=120?3:2;
			}
			else {
				OnDemandRendering.renderFrameInterval = Application.targetFrameRate>=120?4:3;
			}
		}
	}

	
	/// <summary>
	/// Night blend weights that move 1 per second toward 1 when forceNight is on, and toward 0
	/// otherwise.
	/// </summary>
	[NonSerialized]
	public float lockLerp = 0f;
	[NonSerialized]
	public float aodlerp = 0f;

	public struct SunSet{
		public Vector3 sun;
		public Vector3 pSun;
		public float intensity;

	};
	/// <summary>
	/// v = |2·value − 1| is 0 at noon and 1 at midnight. Without night mode, sv = clamp01(1.5v −
	/// 0.5), so v ≤ 1/3 keeps the day preset. With night mode, sv runs from 0.5 to 1. At value
	/// 0.75, v = 0.5, giving day sv 0.25 and night sv 0.5.
	/// </summary>
	public SunSet getLockSun(float value){
		//使用普通过渡
		float v = Mathf.Abs(value*2 - 1);
		float sv = v;
		
		if(forceNight)
		{
			lockLerp += Time.deltaTime;
			if(lockLerp>1f)lockLerp=1f;

			sv = Mathf.Lerp(Mathf.Clamp01(v*1.5f-0.5f),Mathf.Clamp01(v-0.5f)+0.5f,lockLerp);		
		}else{
			lockLerp -= Time.deltaTime;
			if(lockLerp<0f)lockLerp=0f;
			
			sv = Mathf.Lerp(Mathf.Clamp01(v*1.5f-0.5f),Mathf.Clamp01(v-0.5f)+0.5f,lockLerp);		
		}
		float dstIntensity = Mathf.Lerp(Lock_prdn[camIdx].intensityStart,Lock_prdn[camIdx].intensityEnd,sv);

		Vector3 dstPSun = Vector3.Lerp(Lock_prdn[camIdx].sunPStart,Lock_prdn[camIdx].sunPEnd,sv);
		Vector3 dstSun = PeriodRotation(Vector3.Lerp(Lock_prdn[camIdx].sunStart,Lock_prdn[camIdx].sunEnd,sv));

		SunSet ss = new SunSet {
			sun = dstSun,
			pSun = dstPSun,
			intensity = dstIntensity,
		};

		return ss;

	}
	
	/// <summary>
	/// The night weight eases in with quartOut, and the night curve clamp01(v + 0.5) reaches 1 at v
	/// ≥ 0.5. Unlike intensity and parent angle, the sun angle itself is lerped by the raw day
	/// fraction.
	/// </summary>
	public SunSet getAODSun(float value){
		//使用一拍two的夜昼过渡
		float v = Mathf.Abs(value*2 - 1);

		if(forceNight)
		{
			aodlerp += Time.deltaTime;
			if(aodlerp>1f)aodlerp=1f;			
		}else{
			aodlerp -= Time.deltaTime;
			if(aodlerp<0f)aodlerp=0f;	
		}
		float sv = Mathf.Lerp(Mathf.Clamp01(v*1.5f-0.5f),Mathf.Clamp01(v+0.5f),quartOut(aodlerp));



		float dstIntensity = Mathf.Lerp(AOD_prdn[aodIdx].intensityStart,AOD_prdn[aodIdx].intensityEnd,sv);

		Vector3 dstPSun = Vector3.Lerp(AOD_prdn[aodIdx].sunPStart,AOD_prdn[aodIdx].sunPEnd,sv);

		Vector3 dstSun = PeriodRotation(Vector3.Lerp(AOD_prdn[aodIdx].sunStart,AOD_prdn[aodIdx].sunEnd,value));

		SunSet ss = new SunSet {
			sun = dstSun,
			pSun = dstPSun,
			intensity = dstIntensity,

		};
		return ss;
	}

	/// <summary>
	/// Same curve as getLockSun applied to the Land preset. It shares and steps lockLerp as well.
	/// </summary>
	public SunSet getLandSun(Vector3 start,float value){
		//使用普通过渡
		float v = Mathf.Abs(value*2 - 1);
		float sv = v;

		if(forceNight)
		{
			lockLerp += Time.deltaTime;
			if(lockLerp>1f)lockLerp=1f;

			sv = Mathf.Lerp(Mathf.Clamp01(v*1.5f-0.5f),Mathf.Clamp01(v-0.5f)+0.5f,lockLerp);		
		}else{
			lockLerp -= Time.deltaTime;
			if(lockLerp<0f)lockLerp=0f;
			
			sv = Mathf.Lerp(Mathf.Clamp01(v*1.5f-0.5f),Mathf.Clamp01(v-0.5f)+0.5f,lockLerp);		
		}
		float dstIntensity = Mathf.Lerp(Land_prdn[landIdx].intensityStart,Land_prdn[landIdx].intensityEnd,sv);

		Vector3 dstPSun = Vector3.Lerp(Land_prdn[landIdx].sunPStart,Land_prdn[landIdx].sunPEnd,sv);
		Vector3 dstSun = PeriodRotation(Vector3.Lerp(Land_prdn[landIdx].sunStart,Land_prdn[landIdx].sunEnd,sv));

		SunSet ss = new SunSet {
			sun = dstSun,
			pSun = dstPSun,
			intensity = dstIntensity,
		};

		return ss;
	}

	/// <summary>
	/// Jumps straight to AOD. One Update runs with time scaled by 500, so with a deltaTime of 0.016
	/// it advances 8 s, past any TransTime. It has no effect if already in AOD.
	/// </summary>
	protected void forceAOD(int AODOffset = 1)
	{
		OnDemandRendering.renderFrameInterval = 1;
		if(switchTo(ViewState.AOD,AODOffset))
		{
			Console.consoleStr = "ForceAOD\r\n";
			curCamRot = 0f;
			float o = Time.timeScale;

			Time.timeScale = 1f;
			DeltaTimeScale = 500f/o;
			Update();
			DeltaTimeScale = 1f;	
			forceTimer = 0.5f;
			Time.timeScale = 1f;	
			StopEffect();
		}
	}

	/// <summary>
	/// Same immediate jump as forceAOD, into Lock with camera offset −1.
	/// </summary>
	protected void forceLock()
	{

		OnDemandRendering.renderFrameInterval = 1;
		if(switchTo(ViewState.Lock,-1))
		{
			Console.consoleStr = "ForceLock\r\n";
			curCamRot = 0f;
			float o = Time.timeScale;

			Time.timeScale = 1f;
			DeltaTimeScale = 500f/o;
			Update();
			DeltaTimeScale = 1f;		
			forceTimer = 0.5f;
			Time.timeScale = 1f;

			StopEffect();

		}
	}

	/// <summary>
	/// Immediate jump into Land with offset −2. forceTimer 1 starts the sun at zero intensity, and
	/// the effect plays at once.
	/// </summary>
	protected void forceLand()
	{	
		OnDemandRendering.renderFrameInterval = 1;
		if(switchTo(ViewState.Land,-2))
		{
			Console.consoleStr = "ForceLand\r\n";
			float o = Time.timeScale;

			Time.timeScale = 1f;
			DeltaTimeScale = 500f/o;
			Update();
			DeltaTimeScale = 1f;	
			forceTimer = 1f;	
			Time.timeScale = 1f;	
			PlayEffect();

		}
	}

	/// <summary>
	/// 0 at rest. Update multiplies sun intensity by 1 − forceTimer and sends the same value as
	/// _forceDark.
	/// </summary>
	protected float forceTimer;

	public float getForceTimer(){
		return 1f - forceTimer;
	}


	/// <summary>
	/// When 0 or greater, replaces the random Lock camera pick made after AOD-to-Land.
	/// </summary>
	public int forceCamIdx = -1;



	#region 切换桌面
	public float planetLandRotHSpeed = 60f;
	public float planetLandRotVSpeed = 15f;
	public float planetLandZoomTime = 0.8f;

	

	[Header("Test landscape")]
	[Tooltip("启用下面的切换桌面分段慢速播放，用来调试切换桌面时候的3个过程的细节，如果关闭，则这些参数不起作用。")]
	public bool enableTestTime = true;
	[Tooltip("显示第一层覆盖图时的播放速度")]
	public float forceCaverTime = 1f;
	[Tooltip("显示第二层覆盖图时的播放速度")]
	public float forceCaver2Time = 1f;
	[Tooltip("显示模型时的播放速度")]
	public float forceLandscapeTime = 1f;

	/// <summary>
	/// One entry per landscape. Its length sizes the landscape cache.
	/// </summary>
	public Transform[] landsPoint;
	private float landChangeTimer = 0f;

	/// <summary>
	/// True while the incoming landscape differs from the outgoing one and the 1 s fade has not
	/// finished.
	/// </summary>
	public bool landChanging(){
		return preLandscape!=landscape&&landChangeTimer<1;
	}

	public bool isShift()
	{
		return curState == ViewState.Land && (Mathf.Abs(curCamRot - targetCamRot) > 0.001f);
	}

	/// <summary>
	/// A 1 s crossfade. During the first half, the old landscape's _Hint falls from 1 to 0 (timer
	/// 0.25 gives 0.5), then it is hidden and the new one shown. During the second half, the new
	/// one rises to 1, after which both fields point to it.
	/// </summary>
	public void UpdateChangeLand()
	{
		if(landChanging()){
			landChangeTimer += Time.deltaTime;
			if(landChangeTimer>1f)landChangeTimer = 1f;
			if(preLandscape!=null&&preLandscape.enabled){
				float fade = 1f-Mathf.Clamp01(landChangeTimer*2);
				preLandscape.material.SetColor("_Hint",new Color(fade,fade,fade,1));
				if(fade == 0f){
					preLandscape.enabled = false;
					landscape.enabled = true;
				}
			}
			if(landscape!=null&&landscape.enabled){
				float show = Mathf.Clamp01(landChangeTimer*2-1f);
				landscape.material.SetColor("_Hint",new Color(show,show,show,1));
				if(show == 1f)preLandscape = landscape;
			}
		}
	}

	/// <summary>
	/// Night mode always counts as night. Otherwise daytime is the open range of getTimeScale
	/// between these bounds; noon (0.5) is day.
	/// </summary>
	public bool landscapeInDay()
	{
		if(forceNight)return false;
		float time = getTimeScale();
		return time > 0.208333f && time < 0.875f;
	}


	/// <summary>
	/// Projects the target landing point onto the XZ plane in the planet's current spin, then
	/// measures its heading in degrees minus 180. A point on −X gives 180 − 180 = 0, and a point on
	/// +Z gives −90.
	/// </summary>
	public float GetPlanetRotAngleH()
	{
		if(tgtLandsPoint<landsPoint.Length){
			Vector3 pos = landsPoint[tgtLandsPoint].localPosition;
			pos.y = 0;


			 pos  = Vector3.Normalize(planetRot.transform.localRotation*pos);

			 float h = 180/3.1415926f * Mathf.Atan2(pos.z,pos.x) - 180;
			if(h< -180)h+=360f;
			 return h;
		}

		return 0;
	}
	/// <summary>
	/// Elevation of the landing point above the XZ plane, in degrees.
	/// </summary>
	public float GetPlanetRotAngleV()
	{

		Vector3 pos = landsPoint[tgtLandsPoint].localPosition;
		return 180/3.1415926f * Mathf.Atan2(pos.y,Mathf.Sqrt(pos.x*pos.x + pos.z*pos.z));
	}

	/// <summary>
	/// Places landscapes on −X at 1.1 times the planet's X scale.
	/// </summary>
	public Vector3 GetLandsPosition()
	{
		float radis = (planet.transform.localScale.x);
		return new Vector3(-radis*1.1f,0,0);
	}

	public Quaternion GetLandsRotation()
	{
		return Quaternion.LookRotation(Vector3.right,Vector3.up);
	}

	/// <summary>
	/// −1 means nothing is queued. Otherwise it holds a landscape index waiting for the landing to
	/// finish.
	/// </summary>
	protected int cacheLand = -1;
	/// <summary>
	/// Makes landscape idx the current one; UpdateChangeLand then fades the previous one out and
	/// this one in. The first one is shown at once.
	/// </summary>
	public void SetLand(int idx)
	{
		Renderer land = loadLand(idx);
		tgtLandsPoint = idx;
		preLandscape = landscape;
		landscape = land;
		// With no previous landscape, the new one is enabled now so the fade-in half of
		// UpdateChangeLand can show it.
		if(preLandscape==null)landscape.enabled = true;
		landCtrl = landscape.GetComponent<LandscapeRotate>();
		landChangeTimer = 0f;
	}
	#region 桌面资源加载释放
	/// <summary>
	/// Landscapes load from Resources as landsName + "_" + index, for example "mars_0".
	/// </summary>
	public string landsName = "mars";
	private Renderer[] lands;

	/// <summary>
	/// Loads landscape idx once, at the landing spot, hidden until it is shown.
	/// </summary>
	private Renderer loadLand(int idx){
		// Loads and instantiates each index once, caching its Renderer. An index outside
		// landsPoint's length throws.
		if(lands==null)lands = new Renderer[landsPoint.Length];
		if(lands[idx]==null){
			GameObject land = Instantiate(Resources.Load<GameObject>(landsName+"_"+idx),GetLandsPosition(),GetLandsRotation());
			lands[idx] = land.GetComponent<Renderer>();
			lands[idx].enabled = false;
		}
		return lands[idx];
	}

	private void loadAllLand(){
		for(int i = 0;i<landsPoint.Length;i++)loadLand(i);
	}
	#endregion
	#endregion
	

	#region  Android交互
	/// <summary>
	/// Set by "BindClass_&lt;name&gt;". Until it is set, SendMsgToOS sends nothing.
	/// </summary>
	[NonSerialized]
    public string javaClass;
    /// <summary>
    /// Exact commands are checked first, then substrings. As a result, "ForceLock" and "ForceLand"
    /// never reach the "Lock" and "Land" branches, and "AODOffset" must stay ahead of "Offset".
    /// Text after the first underscore is parsed; an unparsable number throws.
    /// </summary>
    public void Message(string op)
    {
        if(op == "Night" || op=="Day"){
			forceNight = op == "Night";
		}else if(op=="Lock"){
			switchTo(CameraCtrl.ViewState.Lock,-1);
		}else if(op == "Desk"){
			switchTo(CameraCtrl.ViewState.Land);
		}else if(op == "AOD"){
			forceAODIdx = -1;
			if(curState!=ViewState.AOD)switchTo(CameraCtrl.ViewState.AOD);
		}else if(op == "AOD_0"){
			forceAODIdx = -1;
			if(curState!=ViewState.AOD)switchTo(CameraCtrl.ViewState.AOD,0);
		}else if(op == "AOD_1"){
			forceAODIdx = -1;
			if(curState!=ViewState.AOD)switchTo(CameraCtrl.ViewState.AOD,1);
		}else if(op == "AOD_2"){
			forceAODIdx = -1;
			if(curState!=ViewState.AOD)switchTo(CameraCtrl.ViewState.AOD,2);
		}
		else if(op == "AODIDX_0"){
			forceAODIdx = 0;
			if(curState!=ViewState.AOD)switchTo(CameraCtrl.ViewState.AOD);
		}else if(op == "AODIDX_1"){
			forceAODIdx = 1;
			if(curState!=ViewState.AOD)switchTo(CameraCtrl.ViewState.AOD);
		}else if(op == "AODIDX_2"){
			forceAODIdx = 2;
			if(curState!=ViewState.AOD)switchTo(CameraCtrl.ViewState.AOD);
		}else if(op == "AODIDX_3"){
			forceAODIdx = 3;
			if(curState!=ViewState.AOD)switchTo(CameraCtrl.ViewState.AOD);
		}
		else if(op == "MsgIn"){
			switchTo(CameraCtrl.ViewState.Lock,-1);
		}else if(op == "MsgOut"){
			switchTo(CameraCtrl.ViewState.Lock,-1);
		}else if(op == "ForceAOD"){
			forceAOD();
		}else if(op == "ForceAOD_0"){
			forceAOD(0);
		}else if(op == "ForceAOD_1"){
			forceAOD(1);
		}else if(op == "ForceAOD_2"){
			forceAOD(2);
		}else if(op == "ForceLock"){
			forceLock();
		}else if(op == "ForceLand"){
			forceLand();
		}else if(op == "ZoomIn"){
			if(curState == ViewState.Land){
				tgtZoom = 1f;
				OnDemandRendering.renderFrameInterval = Application.targetFrameRate>=120?3:2;
				goSlowTimer = 1.5f;
			}
		}else if(op == "ZoomOut"){
			tgtZoom = 0f;
			if(curState == ViewState.Land){
				OnDemandRendering.renderFrameInterval = Application.targetFrameRate>=120?3:2;
				goSlowTimer = 1.5f;
			}
		}
		else if(op == "LoadAll")
		{
			loadAllLand();
		}
		else if(op.IndexOf("Lock")>=0)
		{
			// "Lock_3" selects Lock camera 2; the number is one-based.
			int pos = op.IndexOf("_")+1;
			string tgt = op.Substring(pos);
			int lockCamIdx = int.Parse(tgt) - 1;
			switchTo(CameraCtrl.ViewState.Lock,lockCamIdx);
		}
		else if(op.IndexOf("Land")>=0)
		{
			int pos = op.IndexOf("_")+1;
			string tgt = op.Substring(pos);
			cacheLand = int.Parse(tgt);
			// Applied immediately only in settled Land. Otherwise Update applies it when the
			// landing finishes.
			if(curState == ViewState.Land&&rt>=1)
			{
				SetLand(cacheLand);
				cacheLand = -1;
			}			
		}
		else if(op.IndexOf("BindClass")>=0)
		{
			int pos = op.IndexOf("_")+1;
			javaClass = op.Substring(pos);
			SendMsgToOS("InitFinish");
		}
		else if(op.IndexOf("AODOffset")>=0)
		{
			// "AODOffset_120_800" gives x 120 and y 800.
			int pos = op.IndexOf("_")+1;
			string tgt = op.Substring(pos);
			int x,y;

			pos = tgt.IndexOf("_")+1;
			string tgt2 = tgt.Substring(pos);
			x = int.Parse(tgt.Substring(0,pos-1));
			y = int.Parse(tgt2);
			AODOffsetTo(x,y);
		}
		else if(op.IndexOf("Offset")>=0)
		{
			int pos = op.IndexOf("_")+1;
			string tgt = op.Substring(pos);

			// "Offset_50" becomes 0.5. InvariantCulture makes "." the decimal separator regardless
			// of device locale.
			DeskChange(float.Parse(tgt,CultureInfo.InvariantCulture)/100f);			
		}
		else if(op.IndexOf("Sound")>=0)
		{
			int pos = op.IndexOf("_")+1;
			string tgt = op.Substring(pos);
			SoundSet(tgt== "On");
		}
		else if(op.IndexOf("Refresh")>=0)
		{
			int pos = op.IndexOf("_")+1;
			string tgt = op.Substring(pos);
			int re = int.Parse(tgt);
			SetRefresh(re);
		}
		else if(op.IndexOf("Speed")>=0)
		{
			int pos = op.IndexOf("_") + 1;
			string tgt = op.Substring(pos);
			int re = int.Parse(tgt);
			SpeedChange(re);
		}
		else if(op.IndexOf("ResScale")>=0)
		{
			int pos = op.IndexOf("_") + 1;
			string tgt = op.Substring(pos);
			float re = float.Parse(tgt,CultureInfo.InvariantCulture);
			SetResolution(re);
		}
		else if(op.IndexOf("SysRes")>=0){
			int pos = op.IndexOf("_") + 1;
			string tgt = op.Substring(pos);
			int pos2 = tgt.IndexOf("_") + 1;
			string tgt2 = tgt.Substring(pos2);
			// "SysRes_1080_2400" stores 1080×2400 as the system resolution used to scale AOD
			// offsets.
			int w = int.Parse(tgt.Substring(0,pos2-1));
			int h = int.Parse(tgt2);
			SetSystemRes(w,h);
		}
    }

	/// <summary>
	/// Pauses all audio globally, but only when this object carries an AudioListener.
	/// </summary>
	public void SoundSet(bool set)
	{
		if(this.GetComponent<AudioListener>() != null)AudioListener.pause = !set;
	}

	public void SpeedChange(float s)
	{
		Time.timeScale = s;
	}

	/// <summary>
	/// In Land, the value goes to the landscape's LandscapeRotate when it has one; otherwise it
	/// becomes the sideways camera target. Other states ignore it.
	/// </summary>
	public void DeskChange(float value)
	{
		if(curState == ViewState.Land){
			if(landCtrl!=null){
				landCtrl.DeskChange(value);
			}else{
				CameraChange(value);
			}
		}
	}
	#endregion


	[NonSerialized]
	public float landZoomStart = 0f;
	[NonSerialized]
	public float landFadeStart = 0f;
	[NonSerialized]
	public float landFadeEnd = 0f;

	void Zoom()
	{
		// Closes 1/50 of the remaining zoom gap per frame, so the speed depends on frame rate.
		curZoom += (tgtZoom - curZoom)/50;
		// Field of view stays at 40 up to Lock, then narrows toward 30 by lock2land × curZoom.
		// Fully landed and zoomed in, it is 30.
		float zoomRet = aod2lock < 1
					? Mathf.Lerp(40f,40f,aod2lock) 
					: Mathf.Lerp(40f,30f,lock2land*curZoom);
		cam.fieldOfView = zoomRet;
	}

	private float bloomOffset;
	#region 摄像机动画部分
	/// <summary>
	/// Only in Lock, sets a random tilt. Update normalizes it, so forceAccePower affects only
	/// whether the tilt is zero, not its size.
	/// </summary>
	public void ChangeLock()
	{

		if(curState == CameraCtrl.ViewState.Lock)
		{
			Vector2 random = UnityEngine.Random.insideUnitCircle;
			forceAcce = random * forceAccePower;
		}
	}

	/// <summary>
	/// Values outside 0–1 are ignored.
	/// </summary>
	public void CameraChange(float t)
	{
		if(t >= 0 && t <= 1)
		targetCamRot = t;
	}

	#endregion

	public GameObject Effect;
	public Light EffectLight;
	public Transform[] EffectLoc;
	private float effectTimer = 0f;
	private bool effectPlay = false;
	/// <summary>
	/// Places the effect at the transform for the current landIdx, starts only the first particle
	/// system, and shows its meshes. effectTimer restarts at 0 so the effect fades in.
	/// </summary>
	public void PlayEffect(){

		if(Effect!=null){
		
			effectTimer = 0f;
			effectPlay = true;
			Effect.transform.localPosition = EffectLoc[landIdx].localPosition;
			Effect.transform.localEulerAngles=EffectLoc[landIdx].localEulerAngles;
			GetParts();
			if(parts.Length>0)parts[0].Play();
			if(render!=null)foreach(MeshRenderer m in render)m.enabled = true;
			if(rpos!=null)foreach(RandomPos m in rpos)m.Reset(EffectLoc[landIdx].forward);
		}
	}
	public void StopEffect(){


		if(Effect!=null){
			effectPlay = false;
			GetParts();
			if(parts.Length>0)parts[0].Stop();
			if(render!=null)foreach(MeshRenderer m in render)m.enabled = false;
		}
	}

	/// <summary>
	/// In Land, effectTimer rises 1 per unit of t up to 1; elsewhere it falls four times as fast.
	/// It sets the particle alpha after a quarter of each particle's life and the effect light's
	/// intensity.
	/// </summary>
	public void UpdateEffectState(float t){
		if(Effect!=null){
			if(effectPlay){
				GetParts();
				if(curState == ViewState.Land){
					effectTimer += t;
					if(effectTimer >= 1f)effectTimer = 1f;
				}else{
					effectTimer -= t*4;
					if(effectTimer <= 0f)effectTimer = 0f;
				}
				for(int i = 0;i<parts.Length;i++)
				{
					var colorOverLifetime = parts[i].colorOverLifetime;
					GradientColorKey[] keys = {
						new GradientColorKey(Color.white,0f),
						new GradientColorKey(Color.white,1f)
					};
					Gradient gradient = new Gradient();
					gradient.SetKeys(keys, new GradientAlphaKey[] { new GradientAlphaKey(0.0f, 0.0f), new GradientAlphaKey(effectTimer, 0.25f), new GradientAlphaKey(effectTimer, 1.0f) });
					colorOverLifetime.color = gradient;
				}
			}

		}

		if(EffectLight!=null)
		{
			EffectLight.intensity = effectTimer;
		}
	}
	private ParticleSystem[] parts;
	private MeshRenderer[] render;
	private RandomPos[] rpos;

	private void GetParts()
	{
		// Component lists are collected on the first call and cached afterwards.
		if(Effect&&parts==null)parts = Effect.GetComponentsInChildren<ParticleSystem>();
		if(Effect&&render==null)render = Effect.GetComponentsInChildren<MeshRenderer>();
		if(Effect&&rpos==null)rpos = Effect.GetComponentsInChildren<RandomPos>();
	}
	#region Unity初始化等通用方法
	private Vector3 forceAcce = Vector3.zero;
	public float forceAccePower = 10f;
	/// <summary>
	/// Snaps the camera to the AOD or Lock preset for curState. The argument is not read.
	/// </summary>
	void SetPos(ViewState state){
		if(curState == ViewState.AOD)
		{

			Vector3 pos = AOD_prdn[aodIdx].posDay;
			Quaternion looks = Quaternion.Euler(AOD_prdn[aodIdx].rotDay);

			transform.position = pos;
			transform.rotation = looks;
		}else if(curState == ViewState.Lock){

			Vector3 pos = Lock_prdn[camIdx].posDay;
			Quaternion looks = Quaternion.Euler(Lock_prdn[camIdx].rotDay);

			transform.position = pos;
			transform.rotation = looks;
		}
	}
	#endregion

	/// <summary>
	/// Calls OnUnityMessage(msg) on the static mCurrentWallpaper object of the bound Java class.
	/// The using blocks release both Java references.
	/// </summary>
	public void SendMsgToOS(string msg)
	{
        if (javaClass != null)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(javaClass))
            {
                using (AndroidJavaObject theActivity = jc.GetStatic<AndroidJavaObject>("mCurrentWallpaper"))
                {
                    theActivity.Call("OnUnityMessage", new object[] { msg });
                }
            }
        }
	}
	
	#region 屏幕滑动

	//屏幕滑动摄像机转动
	[NonSerialized]
	public float targetCamRot = 0f;
	/// <summary>
	/// Swipe position. Times cameraOffset, it gives the camera's sideways shift.
	/// </summary>
	private float curCamRot = 0f;

	/// <summary>
	/// Keeps full-rate rendering after activity until both counters run out.
	/// </summary>
	protected float goSlowTimer = 1.5f;
	protected int goSlowCount;

	#endregion
	

	[NonSerialized]
	public float rt;





	#region 内存管理相关
	private float realDeltatime = 0f;
	
	private float atomTimer = 0f;
	#endregion


	public float resScale = 1f;
	/// <summary>
	/// swidth and sheight are the native screen size captured in Start. sswidth and ssheight come
	/// from SysRes and are used to rescale AOD positions.
	/// </summary>
	private float swidth;
	private float sheight;
	private float sswidth;
	private float ssheight;
	/// <summary>
	/// Renders fullscreen at the native size times v.
	/// </summary>
	public void SetResolution(float v)
	{
		resScale = v;
		Screen.SetResolution((int)(swidth*resScale),(int)(sheight*resScale),true);
	}

	public void SetSystemRes(int w,int h)
	{
		sswidth = w;
		ssheight = h;
	}

	void Start () {
		SetRefresh(120);
		SoundSet(false);
		// Native size is captured before SetResolution, so later scale changes stay relative to
		// it.
		sswidth = swidth = Screen.width;
		ssheight = sheight = Screen.height;
		SetResolution(resScale);
		sunP = sun.parent;


		curSun = getAODSun(getTimeScale()).sun;
		

		stateTrans = 0f;

		skyBox = RenderSettings.skybox;

		skyBox.SetFloat("_Exposure",0f);

		cam = this.GetComponent<Camera>();
		if(planet!=null){
		planetRot.planetSharedMaterialSetFloat("_nightLight",1f);
		planetRot.planetSharedMaterialSetFloat("_distt",0f);
		planetRot.planetSharedMaterialSetFloat("_AtomDistPower",AODAtom);
		}
		
		startPos = transform.position;
		startRot = transform.rotation;
		startFocus = PeriodRotationInv(focus.eulerAngles);
		CameraCtrl.SunSet aodSun = getAODSun(getTimeScale());
		CameraCtrl.SunSet lockSun = getLockSun(getTimeScale());
		CameraCtrl.SunSet landSun = getLandSun(curSun,getTimeScale());

		// aod2lock is 0 here, so the captured sun values are the AOD ones.
		startSun = Vector3.Lerp(aodSun.sun,lockSun.sun,aod2lock);
		startPSun = Vector3.Lerp(aodSun.pSun,lockSun.pSun,aod2lock);
		startSunIntensity = Mathf.Lerp(aodSun.intensity,lockSun.intensity,aod2lock);

		Quaternion sQ = Quaternion.Euler(aodSun.sun);
		Quaternion sPQ = Quaternion.Euler(aodSun.pSun);

		Quaternion endSunQ = sPQ * sQ;
		sunDirect.rotation = endSunQ;
		
		// Loads and shows landscape 0 immediately.
		SetLand(0);

		SetPos(curState);

		focusOrgRot = PeriodRotationInv(focus.eulerAngles);

		if(landscaver2!=null){
			landscaver2.enabled = false;
		}

		if(noOnDemandRendering)loadAllLand();

		StopEffect();
		startSunQuat = Quaternion.Euler(aodSun.pSun) * Quaternion.Euler(aodSun.sun);

		skyAmbient = RenderSettings.ambientSkyColor;
		EquatorAmbient = RenderSettings.ambientEquatorColor;
		GroundAmbient = RenderSettings.ambientGroundColor;




	}

	private Color skyAmbient;
	private Color EquatorAmbient;
	private Color GroundAmbient;

	[NonSerialized]
	public int tgtLandsPoint = -1;

	public float tgtDistLand = 500;

	#region 平滑滚动桌面
	/// <summary>
	/// tgtZoom is 0 or 1, set by ZoomIn and ZoomOut. Switches into AOD or Lock reset it to 0.
	/// </summary>
	private float tgtZoom = 0f;
	private float curZoom = 0f;
	#endregion

	#region 调试参数
	public CameraCtrl()
	{
	}
	#endregion
}
