using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the lives in a text field and triggers the life image animation on change.
/// </summary>
public class LifeTextManager : MonoBehaviour {

	protected Text lifeField;

	protected Animator animator;

	void Start () {
		lifeField = GetComponent<Text>();
		animator = GameObject.FindGameObjectWithTag("LifeImage").GetComponent<Animator>();
	}

	public void setLife(int life, bool withAnimation) {

		// setLife can run before Start, so the field is looked up on demand.
		if (lifeField == null) {
			lifeField = GetComponent<Text>();
		}

		lifeField.text = life.ToString();

		if(withAnimation) {
			animator.SetTrigger("lifeChanged");
		}
	}

}
