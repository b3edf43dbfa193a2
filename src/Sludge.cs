/*
 * A pooled ground hazard that slows the player's vehicle. Init stores the slowdown values,
 * attaches the particles and parks the object inactive. Reset drops it at a position and restarts
 * the effect. Update hides it again once the particles finish playing.
 */
using UnityEngine;

public class Sludge : Shot {
	
	public ParticleSystem sludgeParticlesPrefab;
	
	private ParticleSystem sludgeParticles;
	
	private DriverVehicle vehicle;
	
	private float torqueFactor;
	private float duration;
	
	void Start()
	{
		// The vehicle is looked up once and OnTriggerStay relies on it, so a DriverVehicle must be
		// present in the scene.
		vehicle = FindObjectOfType(typeof(DriverVehicle)) as DriverVehicle;
	}
	
	public void Init(float _duration, float _torqueFactor)
	{
		duration = _duration;
		torqueFactor = _torqueFactor;
		
		// Turning off the collider.
		GetComponent<Collider>().enabled = false;
		
		// Creating the particles.
		if(sludgeParticlesPrefab != null)
		{
			sludgeParticles = (ParticleSystem)Instantiate(sludgeParticlesPrefab);
			sludgeParticles.transform.parent = cachedTransform;
			sludgeParticles.transform.localPosition = Vector3.zero;
			sludgeParticles.transform.rotation = Quaternion.identity;
		}
		
		gameObject.SetActiveRecursively(false);
	}
	
	public void Reset(Vector3 position)
	{
		cachedTransform.position = position;
		
		gameObject.SetActiveRecursively(true);
		
		if(sludgeParticles != null)
		{
			sludgeParticles.Clear();
			sludgeParticles.Play();
		}
		
		// Turning on the collider.
		GetComponent<Collider>().enabled = true;
	}
	
	void Update()
	{
		// We wait for the particles two finish to disable it, so no weird artifacts are shown.
		if(sludgeParticles != null && !sludgeParticles.isPlaying)
		{
			sludgeParticles.Clear();
			gameObject.SetActiveRecursively(false);
		}
	}
	
	private void OnTriggerStay(Collider _collider)
	{
		if(_collider.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			// This runs on every physics step while the player stays in the sludge, so the
			// slowdown is applied again and again rather than once.
			vehicle.SlowDown(duration, torqueFactor);
		}
	}
}
