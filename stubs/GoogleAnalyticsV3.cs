// Stand-in of the analytics plug-in: there is no analytics service here, so it logs what it is told.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {

	public void StartSession() {
		Debug.Log("Analytics: session started");
	}

	public void StopSession() {
		Debug.Log("Analytics: session stopped");
	}

	public void LogScreen(string title) {
		Debug.Log("Analytics: screen " + title);
	}
}
