/*
 * Counts down a game timer once per second and writes it into the "TimerText" label every frame.
 * It plays a tick over the last five seconds and calls SceneMaster.timeout at zero.
 */
using UnityEngine;

public class Timer : MonoBehaviour {

	public static int DEFAULT_TIMER_VALUE = 90;

	public UnityEngine.UI.Text textToUpdate;

	private int timerValue;

	public SceneMaster sceneMaster;

	private bool isRunning;

	// Use this for initialization
	void Start () {
		textToUpdate = GameObject.FindGameObjectWithTag("TimerText").GetComponent<UnityEngine.UI.Text>();
		sceneMaster = GameObject.FindGameObjectWithTag("SceneMaster").GetComponent<SceneMaster>();
	}
	
	// Update is called once per frame
	void Update () {

		textToUpdate.text = timerValue.ToString();

	}

	public void resetTimer() {
		timerValue = DEFAULT_TIMER_VALUE;
		CancelInvoke();
	}

	public void startTimer() {
		isRunning = true;
		CancelInvoke();
		// The first tick comes one second after start; CancelInvoke above keeps two repeats from
		// running at once.
		InvokeRepeating("decreaseTimeRemaining", 1f, 1f);
	}

	void decreaseTimeRemaining() {
		timerValue--;
		if (timerValue <= 5) {
			sceneMaster.soundManager.play(sceneMaster.soundManager.clockTickLastSeconds);
		}
		if (timerValue <= 0) {
			// Called once, since the repeat is cancelled right after; time added later leaves it
			// stopped until startTimer.
			sceneMaster.timeout();
			CancelInvoke();
		}
	}

	public void stopTimer() {
		isRunning = false;
		CancelInvoke();
	}

	public void addSeconds(int seconds) {
		timerValue += seconds;
	}

}
