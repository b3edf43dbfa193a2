/*
 * Fires short bursts of pooled shots from the weapon tip while enemies are ahead. Start builds a
 * ten-shot pool and requests Idle. After each state change, Update runs that state's enter step
 * once, then runs its per-frame step every frame. Idle checks for enemies when its cooldown
 * reaches zero and then switches to Shooting. Shooting fires a burst and goes back to Idle.
 * SetStats supplies the cooldown and the damage.
 */
using UnityEngine;

public class MiniMachineGun : EquipableItem
{
	public GameObject MachineGunShotPrefab;

	public float shotVelocity;
	public float shotRange;
	public AudioClip fireAudioClip;

	private float shotDamage;
	private float weaponCooldownTime;
	private Pool<MachineGunShot> shotList;

	private enum State
	{
		Shooting,
		Idle,
		None
	}

	private float weaponCooldownTimer;
	private float shotCooldownTimer;
	/// <summary>
	/// Shots left in the current burst. Entering Shooting sets it to 4 or 5, and it counts down to
	/// 0.
	/// </summary>
	private int burstShotCount;
	private State currentState = State.None;
	/// <summary>
	/// Starting at None makes the first Update after Start see a change and run OnIdleEnter.
	/// </summary>
	private State previousState = State.None;
	private Transform weaponTipTransform;

	private void Start ()
	{
		weaponCooldownTimer = 0f;
		weaponTipTransform = cachedTransform.FindChild("WeaponTip");

		GameObject shotListGameObject = new GameObject("miniMachineGunShots");
		shotListGameObject.transform.position = Vector3.zero;
		shotList = new Pool<MachineGunShot>(10, MachineGunShotPrefab, shotListGameObject.transform, "miniMachineGunShots", false);
		shotList.Initialize(InitializeShotsPool);

		ChangeState(State.Idle);
	}

	public void InitializeShotsPool(MachineGunShot _shot)
	{
		// Range, velocity and damage are floats passed by value, so a later SetStats does not
		// change shots that were already initialized.
		_shot.Init(shotRange, shotVelocity, shotDamage);
	}

	private void Update ()
  	{
		// The enter step runs once per change, in the same Update and before that state's
		// per-frame step.
		if (currentState != previousState)
		{
			switch (currentState)
			{
				case State.Shooting:
					OnShootingEnter();
					break;
				case State.Idle:
					OnIdleEnter();
					break;
			}

			previousState = currentState;
		}

		switch (currentState)
		{
			case State.Shooting:
				OnShootingUpdate();
				break;
			case State.Idle:
				OnIdleUpdate();
				break;
		}
	}

	private void ChangeState(State state)
	{
		currentState = state;
	}

	private void OnShootingEnter()
	{
		burstShotCount = Random.Range(4,6);
		// A zero timer makes the first Shooting update fire immediately.
		shotCooldownTimer = 0f;
	}

	private void OnShootingUpdate()
	{
		shotCooldownTimer -= Time.deltaTime;
		// The timer is clamped to zero so the equality check below can match.
		shotCooldownTimer = shotCooldownTimer < 0f ? 0f : shotCooldownTimer;
		if (burstShotCount > 0 && shotCooldownTimer == 0f)
		{
			SoundManager.Instance.Play2DSound(fireAudioClip);

			shotCooldownTimer = Random.Range(0.05f, 0.15f);
			// One value in [-0.5, 0.5] both shifts the spawn point along world x and picks the
			// side the shot tilts toward. For example, 0.3 moves the spawn 0.3 to the right and
			// aims toward cachedTransform.right.
			float random = Random.Range(-0.5f, 0.5f);
			Vector3 spawnPosition = weaponTipTransform.position;
			spawnPosition.x += random;
			Vector3 rightAdjust = cachedTransform.right * random;
			rightAdjust.Normalize();
			// Turns forward toward that side by a random angle of up to 1.5 degrees, converted to
			// radians. A negative angle turns it away instead.
			Vector3 shotDirection = Vector3.RotateTowards(cachedTransform.forward, rightAdjust, (Mathf.PI / 180f) * Random.Range(-1.5f, 1.5f), 0f);
			MachineGunShot shot = shotList.getAvailable();
			shot.Reset(spawnPosition, shotDirection);

			burstShotCount--;
		}

		if (burstShotCount == 0)
		{
			ChangeState(State.Idle);
		}
	}

	private void OnIdleEnter()
	{
	}

	private void OnIdleUpdate()
	{
		weaponCooldownTimer -= Time.deltaTime;
		weaponCooldownTimer = weaponCooldownTimer < 0f ? 0f : weaponCooldownTimer;
		if (weaponCooldownTimer == 0f)
		{
			// Looks for any Enemy-layer collider inside a radius-5 capsule that runs shotRange
			// forward from the tip. The cooldown restarts only when one is found.
			int layerMask = 1 << LayerMask.NameToLayer("Enemy");
			bool result = Physics.CheckCapsule(weaponTipTransform.position, weaponTipTransform.position + cachedTransform.forward * shotRange, 5f, layerMask);
			if (result)
			{
				weaponCooldownTimer = weaponCooldownTime;
				ChangeState(State.Shooting);
			}
		}
	}

    public override void CollisionAction( GameObject collisionGameObject )
    {
    }

    public override void SetStats(ItemSettings.ItemConfig config, int level)
    {
        //Apply interpolation over the configuration
        //0 = min config
        //Max = max config
        float t = level / Blackboard.MAX_ITEM_LEVEL;
        // Stats blend linearly from min to max by t, which is level divided by the maximum item
        // level.
        ItemSettings.ItemStats interpolatedStats = config.min*(1 - t) + config.max * t;

        weaponCooldownTime = interpolatedStats.cooldown;
        shotDamage = interpolatedStats.damage;
    }
}
