/*
 * Turns single-finger touches into toy drags while the menu is hidden, and handles the Escape key,
 * which Unity also raises for the Android back button. A touch that begins on a collider tagged
 * "Toy" selects it and tells the Toy; moves drag it while keeping the grab offset; end or cancel
 * releases it, restores its trigger collider and arms its return timer. Escape quits from the
 * menu, or otherwise hides the game items and goes back to the menu.
 */
using UnityEngine;

public class TouchManagerScript : MonoBehaviour {

	private GameObject selectedObject;
	private Transform selection;
	private Vector2 draggingOffset;

	bool dragging;

	private MainMenuManager mainMenu;


	// Use this for initialization
	void Start () {
		mainMenu = GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>();
	}
	
	// Update is called once per frame
	void Update () {


		// From the menu this ends the analytics session and quits; during play it only leaves to
		// the menu.
		if (Input.GetKeyDown(KeyCode.Escape)){
			if (mainMenu.isMenuVisible) {
				mainMenu.googleAnalytics.StopSession();
				mainMenu.timer.stopTimer();
				Application.Quit();
			}
			else {
				GameObject sceneMasterGo = GameObject.FindGameObjectWithTag("SceneMaster");
				if (sceneMasterGo) {
					SceneMaster sceneMaster = sceneMasterGo.GetComponent<SceneMaster>();
					if(sceneMaster) { 
						sceneMaster.hideGameItems();
					}
				}
				mainMenu.refreshProfiles();
				mainMenu.showMenu();
				mainMenu.timer.stopTimer();
			}
		} 

		if (mainMenu) {
			if(! mainMenu.isMenuVisible) {
				
				int fingerCount = Input.touchCount;
				// Only the first touch is used, and nothing is dragged once Toy.globalEnable is
				// cleared at game over.
				if (fingerCount > 0 && Toy.globalEnable) {
					Touch touch = Input.GetTouch(0);
					TouchPhase phase = touch.phase;
					switch (phase){
					case TouchPhase.Began:
						Vector3 ray = Camera.main.ScreenToWorldPoint(touch.position);
						// A zero-direction ray returns the collider lying under the touch point.
						RaycastHit2D hit = Physics2D.Raycast(ray,Vector2.zero);
						if (hit && hit.collider && hit.transform) {
							GameObject selectedGo = hit.transform.gameObject;
							if ( selectedGo && selectedGo.tag == "Toy") {
								touchBegin(selectedGo, ray);
							}							
						}

						break;
					case TouchPhase.Moved: 
						if (selectedObject != null) {
							Vector3 dpos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
							selectedObject.transform.position = new Vector3(dpos.x-draggingOffset.x, dpos.y-draggingOffset.y, selectedObject.transform.position.z);
						}
						break;
					case TouchPhase.Ended:
						if (selectedObject != null) {
							touchEnded();
						}
						break;
					case TouchPhase.Canceled:
						if (selectedObject != null) {
							touchEnded();
						}
						break;
					}
				}
			}

		}
	}

	private void touchBegin(GameObject obj, Vector3 ray) {
		selectedObject = obj;	
		
		//animate selected object
		Toy toy = selectedObject.GetComponent<Toy>();
		if (toy) {
			toy.touched();
		}
		
		// Example: a toy at (1, 1) touched at (1.3, 0.8) gets offset (0.3, -0.2), so while
		// dragging the finger stays over the same spot on the sprite.
		draggingOffset = new Vector2(ray.x - selectedObject.transform.position.x, ray.y - selectedObject.transform.position.y);
		SpriteRenderer sr = selectedObject.GetComponent<SpriteRenderer>();
		if (sr) {
			sr.sortingLayerName = "selectedItem";
		}

		BoxCollider2D boxCollider2D = selectedObject.GetComponent<BoxCollider2D>();
		if(boxCollider2D) {
			// The collider is solid while dragged; touchEnded makes it a trigger again, so an
			// overlap with a box can then reach Toy's drop check.
			boxCollider2D.isTrigger = false;
		}


	}
	
	private void touchEnded() {
		
		//set timer to bring object back home if it was not used to drop toy in EnterTrigger
		GetBackHomeScript gbh = selectedObject.GetComponent<GetBackHomeScript>();
		if (gbh != null) {
			gbh.kickOffResetTimer(2f);
		}

		BoxCollider2D boxCollider2D = selectedObject.GetComponent<BoxCollider2D>();
		if(boxCollider2D) {
			// Turns the collider back into a trigger for Toy.OnTriggerEnter2D.
			boxCollider2D.isTrigger = true;
		}

		//animate selected object
		Toy toy = selectedObject.GetComponent<Toy>();
		if (toy) {
			toy.unTouched();
		}


		//reset hold flags
		selectedObject = null;

	}
	
}
