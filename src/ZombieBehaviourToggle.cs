/*
 * Lets rigidbodies be driven by physics only while they are inside this trigger, and makes them
 * kinematic again once they leave.
 */
using UnityEngine;

public class ZombieBehaviourToggle : MonoBehaviour {
	
	private void OnTriggerEnter (Collider _other) {
			if(_other.GetComponent<Rigidbody>() != null)
			{
				_other.GetComponent<Rigidbody>().isKinematic = false;
			}
	}
	
	private void OnTriggerExit (Collider _other) {
			if(_other.GetComponent<Rigidbody>() != null)
			{
				_other.GetComponent<Rigidbody>().isKinematic = true;
			}		
	}
}
