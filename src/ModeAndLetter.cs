using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the Text used for the mode and letter display.
/// </summary>
public class ModeAndLetter : MonoBehaviour {

	public Text modeAndLetter;

	// Use this for initialization
	void Start () {
		// Overrides any Inspector value with the Text on this object.
		modeAndLetter = GetComponent<Text> ();
	}
	
	

}
