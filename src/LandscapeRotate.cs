using UnityEngine;

public class LandscapeRotate : MonoBehaviour {

	// The turn for a whole page swipe, in degrees.
	private float deskAngle = 60f;
	private Quaternion orgRot = Quaternion.identity;

	void Start () {
		orgRot = transform.localRotation;
	}

	/// <summary>
	/// Day/night blend of the landscape's own material: 1 day, 0 night.
	/// </summary>
	public void UpdateTexture(float lerp)
	{
		GetComponent<Renderer>().material.SetFloat("_dayLerp",lerp);
	}

	/// <summary>
	/// Turns the landscape about its up axis by value (0..1, the home-screen page offset) times
	/// deskAngle, from the pose it was placed in.
	/// </summary>
	public void DeskChange(float value)
	{
		transform.localRotation = orgRot * Quaternion.Euler(new Vector3(0,value*deskAngle,0));
	}
}
