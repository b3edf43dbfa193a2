using UnityEngine;

/// <summary>
/// Anything weapons and zombies can hurt. A burning object takes its fire damage every frame
/// until the fire goes out.
/// </summary>
public abstract class Damageable : MonoBehaviour
{
	protected Transform cachedTransform;
	protected ParticleControllerShuriken particleController;

	private float fireDamagePerSecond;
	private float fireTimer;

	public bool IsOnFire
	{
		get { return fireTimer > 0f; }
	}

	protected virtual void Awake()
	{
		cachedTransform = transform;
		particleController = FindObjectOfType(typeof(ParticleControllerShuriken)) as ParticleControllerShuriken;
	}

	protected virtual void Update()
	{
		if (IsOnFire)
		{
			fireTimer -= Time.deltaTime;
			DoDamage(fireDamagePerSecond * Time.deltaTime, cachedTransform.position, false, false, Data.Id.FlameThrower, true);
		}
	}

	protected virtual void OnDisable()
	{
		fireTimer = 0f;
	}

	public void SetOnFire(float _damagePerSecond, float _duration)
	{
		fireDamagePerSecond = _damagePerSecond;
		fireTimer = _duration;
	}

	public abstract void DoDamage(float hitDamage, Vector3 _position, bool _playDamageParticles, bool _playHitAnimation, Data.Id _weapon = Data.Id.None, bool _giveScore = true);

	public abstract void DoImpactDamage(float _damage, Vector3 _position, Data.Id _weapon);

	public abstract void ApplyForce(Vector3 force, Vector3 _position);

	/// <summary>
	/// The renderer's height, the point weapons aim at.
	/// </summary>
	public virtual Vector3 GetHeightOffset()
	{
		Renderer cachedRenderer = GetComponent<Renderer>();
		return cachedRenderer != null ? new Vector3(0f, cachedRenderer.bounds.size.y, 0f) : Vector3.zero;
	}
}
