using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the camera for a few frames, as after a wrong drop, and puts it back where it was.
/// </summary>
public class CameraShaker : MonoBehaviour {

	public int shakeFrames = 10;
	public float shakeAmount = 0.2f;

	private Vector3 homePosition;

	void Awake () {
		homePosition = transform.position;
	}

	public void shakeIt() {
		StartCoroutine(Shake());
	}

	IEnumerator Shake() {
		for (int i = 0; i < shakeFrames; i++) {
			transform.position = new Vector3(homePosition.x + Random.Range(-shakeAmount, shakeAmount), homePosition.y + Random.Range(-shakeAmount, shakeAmount), homePosition.z);
			yield return null;
		}
		transform.position = homePosition;
	}
}
