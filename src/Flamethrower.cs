using UnityEngine;

public class Flamethrower : Weapon
{
	public ParticleSystem flamethrowerParticlesPrefab;
	public float damagePerSecond;
	public float rotationVelocity;
	public float ammunitionConsumptionSpeed;
	public AudioClip fireAudioClip;

	public float fireDamagePerSecond = 1.0f;
	public float fireDuration = 5.0f;

	private Vector3 targetDirection;
	private bool isFiring;
	private float targetFireVolume;

	private AudioSource fireAudioSource;

	private ParticleSystem flamethrowerParticles;

	protected override void Start()
	{
		base.Start();


		flamethrowerParticles = Instantiate(flamethrowerParticlesPrefab, weaponTip.position, weaponTip.rotation) as ParticleSystem;
		flamethrowerParticles.transform.parent = cachedTransform;


		fireAudioSource 		= gameObject.AddComponent<AudioSource>();
		fireAudioSource.clip 	= fireAudioClip;
		fireAudioSource.loop 	= true;
		fireAudioSource.playOnAwake = false;

		fireAudioSource.volume = 0;
		fireAudioSource.Play();

		isFiring = false;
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
			targetDirection = joystickDirection.normalized;
			isInputEnabled = true;
		}
		else
		{	
			isInputEnabled = false;
		}

		if(isInputEnabled)
		{
			cachedTransform.rotation = Quaternion.Lerp(	cachedTransform.rotation,
		    	                                      	Quaternion.LookRotation(targetDirection),
		        	                                  	Time.deltaTime * rotationVelocity);
		}

		if(isFiring && currentAmmunition > 0)
		{
			currentAmmunition -= ammunitionConsumptionSpeed * Time.deltaTime;
			currentAmmunition = (currentAmmunition < 0) ? 0 : currentAmmunition;

			if(currentAmmunition == 0.0f)
			{
				targetFireVolume = 0;
				flamethrowerParticles.Stop();
				isFiring = false;
			}
		}

		if(isInputEnabled)
		{
			if(isFiring == false && currentAmmunition > 0)
			{
				targetFireVolume = 1;
				flamethrowerParticles.Play();
				isFiring = true;
			}

		}
		else
		{
			if(isFiring)
			{
				targetFireVolume = 0;
				flamethrowerParticles.Stop();
				isFiring = false;
			}
		}
		fireAudioSource.volume += (targetFireVolume - fireAudioSource.volume) * Time.deltaTime * 3;
		fireAudioSource.volume = (fireAudioSource.volume < 0) ? 0 : fireAudioSource.volume;
	}

	void OnTriggerEnter(Collider _other)
	{
		if(isFiring)
		{
			int mask = (1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Damageable"));
			if((mask & (1 << _other.gameObject.layer)) != 0)
			{
				Damageable damageable = _other.gameObject.GetComponent<Damageable>();
				if (damageable == null)
					return;

				if(!damageable.IsOnFire)
				{
					damageable.SetOnFire(fireDamagePerSecond, fireDuration);
				}
			}
		}
	}

	void OnTriggerStay(Collider _other)
	{
		if(isFiring)
		{
			int mask = (1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Damageable"));
			if((mask & (1 << _other.gameObject.layer)) != 0)
			{
				Damageable damageable = _other.gameObject.GetComponent<Damageable>();
				if (damageable == null)
					return;

				if(!damageable.IsOnFire)
				{
					damageable.SetOnFire(fireDamagePerSecond, fireDuration);
				}

				damageable.DoDamage((damagePerSecond * Time.deltaTime), damageable.transform.position, false, false, Data.Id.FlameThrower, true);
			}
		}
	}

	public override void SetStats(ItemSettings.ItemConfig config, int level)
	{
		float step = level / Blackboard.MAX_ITEM_LEVEL;

		ItemSettings.ItemStats finalStats = config.min * (1 - step) + config.max * step;
		baseAmmunition 				= finalStats.baseAmmunition;
		damagePerSecond = finalStats.damage;
		fireDamagePerSecond 		= finalStats.fireDamagePerSecond;
		fireDuration				= finalStats.fireDuration;
	}
}
