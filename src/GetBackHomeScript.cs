using UnityEngine;

/// <summary>
/// Sends a toy back to where it stood when the scene was loaded.
/// </summary>
public class GetBackHomeScript : MonoBehaviour {

	private Vector3 homePosition;

	void Awake () {
		homePosition = transform.position;
	}

	public void resetPosition() {
		transform.position = homePosition;
	}

	public void kickOffResetTimer(float seconds) {
		Invoke("resetPosition", seconds);
	}
}
