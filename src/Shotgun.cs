using UnityEngine;

/// <summary>
/// Each trigger fires numberOfShots pellets fanned evenly across shotAngle degrees, costing one
/// round of ammunition per trigger, not per pellet.
/// </summary>
public class Shotgun : Weapon {
	
	public GameObject MachineGunShotPrefab;
	public float shotVelocity;
	public AudioClip fireAudioClip;

	private float shotDamage;
	private float shotAngle;
	private float numberOfShots;

	private Vector3 objectDirection;
	private Vector3 joystickDirection;
	private Vector3 currentDirection;

	private Pool<MachineGunShot> shotList;

	// Use this for initialization
	protected override void Start () {
		base.Start();
		cooldownTimer = 0;
		// Creating the pool.
		GameObject poolParent = new GameObject("shotgunShots");
		poolParent.transform.position = Vector3.zero;
		// Ten pooled shots; a volley draws numberOfShots of them, so a short cooldown with many
		// pellets may need more than the pool holds.
		shotList = new Pool<MachineGunShot>(10, MachineGunShotPrefab, poolParent.transform, "shotgunShots", false);
		// Initializing all the shots. Each shot has some parameters based on the shotgun property.
		shotList.Initialize(new Pool<MachineGunShot>.Init(InitializeShotsPool));
	}

	// Init a particular shot
	public void InitializeShotsPool(MachineGunShot _shot)
	{
		// The shot copies range, velocity and damage here, so these must be set by SetStats before
		// Start runs.
		_shot.Init(this.range, this.shotVelocity, this.shotDamage);
	}
	
	// Update is called once per frame
	protected override void Update () {
		
		base.Update();
		
		// Calculating target direction.
		Vector3 tempDir = Vector3.zero;
		if(MogaController.Instance != null) // Using moga controller.
		{
			tempDir.x = MogaController.Instance.getAxisValue(AndroidAxis.Z);
			tempDir.z = -MogaController.Instance.getAxisValue(14);
			tempDir.Normalize();
			// Scaling to the joystick's sphere radius lets the dead-zone test below treat the
			// controller like the touch stick.
			tempDir *= inputJoystick.movementSphereRadius;
		}
		else // Using touch joystick.
		{
			tempDir = new Vector3(inputJoystick.Direction.x, 0.0f, inputJoystick.Direction.y);
		}

		// Watch out for joystick dead zone.
		float joystickDistanceToCenterSq = tempDir.sqrMagnitude;
		// Dead zone: the squared distance must exceed 5, so a radius above about 2.24 units,
		// before input counts as firing.
		if(joystickDistanceToCenterSq > 5.0f) {
			joystickDirection = tempDir.normalized;
			isInputEnabled = true;
		}
		else {
			isInputEnabled = false;
		}
		
		// Target direction.
        Vector3 targetDirection = joystickDirection;
		// This is done to prevent artifacts caused by the different direction calculation techniques (the firework issue).
		targetDirection.y = objectDirection.y;
		targetDirection.Normalize();
		// Only the y component of this smoothed vector is kept; horizontal direction snaps to the
		// joystick each frame.
		Vector3 tempCurrentDir = currentDirection + (targetDirection - currentDirection) * Time.deltaTime * 3f;
		tempCurrentDir.Normalize();
		// Standard slerp didn't work that great, keeping the algorithm above.
        currentDirection = targetDirection;
		currentDirection.y = tempCurrentDir.y;
		currentDirection.Normalize();
		
        cachedTransform.rotation = Quaternion.LookRotation(currentDirection);
		
		cooldownTimer -= Time.deltaTime;
		cooldownTimer = cooldownTimer < 0.0f ? 0.0f : cooldownTimer;
		
		// Exact comparison with zero is valid because the timer is clamped to zero just above.
		if(isInputEnabled && cooldownTimer == 0.0f && currentAmmunition > 0) {
			SoundManager.Instance.Play2DSound(fireAudioClip);
			// Create the shots.
			float shotSpacing = shotAngle / (numberOfShots - 1.0f);
			float halfAngle = shotAngle / 2.0f;
			// The first pellet starts half the spread to the left, and each next pellet turns
			// right by the spacing.
			Vector3 shotDirection = Vector3.RotateTowards(cachedTransform.forward, -cachedTransform.right, (Mathf.Deg2Rad) * (halfAngle), 0);
			
			for(int i = 0; i < numberOfShots; i++)
			{
				MachineGunShot tempGo = shotList.getAvailable();
				tempGo.Reset(weaponTip.position, shotDirection);
				shotDirection = Vector3.RotateTowards(shotDirection, cachedTransform.right, (Mathf.Deg2Rad) * (shotSpacing), 0);
			}
			
			cooldownTimer = cooldownTime;
			DoMuzzleFlash();
			--currentAmmunition;
		}
		// Reset every frame, so the trigger aim lasts only until the next Update unless
		// OnTriggerEnter or OnTriggerStay sets it again.
		objectDirection = joystickDirection;
	}
	
	private void OnTriggerEnter(Collider _other)
	{
		if(isInputEnabled)
		{
			// Let's create a trigger based targeting system.
			int damageableMask = 1 << LayerMask.NameToLayer("Enemy");
			damageableMask |= 1 << LayerMask.NameToLayer("Damageable");
			int value = damageableMask & (1 << _other.gameObject.layer);
			// If the colliding object is damageable.
			if(value != 0)
			{
				GameObject target = _other.gameObject;
				Damageable targetDamageable = target.GetComponent<Damageable>();
				if (targetDamageable == null)
					return;
				Vector3 heightOffset = targetDamageable.GetHeightOffset();
				// Aim at half the target's height offset, roughly its middle, instead of its
				// pivot.
				heightOffset /= 2.0f;
				
				objectDirection = ((target.transform.position + heightOffset) - cachedTransform.position).normalized;
			}
		}
	}
	
	private void OnTriggerStay(Collider _other)
	{
		if(isInputEnabled)
		{
			// Let's create a trigger based targeting system.
			int damageableMask = 1 << LayerMask.NameToLayer("Enemy");
			damageableMask |= 1 << LayerMask.NameToLayer("Damageable");
			int value = damageableMask & (1 << _other.gameObject.layer);
			// If the colliding object is damageable.
			if(value != 0)
			{
				GameObject target = _other.gameObject;
				Damageable targetDamageable = target.GetComponent<Damageable>();
				if (targetDamageable == null)
					return;
				Vector3 heightOffset = targetDamageable.GetHeightOffset();
				heightOffset /= 2.0f;
				
				objectDirection = ((target.transform.position + heightOffset) - cachedTransform.position).normalized;
			}
		}
	}
	
	public override void SetStats(ItemSettings.ItemConfig config, int level)
	{
		float progressFactor = level / Blackboard.MAX_ITEM_LEVEL;
		ItemSettings.ItemStats stats 
			= config.min * (1.0f - progressFactor) + config.max * progressFactor;
		baseAmmunition 	= stats.baseAmmunition;
		shotDamage 		= stats.damage;
		cooldownTime 	= stats.cooldown;
		shotAngle 		= stats.shotAngle;
		numberOfShots 	= stats.numberOfShotsPerTrigger;
	}
}
