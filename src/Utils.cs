/*
 * error writes to the Unity error log and, once Awake has cached a PersistanceManager from the
 * same object, also records the message through it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Utils : MonoBehaviour {

	private static PersistanceManager pm;


	private void Awake(){
		pm = GetComponent<PersistanceManager>();
	}

	public static void debugList(IList<int> list){
		string debug = string.Empty;
		foreach (int i in list) {
			debug = debug + i + ",";
		}
		Debug.Log("List content: " +debug);
	}

	public static void error(string text){
		if (pm) {
			pm.recordException(text);	
		}
		Debug.LogError (text);
	}
	
}
