using UnityEngine;

/// <summary>
/// A drop target; SceneMaster sets the mode and letter each round, and isGoodBox says whether it
/// wants matching words.
/// </summary>
public class ToyBox : MonoBehaviour {

	public string letter;
	public int gameMode;
	public bool isGoodBox;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
