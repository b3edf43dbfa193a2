/*
 * A pooled projectile that flies in a straight line. Init stores range, speed and damage and parks
 * it inactive, and Reset launches it from a position along a direction. Update moves it each frame
 * until it has travelled past its range. Hits on the Player or Damageable layers deal damage and
 * play the impact effect and sound, while the shot itself stays active.
 */
using UnityEngine;

public class Smash : Shot {
	
	public ParticleSystem trailParticlesPrefab;
	public AudioClip spitHitAudioClip;
	
	private ParticleSystem trailParticles;
	
	private Vector3 initialPosition;
	private Vector3 direction;
	private float damage;
	private float range;
	private float velocity;
	
	protected override void Awake()
	{
		base.Awake();
		trailParticles = (ParticleSystem)Instantiate(trailParticlesPrefab, Vector3.zero, Quaternion.identity);
		trailParticles.transform.parent = cachedTransform;
		trailParticles.transform.localPosition = Vector3.zero;
		trailParticles.transform.localRotation = Quaternion.identity;
		trailParticles.Stop();
	}
	
	// Update is called once per frame
	void Update () {
		// The speed is constant: with velocity 20 and a 0.02 s frame, the shot moves 0.4 units per
		// frame, so it passes a range of 10 after roughly 26 frames.
		Vector3 position = cachedTransform.position + direction * velocity * Time.deltaTime;
		cachedTransform.position = position;
		
		// If the distance traveled is greater than the range.
		float distanceTraveled = (cachedTransform.position - initialPosition).magnitude;
		// Running out of range plays the same impact particles and sound as a hit, at the point
		// where the shot stopped.
		if(distanceTraveled > range) 
		{
			trailParticles.Stop();
			gameObject.active = false;
			if(hitMetalPrefab != null)
			{
				particleController.PlayParticlesAt(hitMetalPrefab, cachedTransform.position);
			}
			if(spitHitAudioClip != null)
			{
				SoundManager.Instance.Play2DSound(spitHitAudioClip);
			}
		}
	}
	
	public void Init(float _range, float _velocity, float _damage)
	{
		velocity = _velocity;
		range = _range;
		damage = _damage;
		
		// Turning off the collider.
		GetComponent<Collider>().enabled = false;
		
		if(trailParticles != null)
		{
			trailParticles.Stop();
		}
		
		gameObject.SetActiveRecursively(false);
	}
	
	public void Reset(Vector3 _position, Vector3 _direction)
	{
		initialPosition = _position;
		transform.position = _position;
		transform.rotation = Quaternion.LookRotation(_direction);
		direction = _direction;
		// Normalizing means only velocity sets the speed, whatever the length of the given
		// direction.
		direction.Normalize();
		
		gameObject.SetActiveRecursively(true);
		
		// Turning on the collider.
		GetComponent<Collider>().enabled = true;
		
		if(trailParticles != null)
		{
			trailParticles.Clear();
			trailParticles.Play();
		}
	}
	
	private void OnTriggerEnter (Collider _collider) {
		
		GameObject collidingObject = _collider.gameObject;
		
		if(collidingObject.layer == LayerMask.NameToLayer("Player") || collidingObject.layer == LayerMask.NameToLayer("Damageable"))
		{
			// Do some damage, if the object is damageable.
			Damageable damageableComponent = collidingObject.GetComponent<Damageable>();
			// Only the damage needs the Damageable component; the effect and sound below play for
			// any object on those two layers.
			if(damageableComponent != null)
			{
				// By the way, this code was shamelessly copied from the Spit script, this is why we're using the same
				//	named variables 'damageableComponent'.
				damageableComponent.DoDamage(damage, damageableComponent.transform.position, true, true);
			}
			
			if(hitMetalPrefab != null)
			{
				particleController.PlayParticlesAt(hitMetalPrefab, cachedTransform.position);
			}
			if(spitHitAudioClip != null)
			{
				SoundManager.Instance.Play2DSound(spitHitAudioClip);
			}
		}
	}
}
