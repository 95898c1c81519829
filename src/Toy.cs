using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// A draggable toy with a word; dropping it on a box is scored here.
/// </summary>
public class Toy : MonoBehaviour {

	/// <summary>
	/// Shared by all toys; false blocks touching and scoring.
	/// </summary>
	public static bool globalEnable = false;
	public string toyName;
	protected Animator animator;
	private GameObject sceneMasterGo;

	public int JIGGLE_SEC_MIN = 10;
	public int JIGGLE_SEC_MAX = 45;

	// Use this for initialization
	void Start () {

		animator = GetComponent<Animator>();
		sceneMasterGo = GameObject.FindGameObjectWithTag("SceneMaster");
		Invoke("Jiggle", UnityEngine.Random.Range(JIGGLE_SEC_MIN,JIGGLE_SEC_MAX));

	}

	/// <summary>
	/// Jiggles now and then, rescheduling itself every 10 to 45 s.
	/// </summary>
	private void Jiggle() {

		//only jiggle if the object's animator is enabled
		if(animator.isActiveAndEnabled) {
			animator.SetTrigger("jiggle");
		}

		//and always call itself again in some random time
		Invoke("Jiggle", UnityEngine.Random.Range(JIGGLE_SEC_MIN,JIGGLE_SEC_MAX));
	}

	void OnTriggerEnter2D(Collider2D otherCollider) {


		SceneMaster sceneMasterScript = sceneMasterGo.GetComponent<SceneMaster>();
		// Drops count only while the player has lives, toys are enabled and the other collider is
		// a box.
		if(sceneMasterScript.getLife() > 0 && Toy.globalEnable && otherCollider.transform.gameObject.tag == "ToyBox") {
			//this object as activated collider let's check what is the other collider and act accordingly
			//if player dropped toy to the wrong box - decrease life and make toy jiggle to show it had stepped on something
			//if player dropped toy to the proper box - let the toy fall either to the right of down - and this toyBox should be able to instanially animate destruction of the toy
			//if player dropped it to the toyBox also count the score and apply required game mechanics (deduct life, but proceed with scenarion
			ToyBox toyBox = otherCollider.transform.gameObject.GetComponent<ToyBox>();
			if (toyBox) {
				//if toy matches toyBox put the toy in inactive toys list until scene is refreshed - and remove it from all lists; tell the toy to fall off the screen
				if(matchLetterAndBox(this.toyName, toyBox.letter, toyBox.gameMode, toyBox.isGoodBox)) {
					// Correct drop: the toy animates, is deactivated after 0.25 s, and is
					// registered so the next round can reactivate it.
					animator.SetTrigger("dropCorrect");
					StartCoroutine(WaitAndDeactivate(0.25f));
					if (sceneMasterGo) {
						sceneMasterScript.addToyToInactiveRegister(this.gameObject);
						sceneMasterScript.displayToyName(this.toyName);
						sceneMasterScript.correctToyDrop();
					}
				}
				else {
					//if toy does not match toyBox make toy to jiggle, animate toyBox to jiggle, tell sceneMaster to drop the score and life
					if (sceneMasterGo) {
						// Wrong drop: costs a life and a point; the toy stays on the scene.
						sceneMasterScript.incorrectToyDrop();
						sceneMasterScript.displayToyName(this.toyName);
					}
					animator.SetTrigger("dropWrong");
				}
			}
		}
	}
	
	IEnumerator WaitAndDeactivate (float waitTime) {
		yield return new WaitForSeconds(waitTime);
		// Resets scale, colour and position so the toy looks normal when reactivated.
		gameObject.transform.localScale = new Vector3(1,1,1);
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		if (sr) {
			sr.color = new Color(1,1,1,1);
		}
		GetBackHomeScript gbh = gameObject.GetComponent<GetBackHomeScript>();
		if (gbh) {
			gbh.resetPosition();
		}
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A box accepts a toy when the word fits the mode and letter and the box is good, or when it
	/// does not fit and the box is not good.
	/// </summary>
	private bool matchLetterAndBox(string toyName, string toyBoxLetter, int gameMode, bool isGoodBox) {
		bool originalMatch = false;
		if (gameMode == 0 & toyName.StartsWith(toyBoxLetter))
		{
			originalMatch = true;
		}
		else if (gameMode == 2 & toyName.EndsWith(toyBoxLetter)){
			originalMatch = true;
		} else if (gameMode == 1 & (toyName.Substring(1, toyName.Length - 2).IndexOf(toyBoxLetter)) > -1) {
			originalMatch = true;
		}
		if (isGoodBox & originalMatch){
			return true;
		}
		if (!isGoodBox & !originalMatch){
			return true;
		}
		return false;		
	}

	public void touched() {
			
		if(Toy.globalEnable) {
			Debug.Log("touch:" + this.toyName);		
			if (animator) {
				animator.SetBool("touched", true);
			}
			TTSManager.playToyName(toyName);
		}
	}

	public void unTouched() {
		Debug.Log("untouched:" + this.toyName);
		if (animator) {
			animator.SetBool("touched", false);
		}
	}

	public void startup() {
	}


}
