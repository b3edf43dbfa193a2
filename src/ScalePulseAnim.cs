/*
 * Pulses an object's scale back and forth between zero and its starting scale, moving at
 * pulseSpeed units per second. Only the x component decides when to turn. It begins by shrinking,
 * because on the first frame x equals its original value.
 */
using UnityEngine;

public class ScalePulseAnim : MonoBehaviour {

public float pulseSpeed = 10f;
    
private Transform myTransform;
private Vector3 originalScale;
private bool scaleUp; //shrink or grow?

void Start() {
myTransform = this.transform;                
originalScale = myTransform.localScale;
}
         
 void Update () {
         
         if (myTransform.localScale.x >= originalScale.x){
				scaleUp = false;
		 }
         if (myTransform.localScale.x <= Vector3.zero.x){
				scaleUp = true;
		 }
         
         if (scaleUp){
          // With an original scale of 1 and pulseSpeed 10, a shrink or a grow takes 0.1 seconds,
          // so a full pulse takes 0.2.
          myTransform.localScale = Vector3.MoveTowards (myTransform.localScale, originalScale, Time.deltaTime * pulseSpeed);	
         }else{
          myTransform.localScale = Vector3.MoveTowards (myTransform.localScale, Vector3.zero, Time.deltaTime * pulseSpeed);   
         }
         
 }
}
