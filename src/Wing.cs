/*
 * Applies simplified aerodynamic downforce and drag, both growing with the square of horizontal
 * speed, to the nearest Rigidbody found on this object or its ancestors. Start finds that body
 * once, and FixedUpdate does nothing if none was found.
 */
using UnityEngine;

public class Wing : MonoBehaviour {

    public int angleOfAttack = 1;
    public float dragCoefficient;
    public float Area = 1.0f;
    private const float rho = 1.2041f; // in kg/m^3

    private Rigidbody myRigidbody;
    private Transform myTransform;
    private float downForce;
    private float dragForce;

    void Start()
    {
        myTransform = transform;
        if (myTransform.GetComponent<Rigidbody>() != null)
        {
            myRigidbody = myTransform.GetComponent<Rigidbody>();
        }
        else
        {
            // The search walks up the parents and stops at the first Rigidbody it finds.
            for (Transform nextParent = myTransform.parent; nextParent != null; nextParent = nextParent.parent)
            {
                if (nextParent.GetComponent<Rigidbody>() != null)
                {
                    myRigidbody = nextParent.GetComponent<Rigidbody>();
                    break;
                }
            }

            if (myRigidbody == null)
            {
                Debug.LogWarning("Rigidbody on hierarchy not finded");
            }
        }
    }

	void FixedUpdate () {
        if (myRigidbody != null)
        {
            // Only horizontal speed counts, so vertical motion adds no force.
            float magnitudeSquared = myRigidbody.velocity.x * myRigidbody.velocity.x +
                                     myRigidbody.velocity.z * myRigidbody.velocity.z;
            // Below a speed of about 0.32 m/s, no force is applied.
            if (magnitudeSquared > 0.1f)
            {
                // With Area 1, angle 1, dragCoefficient 0.3 and a squared speed of 100, this gives
                // 0.5·1·1·0.3·1.2041·100 ≈ 18.06 N.
                downForce = 0.5f * Area * angleOfAttack * dragCoefficient * rho * magnitudeSquared;
                dragForce = 0.5f * dragCoefficient * Area * rho * magnitudeSquared;
                myRigidbody.AddForceAtPosition(-downForce * myTransform.up, myTransform.position);
                // The sign of the local forward velocity makes drag oppose motion whether the body
                // moves forward or backward. Forces act at the wing's position, so a wing placed
                // off-centre also adds torque.
                myRigidbody.AddForceAtPosition(-dragForce * myTransform.forward * Mathf.Sign(myTransform.InverseTransformDirection(myRigidbody.velocity).z), myTransform.position);
            }
        }
	}
}
