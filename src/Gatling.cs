using UnityEngine;

public class Gatling : Weapon
{
	private enum State
	{
		WindUp,
		Fire,
		WindDown,
		Idle,
		None
	}

	private const int cannonRotationsPerSecond = 1000;

	private Gatling.State previousState = State.None;
	private Gatling.State currentState = State.None;

	public GameObject GatlingShotPrefab;
	public float shotDuration;
	public float shotDamage;
	public float shotCooldown;
	public float numberOfShotsPerTrigger;

	public AudioClip fireAudioClip;
	public AudioClip windUpAudioClip;
	public AudioClip windDownAudioClip;

	private float shotCooldownTimer;
	private float cannonRotationAngle;
	private float cannonRotationVelocity;

	private Pool<GatlingShot> shotList;
	private Transform cannonTransform;

	private AudioSource fireAudioSource;

	Vector3 objectDirection;
	Vector3 joystickDirection;
	Vector3 currentDirection;

	protected override void Start()
	{
		base.Start();

		fireAudioSource 		= gameObject.AddComponent<AudioSource>();
		fireAudioSource.clip 	= fireAudioClip;
		fireAudioSource.loop 	= true;
		fireAudioSource.playOnAwake = false;

		GameObject shotsContainerGameobject = new GameObject("gatlingShots");
		shotsContainerGameobject.transform.position = Vector3.zero;
		shotList = new Pool<GatlingShot>(10, GatlingShotPrefab, shotsContainerGameobject.transform, "gatlingShots", false);
		shotList.Initialize(InitializeShotsPool);

		cannonTransform = gameObject.transform.FindChild("Cannon");

		objectDirection = cachedTransform.forward;
		joystickDirection = cachedTransform.forward;

		ChangeState(State.Idle);
	}

	public void InitializeShotsPool(GatlingShot _shot)
	{
		_shot.Init(range, shotDuration, shotDamage);
	}

	protected override void Update()
	{
		base.Update();
		Vector3 joystickDirection = Vector3.zero;
#if UNITY_ANDROID
        if (MogaController.Instance != null)
        {
            joystickDirection.x = MogaController.Instance.getAxisValue(AndroidAxis.X);
            joystickDirection.z = -MogaController.Instance.getAxisValue(AndroidAxis.Z);
            joystickDirection.Normalize();
            joystickDirection *= inputJoystick.movementSphereRadius;
        }
        else
        {
            joystickDirection = new Vector3(inputJoystick.Direction.x, 0, inputJoystick.Direction.y);
        }
#else
        joystickDirection = new Vector3(inputJoystick.Direction.x, 0, inputJoystick.Direction.y);
#endif

        float joystickDirectionMagnitude = joystickDirection.sqrMagnitude;
        

		if(joystickDirectionMagnitude > 5)
		{	
			this.joystickDirection = joystickDirection.normalized;
			isInputEnabled = true;
		}
		else
		{	
			isInputEnabled = false;
		}

		Vector3 newDirection = this.joystickDirection;
		newDirection.y = objectDirection.y;
		newDirection.Normalize();

		Vector3 interpolatedDirection = currentDirection + (newDirection - currentDirection) * Time.deltaTime * 3;
		interpolatedDirection.Normalize();
		currentDirection = newDirection;
		currentDirection.y = interpolatedDirection.y;
		currentDirection.Normalize();

		cachedTransform.rotation = Quaternion.LookRotation(currentDirection);

		if(previousState != currentState)
		{
			switch(currentState)
			{
				case State.WindUp		: OnWindUpEnter(); break;
				case State.Fire			: OnFireEnter(); break;
				case State.WindDown		: OnWindDownEnter(); break;	
			}
			previousState = currentState;
		}

		switch(previousState)
		{
			case State.WindUp		: OnWindUpUpdate(); break;
			case State.Fire			: OnFireUpdate(); break;
			case State.WindDown		: OnWindDownUpdate(); break;
			case State.Idle			: OnIdleUpdate(); break;	
		}

		objectDirection = this.joystickDirection;
	}

	void DoCannonRotation(float targetVelocity)
	{
		cannonRotationVelocity += (targetVelocity - cannonRotationVelocity) * 5 * Time.deltaTime;

		cannonRotationAngle += cannonRotationVelocity * Time.deltaTime;
		Quaternion quat = Quaternion.AngleAxis(cannonRotationAngle, Vector3.forward);
		cannonTransform.rotation = (transform.rotation * quat);
	}

	void ChangeState(State state)
	{
		currentState = state;
	}

