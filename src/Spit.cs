/*
 * A pooled projectile that follows a gravity arc from its start to a target point. Reset solves
 * for the launch velocity so the arc lands on the target after exactly timeToDistance seconds.
 * Update computes the position directly from the elapsed time instead of using physics. The shot
 * disappears with an impact effect either on landing or on touching any trigger, and it damages
 * only objects on the Player or Damageable layers.
 */
using UnityEngine;

public class Spit: Shot
{	
	private const float gravity = -9.8f;
	public ParticleSystem trailParticlesPrefab;
	public AudioClip spitHitAudioClip;
	
	private float damage;
	private float timeToDistance;
	
	private ParticleSystem trailParticles;
	
	private Vector3 initialPosition;
	private Vector3 direction;
	private Vector3 velocity;
	private float time;
	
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
		time += Time.deltaTime;
		// Clamping makes time reach timeToDistance exactly, so the equality check below holds and
		// the last position is the target itself.
		time = time > timeToDistance ? timeToDistance : time;
		
		Vector3 position;
		position.x = initialPosition.x + velocity.x * time;
		position.z = initialPosition.z + velocity.z * time;
		position.y = initialPosition.y + velocity.y * time + gravity / 2.0f * time * time;
		
		// Why not a projectile?
		cachedTransform.position = position;
		
		if(time == timeToDistance) 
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

	public void Init(float _damage, float _timeToDistance)
	{
		damage = _damage;
		timeToDistance = _timeToDistance;
		
		// Turning off the collider.
		GetComponent<Collider>().enabled = false;
		
		if(trailParticles != null)
		{
			// If you know a better way to stop the particle let me know.
			trailParticles.Stop();
		}
		
		gameObject.SetActiveRecursively(false);
	}
	
	public void Reset(Vector3 _position, Vector3 _targetPosition)
	{
		direction = (_targetPosition - _position).normalized;
		
		time = 0.0f;
		initialPosition = _position;
		transform.position = _position;
		transform.rotation = Quaternion.LookRotation(direction);
		
		// Velocity.
		velocity.x = (_targetPosition.x - initialPosition.x) / timeToDistance;
		velocity.z = (_targetPosition.z - initialPosition.z) / timeToDistance;
		
		// Acceleration.
		velocity.y = (_targetPosition.y - initialPosition.y - gravity / 2.0f * timeToDistance * timeToDistance) / timeToDistance;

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
		
		if(trailParticles)
		{
			trailParticles.Stop(true);
		}
		// Any trigger contact ends the shot, not just damageable ones, and the impact particles
		// and sound play for every contact.
		gameObject.active = false;
		
		GameObject collidingObject = _collider.gameObject;
		
		if(collidingObject.layer == LayerMask.NameToLayer("Player") || collidingObject.layer == LayerMask.NameToLayer("Damageable"))
		{
			// Do some damage, if the object is damageable.
			Damageable damageableComponent = collidingObject.GetComponent<Damageable>();
			if(damageableComponent != null)
			{
				damageableComponent.DoDamage(damage, damageableComponent.transform.position, true, true);
			}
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
