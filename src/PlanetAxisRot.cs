/*
 * Three public yaw vectors; the class itself does nothing with them.
 */
using UnityEngine;

public class PlanetAxisRot : MonoBehaviour {

	public Vector3 targetYaw;
	public Vector3 orgYaw;
	public Vector3 curYaw;
}
