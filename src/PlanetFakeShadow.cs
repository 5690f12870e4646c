using UnityEngine;

public class PlanetFakeShadow : MonoBehaviour {

	/// <summary>
	/// The alpha of the shadow material's colour.
	/// </summary>
	public float GetShadowColor()
	{
		return GetComponent<Renderer>().sharedMaterial.GetColor("_Color").a;
	}
}
