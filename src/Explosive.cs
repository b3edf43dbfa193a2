using UnityEngine;

/// <summary>
/// An explosive barrel. Thrown into the arena, it flies to its target; once its health is gone
/// it blows up, hurting and pushing what is near, and goes back to its pool.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Explosive : Damageable
{
	public float health = 50f;
	public float explosionRadius = 10f;
	public float explosionDamage = 100f;
	public float explosionForce = 3000f;
	public float throwTime = 1.5f;
	public ParticleSystem explosionPrefab;
	public AudioClip explosionAudioClip;

	private float currentHealth;

	protected override void Awake()
	{
		base.Awake();
		if (particleController != null && explosionPrefab != null)
		{
			particleController.Register(explosionPrefab);
		}
	}

	/// <summary>
	/// Activates the barrel and launches it on an arc that lands on the target after throwTime.
	/// </summary>
	public void ThrowBarrel(Vector3 _target)
	{
		gameObject.SetActiveRecursively(true);
		currentHealth = health;
		Vector3 velocity = (_target - cachedTransform.position) / throwTime;
		velocity.y -= Physics.gravity.y * throwTime / 2f;
		GetComponent<Rigidbody>().velocity = velocity;
	}

	public override void DoDamage(float hitDamage, Vector3 _position, bool _playDamageParticles, bool _playHitAnimation, Data.Id _weapon = Data.Id.None, bool _giveScore = true)
	{
		if (currentHealth <= 0f)
		{
			return;
		}
		currentHealth -= hitDamage;
		if (currentHealth <= 0f)
		{
			Explode();
		}
	}

	public override void DoImpactDamage(float _damage, Vector3 _position, Data.Id _weapon)
	{
		DoDamage(_damage, _position, true, false, _weapon, true);
	}

	public override void ApplyForce(Vector3 force, Vector3 _position)
	{
		GetComponent<Rigidbody>().AddForceAtPosition(force, _position);
	}

	/// <summary>
	/// Damage falls off with distance, down to none at the edge of the radius.
	/// </summary>
	private void Explode()
	{
		gameObject.SetActiveRecursively(false);
		int mask = 1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Damageable") | 1 << LayerMask.NameToLayer("Player");
		foreach (Collider hit in Physics.OverlapSphere(cachedTransform.position, explosionRadius, mask))
		{
			Damageable damageable = hit.GetComponent<Damageable>();
			if (damageable != null && damageable != this)
			{
				float distance = (hit.ClosestPointOnBounds(cachedTransform.position) - cachedTransform.position).magnitude;
				damageable.DoDamage((1f - distance / explosionRadius) * explosionDamage, cachedTransform.position, true, false, Data.Id.None, true);
				damageable.ApplyForce((hit.transform.position - cachedTransform.position).normalized * explosionForce, cachedTransform.position);
			}
		}
		if (particleController != null && explosionPrefab != null)
		{
			particleController.PlayParticlesAt(explosionPrefab, cachedTransform.position);
		}
		if (explosionAudioClip != null)
		{
			SoundManager.Instance.Play2DSound(explosionAudioClip);
		}
		ArenaCamera arenaCamera = FindObjectOfType(typeof(ArenaCamera)) as ArenaCamera;
		if (arenaCamera != null)
		{
			arenaCamera.Shake(0.25f, 0.5f);
		}
	}
}
