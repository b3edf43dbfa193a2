/*
 * Drives one pooled grenade. Init caches its components and hides it. Reset places and launches
 * it. It explodes when its fuse timer reaches zero in Update, or earlier on touching an
 * Enemy-layer collider. Explode damages every Damageable inside the radius, then deactivates the
 * object.
 */
using UnityEngine;

public class Grenade : Shot
{
	public ParticleSystem explosionPrefab;
	public AudioClip explosionAudioClip;

	private ParticleSystem trailParticles;

	private Rigidbody myRigidbody;

	private float radius;
	private float timer;
	private float damage;
	private float duration;

	void Update()
	{
		timer -= Time.deltaTime;
		timer = (timer < 0) ? 0 : timer;

		if(timer == 0)
		{
			Explode();
		}
	}

	public void Init(float _damage, float _radius, float _duration)
	{
		radius = _radius;
		duration = _duration;
		damage = _damage;

		myRigidbody = GetComponent<Rigidbody>();
		trailParticles = transform.FindChild("Trail").GetComponent<ParticleSystem>();

		if(particleController != null)
		{
			particleController.Register(explosionPrefab);
		}

		// The collider stays off while the grenade waits in the pool, and Reset turns it back on.
		GetComponent<Collider>().enabled = false;
		gameObject.SetActiveRecursively(false);
	}

	public void Reset(Vector3 _position, Vector3 _force)
	{
		timer = duration;
		// Clearing the trail stops a streak from being drawn from the previous explosion point to
		// the new position.
		trailParticles.Clear();
		transform.position = _position;
		transform.rotation = Quaternion.LookRotation(_force.normalized);

		GetComponent<Collider>().enabled = true;
		gameObject.SetActiveRecursively(true);
		// Zeroing both velocities first keeps a reused grenade from carrying momentum over from
		// its last flight.
		myRigidbody.velocity = Vector3.zero;
		myRigidbody.angularVelocity = Vector3.zero;
		// VelocityChange ignores mass, so a force of (0,0,10) becomes 10 m/s of velocity.
		myRigidbody.AddForce(_force, ForceMode.VelocityChange);
	}

	void OnCollisionEnter(Collision _collision)
	{
		int enemyLayer = LayerMask.NameToLayer("Enemy");

		GameObject go = _collision.gameObject;

		if(go.layer == enemyLayer)
		{
			Explode();
		}
	}

	void Explode()
	{
		SoundManager.Instance.Play2DSound(explosionAudioClip);

		trailParticles.Stop(true);

		int enemyMask = (1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Damageable"));

		Collider[] hitColiders = Physics.OverlapSphere(transform.position, radius, enemyMask);

		for(int i = 0 ; i < hitColiders.Length ; ++i)
		{
			GameObject go = hitColiders[i].gameObject;

			Damageable damageable = go.GetComponent<Damageable>();

			if(damageable != null)
			{
				// Every target in the sphere takes the same full damage, whatever its distance
				// from the centre.
				damageable.DoDamage(damage, go.transform.position, true, true, Data.Id.GrenadeLauncher, true);
			}
		}

		if(particleController != null)
		{
			particleController.PlayParticlesAt(explosionPrefab, cachedTransform.position);
		}

		// Deactivating stops Update, so the fuse does not fire again until the next Reset.
		gameObject.active = false;
	}
}
