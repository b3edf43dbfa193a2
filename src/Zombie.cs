using UnityEngine;

/// <summary>
/// Base for all zombies: caches player references, registers particle effects and scales nav speed
/// to the player's handling level.
/// </summary>
public abstract class Zombie : Damageable
{
	public ZombieType type;
	
	// Zombie's stats.
	public int scoreValue = 2;
	public float health = 100.0f;
	// Since we're using nav mesh agents we won't set the speed here. But instead at the character NavMeshAgent itself.
	public float attackDamage = 5.0f; // This is the damage dealt per second.
	// Hold up. Different Zombies have different multipliers. So I have to create a new variable to hold what the developer defines on the inspector.
	[HideInInspector]
	public float dificultyModifier = 1.0f;
	protected float animationSpeedUpFactor = 1.0f;
	
	// Should the zombies give rewards to the vehicle and hit tracker when killed.
	protected bool giveScores;
	
	// They're usually out of the screen, so you must be careful when using this.
	public Renderer cachedRenderer;
	
	// They all have particles. This is mainly used for the blood explosion, damage and spawn, but could be 
	//	applied to any particle.
	public ParticleSystem bloodExplosionPrefab;
	public ParticleSystem damagePrefab;
	public ParticleSystem spawnPrefab;
	public ParticleSystem electricityPrefab;
	
	// These things are here to check if the zombie is on screen or not.
	protected ArenaCamera arenaCamera;
	
	// This cached things are used for movement.
	protected DriverDamageable vehicleDamageable;
	protected float currentHealth;
	
	// We need to know what animation it is playing at the moment, so we can change the animation when the time comes.
	protected int currentAnimationId;
	
	protected DriverVehicle vehicle;
	protected Transform vehicleTransform;
	protected Rigidbody cachedRigidbody;
	protected UnityEngine.AI.NavMeshAgent navMeshAgent;
	
	// The things we're keeping track of.
	protected HitTracker hitTracker;
	
	// The height is used sometimes to create animation procedurally.
	protected float height;
	
	// How much damage they will suffer when on electricity contact.
	protected float lightningDamage;
	
	protected Animation cachedAnimation;

	protected bool isRewardEnabled;

	/// <summary>
	/// Order must match the ZombieType enum, since the enum value indexes this table.
	/// </summary>
	public static string[] ZombieTypeTagTable = { "Zombie Minion", "Zombie Runner", "Zombie Runner Bomber", "Zombie Spitter", "Zombie Fat", "Zombie Boss", "None" };

	public enum ZombieType
	{
		Minion,
		Runner,
		RunnerBomber,
		Spitter,
		Fat,
		Boss,
		None
	}
	
	public void SetType(string _tag)
	{
		type = Tag2Type(_tag);
	}
	
	public void SetType(Zombie.ZombieType _type)
	{
		type = _type;
	}
	
	public static string Type2Tag(Zombie.ZombieType _type)
	{
		return ZombieTypeTagTable[(int)_type];
	}
	
	public static Zombie.ZombieType Tag2Type(string _tag)
	{
		Zombie.ZombieType output = ZombieType.None;
		
		for(int i = 0; i < ZombieTypeTagTable.Length; i++)
		{
			if(ZombieTypeTagTable[i] == _tag)
			{
				// Unknown tags fall through to None instead of failing.
				return (ZombieType)i;
			}
		}
		
		return output;
	}

	// Use this for initialization
	protected override void Awake () {
		
		base.Awake();
		
		if(cachedRenderer == null)
		{
			cachedRenderer = GetComponent<Renderer>();
		}

		cachedAnimation = GetComponent<Animation>();
		
		// Needs a Renderer on this object or assigned in the inspector, or Awake fails here.
		height = cachedRenderer.bounds.size.y;
		
		arenaCamera = FindObjectOfType(typeof(ArenaCamera)) as ArenaCamera;
		// A Player-tagged object carrying DriverVehicle must exist before zombies wake.
		vehicleTransform = GameObject.FindGameObjectWithTag("Player").transform;
		vehicle = vehicleTransform.GetComponent<DriverVehicle>();
		vehicleDamageable = vehicleTransform.GetComponent<DriverDamageable>();
		navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		cachedRigidbody = GetComponent<Rigidbody>();
		
		if(particleController != null)
		{
			if(bloodExplosionPrefab != null)
			{
				particleController.Register(bloodExplosionPrefab);
			}
			if(spawnPrefab != null)
			{
				particleController.Register(spawnPrefab);
			}
			if(electricityPrefab != null)
			{
				particleController.Register(electricityPrefab);
			}
			if(damagePrefab != null)
			{
				particleController.Register(damagePrefab);
			}
		}
		
		hitTracker = FindObjectOfType(typeof(HitTracker)) as HitTracker;
		
		giveScores = true;
		
		SetMovementSpeed();
	}
	
	protected virtual void OnEnable() {
		
		isRewardEnabled = true;
		
		giveScores = true;
	}

	public bool isDead()
	{
		// Deactivation counts as death, so pooled, inactive zombies report dead.
		return !gameObject.active;
	}
	
	public void DisableReward()
	{
		isRewardEnabled = false;
	}
	
	public override Vector3 GetHeightOffset()
	{
		// Bounds size is scaled per axis by the up vector; an upright zombie yields only its
		// height on y.
		Vector3 heightOffset = cachedRenderer.bounds.size;
		
		heightOffset.x *= cachedTransform.up.x;
		heightOffset.y *= cachedTransform.up.y;
		heightOffset.z *= cachedTransform.up.z;
		
		return heightOffset;
	}
	
	private void SetMovementSpeed() {
		// Setting up the movement speed.
		float lastSpeed = navMeshAgent.speed;
		// The inspector speed becomes a factor: speed 20 gives 20*0.0375+0.25 = 1.0.
		float newFactor = navMeshAgent.speed * (3.75f / 100.0f) + (25.0f / 100.0f);
		// That factor scales a vehicle-based speed; a max speed of 30 gives 1.0*(24+4) = 28.
		navMeshAgent.speed = newFactor * (0.8f * vehicle.GetMaxSpeedAtLevel(vehicle.HandlingLevel) + 4.0f);
		// Animation speeds up in the same ratio as the nav speed change; a zero inspector speed
		// divides by zero.
		animationSpeedUpFactor = navMeshAgent.speed / lastSpeed;
	}

	public abstract void Electrify(float _damage, float _time);
	public abstract bool CanBeAffectedByLightning();
	protected virtual void OnDieEnter() {}
	
}
