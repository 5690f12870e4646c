using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The easing and angle rules that need no scene, on a CameraCtrl made the way the engine makes it.
/// </summary>
public class RuleTests
{
	readonly CameraCtrl ctrl = new GameObject("Main Camera").AddComponent<CameraCtrl>();

	[Fact]
	public void EasingCurvesEaseOutInAndInOut()
	{
		Assert.Equal(0.75f, ctrl.quadOut(0.5f), 4);
		Assert.Equal(0.25f, ctrl.quadIn(0.5f), 4);
		Assert.Equal(0.125f, ctrl.quadInOut(0.25f), 4);
		Assert.Equal(0.9375f, ctrl.cubicInOut(0.75f), 4);
	}

	[Fact]
	public void SpringStartsAtZeroAndSettlesNearOne()
	{
		Assert.Equal(0f, ctrl.spring(0f, 0.9f, 0.85f), 4);
		Assert.Equal(1f, ctrl.spring(1f, 0.9f, 0.85f), 2);
	}

	[Fact]
	public void PeriodWrapsIntoOneTurn()
	{
		Assert.Equal(5f, ctrl.period(725f), 3);
		Assert.Equal(330f, ctrl.period(-30f), 3);
	}
}
