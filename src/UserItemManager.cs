/*
 * Attaches a UserBean to a GameObject.
 */
using UnityEngine;


public class UserItemManager : MonoBehaviour {
	
	public UserBean user;
	
}