	void OnIdleUpdate()
	{
		if(isInputEnabled && currentAmmunition > 0)
		{
			ChangeState(State.WindUp);
		}
	}

	void OnWindUpEnter()
	{
		fireAudioSource.Stop();
		fireAudioSource.volume = 1;
		SoundManager.Instance.Play2DSound(windUpAudioClip);
		cooldownTimer = cooldownTime;
	}
	void OnWindUpUpdate()
	{
		DoCannonRotation(cannonRotationsPerSecond);
		
		if(isInputEnabled == false || currentAmmunition <= 0)
		{
			ChangeState(State.WindDown);
		}
		
		cooldownTimer -= Time.deltaTime;
		cooldownTimer = (cooldownTimer < 0) ? 0 : cooldownTimer;

		if(cooldownTimer == 0 && currentAmmunition > 0 && isInputEnabled)
		{
			ChangeState(State.Fire);
		}
	}

	void OnFireEnter()
	{
		fireAudioSource.Play();
	}
	void OnFireUpdate()
	{
		shotCooldownTimer -= Time.deltaTime;
		shotCooldownTimer = (shotCooldownTimer < 0) ? 0 : shotCooldownTimer;

		if(shotCooldownTimer == 0)
		{
			for(int i = 0 ; i < numberOfShotsPerTrigger ; ++i)
			{
				if(currentAmmunition > 0)
				{
					GatlingShot newShot = shotList.getAvailable();
					float posX = Random.Range(-0.5f, 0.5f);
					Vector3 pos = weaponTip.position;
					pos.x += posX;

					Vector3 rightAdjust = cachedTransform.right * posX;
					rightAdjust.Normalize();
					Vector3 dir = Vector3.RotateTowards(cachedTransform.forward, rightAdjust, Mathf.Deg2Rad * Random.Range(-1.5f,1.5f), 0);

					if(newShot != null)
					{
						newShot.Reset(pos, dir);
					}

					currentAmmunition--;
				}	
			}

			DoMuzzleFlash();

			shotCooldownTimer = shotCooldown;
		}
		DoCannonRotation(cannonRotationsPerSecond);

		if(isInputEnabled == false || currentAmmunition <= 0)
		{
			ChangeState(State.WindDown);
		}
	}

	void OnWindDownEnter()
	{
		SoundManager.Instance.Play2DSound(windDownAudioClip);
	}
	void OnWindDownUpdate()
	{
		fireAudioSource.volume -= Time.deltaTime * 3;
		fireAudioSource.volume = (fireAudioSource.volume < 0) ? 0 : fireAudioSource.volume;

		if(fireAudioSource.volume == 0)
		{
			fireAudioSource.volume = 0;
		}

		DoCannonRotation(0);

		if(isInputEnabled && currentAmmunition > 0)
		{
			ChangeState(State.WindUp);
		}

		if(Mathf.Abs(cannonRotationVelocity) < 0.5f)
		{
			fireAudioSource.Stop();
			ChangeState(State.Idle);
		}
	}

	void OnTriggerEnter(Collider _other)
	{
		if(isInputEnabled)
		{
			int mask = (1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Damageable"));

			if((mask & (1 << _other.gameObject.layer)) != 0)
			{
				GameObject go = _other.gameObject;

				Damageable damageable = go.GetComponent<Damageable>();
				if (damageable == null)
					return;
				Vector3 heightOffset = damageable.GetHeightOffset() / 2;
			
				objectDirection = ((go.transform.position + heightOffset) - (this.cachedTransform.position)).normalized;
			}
		}
	}

	void OnTriggerStay(Collider _other)
	{
		if(isInputEnabled)
		{
			int mask = (1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Damageable"));
			
			if((mask & (1 << _other.gameObject.layer)) != 0)
			{
				GameObject go = _other.gameObject;
				
				Damageable damageable = go.GetComponent<Damageable>();
				if (damageable == null)
					return;
				Vector3 heightOffset = damageable.GetHeightOffset() / 2;

				objectDirection = ((go.transform.position + heightOffset) - (this.cachedTransform.position)).normalized;	
			}
		}
	}

	public override void SetStats(ItemSettings.ItemConfig config, int level)
	{
		float step = level / Blackboard.MAX_ITEM_LEVEL;

		ItemSettings.ItemStats finalStats = config.min * (1 - step) + config.max * step;
		baseAmmunition 				= finalStats.baseAmmunition;
		shotDamage 					= finalStats.damage;
		cooldownTime 				= finalStats.cooldown;
		numberOfShotsPerTrigger 	= finalStats.numberOfShotsPerTrigger;
	}
}
