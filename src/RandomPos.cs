using UnityEngine;

public class RandomPos : MonoBehaviour {

	private float maxDist = 10f;
	private Vector3 orgPos = Vector3.zero;

	void Start () {
		orgPos = transform.localPosition;
	}

	/// <summary>
	/// Moves to a random distance along direction from where it first stood.
	/// </summary>
	public void Reset(Vector3 direction)
	{
		transform.localPosition = orgPos + direction * UnityEngine.Random.Range(0f,maxDist);
	}
}
