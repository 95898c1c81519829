/*
 * Shows the score as text and, when asked, triggers a change animation on the object tagged
 * "ScoreImage".
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreTextManager : MonoBehaviour {

	protected Text scoreField;

	protected Animator animator;
	
	// Use this for initialization
	void Start () {
		scoreField = GetComponent<Text>();
		animator = GameObject.FindGameObjectWithTag("ScoreImage").GetComponent<Animator>();
	}



	public void setScore(int score, bool withAnimation) {

		// setScore can run before Start, so the Text is fetched here when still missing.
		if (scoreField == null) {
			scoreField = GetComponent<Text>();
		}

		scoreField.text = score.ToString();

		if(withAnimation) {
			animator.SetTrigger("scoreChanged");
		}
	}	

}
