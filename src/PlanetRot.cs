/*
 * Holds a spin speed and writes named floats and vectors into its renderer's shared material
 * rather than a per-renderer copy.
 */
using UnityEngine;

public class PlanetRot : MonoBehaviour {

	// The planet's spin, degrees a second.
	public float curSpeed = 3f;

	public void planetSharedMaterialSetFloat(string name, float value)
	{
		GetComponent<Renderer>().sharedMaterial.SetFloat(name,value);
	}

	public void planetSharedMaterialSetVector(string name, Vector4 value)
	{
		GetComponent<Renderer>().sharedMaterial.SetVector(name,value);
	}
}
