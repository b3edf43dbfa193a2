/*
 * Drives one enemy as a per-frame state machine: Update runs the enter handler for currentState
 * once whenever it differs from previousState, then runs that state's update handler every frame.
 * ChangeState only records the request, so calls from outside (ApplyForce, Electrify, MoveTo,
 * Attack, DoDamage) and from the handlers themselves take effect at the next Update, and the last
 * request before then wins. Each state picks its sprite clip by combining an action with one of
 * five facing directions into an index into animNames. Optional exploding, spitting and sludge
 * behaviour comes from the serializable parameter groups, with spit and sludge objects drawn from
 * pools built in Awake. OnEnable resets health and visuals and restarts at Spawn, so the object
 * can be reused after death deactivates it.
 */
using System;
using UnityEngine;

public class ZombieMinion : Zombie
{
	/// <summary>
	/// When explodes is set, Explode runs on death and damages targets within radius, scaled down
	/// with distance; contact with the Player layer kills the zombie, and its own chase logic never
	/// sends it into the melee Attack state.
	/// </summary>
	[Serializable]
	public class ExplosionParameters
	{
		public bool explodes;
		public float damage;
		public float radius;
		public ParticleSystem explosionPrefab;
		public AudioClip explosionAudioClip;
	}

	/// <summary>
	/// spitDistance is both the farthest aim point that triggers a ranged attack and the length of
	/// each spit's path; damage and timeToDistance reach pooled Spit objects through
	/// InitializeSpitPool.
	/// </summary>
	[Serializable]
	public class SpitParameters
	{
		public bool spits;
		public float spitDistance;
		public float timeToDistance;
		public float damage;
		public float spitCooldownTime;
		public GameObject SpitPrefab;
		public AudioClip spitAudioClip;
	}

	/// <summary>
	/// Used on death only when explosionParameters.explodes is false; duration and velocityFactor
	/// reach pooled Sludge objects through InitializeSludgePool.
	/// </summary>
	[Serializable]
	public class SludgeParameters
	{
		public bool explodesInSludge;
		public GameObject sludgePrefab;
		public float duration;
		public float velocityFactor;
		public AudioClip sludgeAudioClip;
	}

	/// <summary>
	/// Order matters: the value times five plus the Direction value indexes animNames, and
	/// OnAttackUpdate relies on Attack1 and Attack2 being 2 and 3.
	/// </summary>
	private enum AnimationId
	{
		Run,
		Walk,
		Attack1,
		Attack2,
		Hit,
		Stunned,
		Spawn
	}

	/// <summary>
	/// The first five values are the slot within each five-name block of animNames; None is only
	/// the starting value of the local in UpdateAnimationDirection, since every finite facing value
	/// maps to one of the other five.
	/// </summary>
	private enum Direction
	{
		Down,
		DownRight,
		UpRight,
		Up,
		Right,
		None
	}

	private enum State
	{
		RangedAttack,
		Spawn,
		Move,
		Attack,
		Die,
		Knockback,
		Electricity,
		MoveTo,
		None
	}

	public bool runs;

	public float stunDuration;

	public ParticleSystem stunParticlesPrefab;

	public string animationPrefix;

	public AudioClip[] attackSounds;

	public ExplosionParameters explosionParameters;

	public SpitParameters spitParameters;

	public SludgeParameters sludgeParameters;

	/// <summary>
	/// The action last started by PlayAnimation; UpdateAnimationDirection replays this action
	/// whenever the facing direction changes.
	/// </summary>
	private ZombieMinion.AnimationId currentAnimation;

	/// <summary>
	/// Update compares this with previousState to detect a change; both start at None, so the first
	/// Spawn request from OnEnable counts as one.
	/// </summary>
	private ZombieMinion.State currentState = ZombieMinion.State.None;

	private ZombieMinion.State previousState = ZombieMinion.State.None;

	/// <summary>
	/// Countdown shared by states: the repath interval in Move, the stun time in Knockback and the
	/// electrified time set by Electrify.
	/// </summary>
	private float stateTimer;

	/// <summary>
	/// Starts at 0, so a spitting zombie may spit as soon as it is in Move; it only counts down
	/// inside OnMoveUpdate.
	/// </summary>
	private float spitCooldownTimer;

	private ZombieMinion.Direction currentDirection = ZombieMinion.Direction.Up;

	private Vector3 knockbackForce;

	private ParticleSystem currentElectricitySystem;

	private Pool<Spit> spitList;

	private Pool<Sludge> sludgeList;

	/// <summary>
	/// Set once an attack clip has dealt its hit, so each melee or ranged attack lands at most
	/// once.
	/// </summary>
	private bool hasDamaged;

	private ParticleSystem stunParticles;

	private Vector3 moveToPosition;

	private exSprite sprite;

	private exSpriteAnimation spriteAnimation;

	/// <summary>
	/// Time left before damage particles may play again; Update counts it down to 0 and DoDamage
	/// refills it from the range rolled once per zombie in Awake.
	/// </summary>
	public float damageParticlesTimer;

	private float minTimeNextDamage;

	private float maxTimeNextDamage;

	/// <summary>
	/// HFlip is called both to mirror and to unmirror the sprite, so this flag keeps those calls in
	/// step with the facing side.
	/// </summary>
	private bool isFliped;

	/// <summary>
	/// Seven blocks of five clip names, one block per AnimationId in enum order and one entry per
	/// Direction value within it; animationPrefix and an underscore are prepended. The Spawn block
	/// has a real name only in the Up slot, index 6*5+3 = 33.
	/// </summary>
	private string[] animNames = new string[]
	{
		"run_Back",
		"run_DiBack",
		"run_DiFront",
		"run_Front",
		"run_Right",
		"Walk_Back",
		"Walk_DiBack",
		"Walk_DiFront",
		"Walk_Front",
		"Walk_Right",
		"Atacando_Back",
		"Atacando_DiBack",
		"Atacando_DiFront",
		"Atacando_Front",
		"Atacando_Right",
		"Atacando2_Back",
		"Atacando2_DiBack",
		"Atacando2_DiFront",
		"Atacando2_Front",
		"Atacando2_Right",
		"Danyo_Back",
		"Danyo_DiBack",
		"Danyo_DiFront",
		"Danyo_Front",
		"Danyo_Right",
		"Idle2_Back",
		"Idle2_DiBack",
		"Idle2_DiFront",
		"Idle2_Front",
		"Idle2_Right",
		"empty",
		"empty",
		"empty",
		"Salida_Front",
		"empty"
	};

	protected override void Awake()
	{
		base.Awake();
		// LOW quality rolls a longer, wider gap between damage particle bursts, e.g. min 0.7 gives
		// max between 1.0 and 1.3; otherwise min is 0.4 to 0.5 and max is 0.1 to 0.2 higher.
		if (Blackboard.Instance.GetQualityLevel() == Blackboard.QualityLevel.LOW)
		{
			this.minTimeNextDamage = UnityEngine.Random.Range(0.5f, 1f);
			this.maxTimeNextDamage = this.minTimeNextDamage + UnityEngine.Random.Range(0.3f, 0.6f);
		}
		else
		{
			this.minTimeNextDamage = UnityEngine.Random.Range(0.4f, 0.5f);
			this.maxTimeNextDamage = this.minTimeNextDamage + UnityEngine.Random.Range(0.1f, 0.2f);
		}
		this.sprite = base.GetComponentInChildren<exSprite>();
		this.spriteAnimation = base.GetComponentInChildren<exSpriteAnimation>();
		// One stun effect per zombie, parented at head height and kept stopped and inactive until
		// a knockback turns it on.
		if (this.stunParticlesPrefab != null)
		{
			this.stunParticles = (ParticleSystem)UnityEngine.Object.Instantiate(this.stunParticlesPrefab, Vector3.zero, Quaternion.identity);
			this.stunParticles.transform.parent = this.cachedTransform;
			this.stunParticles.transform.localPosition = new Vector3(0f, this.height, 0f);
			this.stunParticles.Stop(true);
			this.stunParticles.gameObject.SetActiveRecursively(false);
		}
		if (this.explosionParameters.explodes && this.explosionParameters.explosionPrefab != null)
		{
			this.particleController.Register(this.explosionParameters.explosionPrefab);
		}
		// The spit and sludge pools share one parent found by name and created only when this
		// zombie needs it; if it needs neither, the null result is never used.
		GameObject weaponsParent = GameObject.Find("zombieWeapons");
		if ((this.spitParameters.spits || this.sludgeParameters.explodesInSludge) && weaponsParent == null)
		{
			weaponsParent = new GameObject("zombieWeapons");
			weaponsParent.transform.position = Vector3.zero;
		}
		if (this.spitParameters.spits)
		{
			this.spitList = new Pool<Spit>(2, this.spitParameters.SpitPrefab, weaponsParent.transform, "zombieSpit", false);
			this.spitList.Initialize(this.InitializeSpitPool);
		}
		if (this.sludgeParameters.explodesInSludge)
		{
			this.sludgeList = new Pool<Sludge>(2, this.sludgeParameters.sludgePrefab, weaponsParent.transform, "zombieSludge", false);
			this.sludgeList.Initialize(this.InitializeSludgePool);
		}
	}

	protected void Start()
	{
		// The first block of animNames (indices 0 to 4) holds the run clips, so only running is
		// sped up; Start runs once per component, so the factor is applied once.
		if (this.runs)
		{
			for (int i = 0; i < 5; i++)
			{
				string name = this.animationPrefix + "_" + this.animNames[i];
				exSpriteAnimState animation = this.spriteAnimation.GetAnimation(name);
				if (animation != null)
				{
					animation.speed *= this.animationSpeedUpFactor;
				}
			}
		}
	}

	public void InitializeSpitPool(Spit _spit)
	{
		_spit.Init(this.spitParameters.damage, this.spitParameters.timeToDistance);
	}

	public void InitializeSludgePool(Sludge _sludge)
	{
		_sludge.Init(this.sludgeParameters.duration, this.sludgeParameters.velocityFactor);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		this.giveScores = true;
		// Health is refilled on each activation and scaled by difficulty, e.g. health 50 with
		// modifier 1.5 starts at 75.
		this.currentHealth = this.health * this.dificultyModifier;
		if (this.stunParticles != null)
		{
			this.stunParticles.Stop();
			this.stunParticles.Clear();
			this.stunParticles.gameObject.SetActiveRecursively(false);
		}
		if (this.currentElectricitySystem != null)
		{
			this.currentElectricitySystem.Stop();
			this.currentElectricitySystem = null;
		}
		// Up is direction 3, the only slot with a spawn clip, so PlayAnimation(Spawn) resolves to
		// index 33.
		this.currentDirection = ZombieMinion.Direction.Up;
		if (this.isFliped)
		{
			this.sprite.HFlip();
			this.isFliped = false;
		}
		// Stopping and then forcing the play restarts the spawn clip even when currentAnimation is
		// already Spawn.
		this.spriteAnimation.Stop();
		this.PlayAnimation(ZombieMinion.AnimationId.Spawn, true);
		this.ChangeState(ZombieMinion.State.Spawn);
		this.cachedRigidbody.isKinematic = true;
		this.navMeshAgent.updateRotation = true;
		this.SetAvoidanceQuality();
	}

	/// <summary>
	/// On LOW quality the agent skips obstacle avoidance; other levels keep whatever avoidance type
	/// it already has.
	/// </summary>
	private void SetAvoidanceQuality()
	{
		Blackboard.QualityLevel qualityLevel = Blackboard.Instance.GetQualityLevel();
		if (qualityLevel == Blackboard.QualityLevel.LOW)
		{
			this.navMeshAgent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance;
		}
	}

	protected override void Update()
	{
		base.Update();
		this.damageParticlesTimer = Mathf.Max(this.damageParticlesTimer - Time.deltaTime, 0f);
		// Facing is updated before the state handlers, so their IsAnimationPlaying checks use this
		// frame's direction.
		this.UpdateAnimationDirection();
		// An enter handler runs only on a change: a request for the state already running does not
		// run it again, so a second ApplyForce during Knockback only stores the new force.
		if (this.currentState != this.previousState)
		{
			switch (this.currentState)
			{
			case ZombieMinion.State.RangedAttack:
				this.OnRangeAttackEnter();
				break;
			case ZombieMinion.State.Spawn:
				this.OnSpawnEnter();
				break;
			case ZombieMinion.State.Move:
				this.OnMoveEnter();
				break;
			case ZombieMinion.State.Attack:
				this.OnAttackEnter();
				break;
			case ZombieMinion.State.Die:
				this.OnDieEnter();
				break;
			case ZombieMinion.State.Knockback:
				this.OnKnockbackEnter();
				break;
			case ZombieMinion.State.Electricity:
				this.OnElectricityEnter();
				break;
			case ZombieMinion.State.MoveTo:
				this.OnMoveToEnter();
				break;
			}
			this.previousState = this.currentState;
		}
		// This runs in the same call as the enter switch, so a state's enter and first update
		// happen in the same frame.
		switch (this.currentState)
		{
		case ZombieMinion.State.RangedAttack:
			this.OnRangedAttackUpdate();
			break;
		case ZombieMinion.State.Spawn:
			this.OnSpawnUpdate();
			break;
		case ZombieMinion.State.Move:
			this.OnMoveUpdate();
			break;
		case ZombieMinion.State.Attack:
			this.OnAttackUpdate();
			break;
		case ZombieMinion.State.Die:
			this.OnDieUpdate();
			break;
		case ZombieMinion.State.Knockback:
			this.OnKnockbackUpdate();
			break;
		case ZombieMinion.State.Electricity:
			this.OnElectricityUpdate();
			break;
		case ZombieMinion.State.MoveTo:
			this.OnMoveToUpdate();
			break;
		}
	}

	private void ChangeState(ZombieMinion.State state)
	{
		this.currentState = state;
	}

	private void OnMoveToEnter()
	{
		ZombieMinion.AnimationId anim = ZombieMinion.AnimationId.Walk;
		if (this.runs)
		{
			anim = ZombieMinion.AnimationId.Run;
		}
		if (!this.IsAnimationPlaying(ZombieMinion.AnimationId.Hit) && !this.IsAnimationPlaying(anim))
		{
			this.PlayAnimation(anim, false);
		}
		this.navMeshAgent.SetDestination(this.moveToPosition);
	}

	private void OnMoveToUpdate()
	{
		ZombieMinion.AnimationId anim = ZombieMinion.AnimationId.Walk;
		if (this.runs)
		{
			anim = ZombieMinion.AnimationId.Run;
		}
		if (!this.IsAnimationPlaying(ZombieMinion.AnimationId.Hit) && !this.IsAnimationPlaying(anim))
		{
			this.PlayAnimation(anim, false);
		}
		// Hands control back to normal chasing once less than 5 units of path remain.
		if (this.navMeshAgent.remainingDistance < 5f)
		{
			this.ChangeState(ZombieMinion.State.Move);
		}
	}

	private void OnSpawnEnter()
	{
		// On LOW quality half of the spawns skip the spawn particles.
		if (Blackboard.Instance.GetQualityLevel() == Blackboard.QualityLevel.LOW && Utils.Luck(0.5f))
		{
			return;
		}
		if (this.particleController != null)
		{
			this.particleController.PlayParticlesAt(this.spawnPrefab, this.cachedTransform.position, this.spawnPrefab.transform.rotation);
		}
	}

	private void OnSpawnUpdate()
	{
		// Spawn ends when its clip finishes, or at once while the renderer is not visible, so an
		// off-screen spawn does not wait for the clip.
		if (!this.cachedRenderer.isVisible || !this.IsAnimationPlaying(ZombieMinion.AnimationId.Spawn))
		{
			this.ChangeState(ZombieMinion.State.Move);
		}
	}

	private void OnRangeAttackEnter()
	{
		if (this.navMeshAgent != null)
		{
			this.navMeshAgent.Stop(true);
		}
		this.hasDamaged = false;
		this.PlayAnimation(ZombieMinion.AnimationId.Attack2, false);
	}

	private void OnRangedAttackUpdate()
	{
		bool isAttack2Playing = this.IsAnimationPlaying(ZombieMinion.AnimationId.Attack2);
		if (!this.hasDamaged && isAttack2Playing)
		{
			// The spit fires once, at the clip's midpoint: with a 0.8 s clip it fires when time
			// reaches 0.4. The cooldown then starts, and the zombie returns to Move once the clip
			// has ended.
			float animationProgress = this.spriteAnimation.GetCurrentAnimation().time / this.spriteAnimation.GetCurrentAnimation().length;
			if (animationProgress >= 0.5f)
			{
				this.Spit();
				this.spitCooldownTimer = this.spitParameters.spitCooldownTime;
				this.hasDamaged = true;
			}
		}
		else if (this.hasDamaged && !isAttack2Playing)
		{
			this.ChangeState(ZombieMinion.State.Move);
		}
	}

	private void OnMoveEnter()
	{
		// Zero makes the first OnMoveUpdate repath immediately.
		this.stateTimer = 0f;
		if (this.navMeshAgent != null)
		{
			this.navMeshAgent.Resume();
		}
		ZombieMinion.AnimationId anim = ZombieMinion.AnimationId.Walk;
		if (this.runs)
		{
			anim = ZombieMinion.AnimationId.Run;
		}
		this.PlayAnimation(anim, false);
	}

	private void OnMoveUpdate()
	{
		if ((this.stateTimer -= Time.deltaTime) <= 0f)
		{
			// Squared distances avoid a square root: 56.25 is 7.5², 100 is 10², 1600 is 40² and
			// 3600 is 60².
			float sqrMagnitude = (this.vehicleTransform.position - this.cachedTransform.position).sqrMagnitude;
			// Default target is the vehicle plus an integer offset from -10 to 9 on X and Z, since
			// the int overload of Random.Range excludes the maximum.
			Vector3 destination = this.vehicleTransform.position + new Vector3(UnityEngine.Random.Range(-10, 10), 0f, UnityEngine.Random.Range(-10, 10));
			// Within 7.5 units a non-exploding zombie switches to melee; an exploding one falls
			// through to the next band and is aimed 5 units in front of the vehicle.
			if (sqrMagnitude < 56.25f && !this.explosionParameters.explodes)
			{
				this.ChangeState(ZombieMinion.State.Attack);
				this.stateTimer = UnityEngine.Random.Range(0.1f, 0.2f);
			}
			else if (sqrMagnitude < 100f)
			{
				destination = this.vehicleTransform.position + this.vehicleTransform.forward * 5f;
				this.stateTimer = UnityEngine.Random.Range(0.15f, 0.25f);
			}
			else if (sqrMagnitude > 3600f)
			{
				this.stateTimer = UnityEngine.Random.Range(0.3f, 0.6f);
			}
			else if (sqrMagnitude > 1600f)
			{
				this.stateTimer = UnityEngine.Random.Range(0.2f, 0.4f);
			}
			// Reached in every band; between 10 and 40 units no branch resets the timer, so it
			// stays at or below 0 and the path is recomputed every frame.
			this.navMeshAgent.SetDestination(destination);
		}
		ZombieMinion.AnimationId anim = ZombieMinion.AnimationId.Walk;
		if (this.runs)
		{
			anim = ZombieMinion.AnimationId.Run;
		}
		if (!this.IsAnimationPlaying(ZombieMinion.AnimationId.Hit) && !this.IsAnimationPlaying(anim))
		{
			this.PlayAnimation(anim, false);
		}
		if (this.spitParameters.spits)
		{
			this.spitCooldownTimer -= Time.deltaTime;
			this.spitCooldownTimer = ((this.spitCooldownTimer >= 0f) ? this.spitCooldownTimer : 0f);
			if (this.spitCooldownTimer == 0f)
			{
				// Aims where the vehicle would be after one second along its forward axis at its
				// current speed, e.g. 12 units ahead at 12 units per second.
				Vector3 aimPoint = this.vehicleTransform.position + this.vehicleTransform.forward * this.vehicleTransform.GetComponent<Rigidbody>().velocity.magnitude;
				Vector3 toAimPoint = aimPoint - this.cachedTransform.position;
				float aimSqrDistance = toAimPoint.sqrMagnitude;
				toAimPoint.Normalize();
				float facing = Vector3.Dot(toAimPoint, this.cachedTransform.forward);
				// Spits only when the aim point lies within about 18 degrees of forward (dot above
				// 0.95), farther than about 3.2 units (√10) and no farther than spitDistance; e.g.
				// spitDistance 20 allows squared distances up to 400.
				if (facing > 0.95f && aimSqrDistance > 10f && aimSqrDistance <= this.spitParameters.spitDistance * this.spitParameters.spitDistance)
				{
					this.ChangeState(ZombieMinion.State.RangedAttack);
				}
			}
		}
	}

	private void OnAttackEnter()
	{
		this.hasDamaged = false;
		if (this.navMeshAgent != null)
		{
			this.navMeshAgent.Stop();
		}
		if (this.cachedRigidbody != null && !this.cachedRigidbody.isKinematic)
		{
			this.cachedRigidbody.velocity = Vector3.zero;
			this.cachedRigidbody.angularVelocity = Vector3.zero;
		}
	}

	private void OnAttackUpdate()
	{
		// Read before any new clip starts this frame, so a freshly started attack is first checked
		// for damage on the next frame; attackedThisFrame keeps the state from ending in between.
		bool isAttacking = this.IsAnimationPlaying(ZombieMinion.AnimationId.Attack1) || this.IsAnimationPlaying(ZombieMinion.AnimationId.Attack2);
		bool attackedThisFrame = false;
		Vector3 toVehicle = this.vehicleTransform.position - this.cachedTransform.position;
		float sqrMagnitude = toVehicle.sqrMagnitude;
		toVehicle.Normalize();
		float facing = Vector3.Dot(toVehicle, this.cachedTransform.forward);
		// A new swing needs the vehicle within 60 degrees of the zombie's forward (dot 0.5) and
		// within 10 units.
		if (!isAttacking && facing >= 0.5f && sqrMagnitude < 100f)
		{
			// The int overload excludes 4, so this yields 2 or 3: Attack1 or Attack2.
			int anim = UnityEngine.Random.Range(2, 4);
			this.PlayAnimation((ZombieMinion.AnimationId)anim, false);
			this.hasDamaged = false;
			attackedThisFrame = true;
		}
		if (!this.hasDamaged && isAttacking && sqrMagnitude <= 100f)
		{
			attackedThisFrame = true;
			// As with the spit, the hit lands once, at the clip's midpoint, and only while the
			// vehicle is still within 10 units.
			float animationProgress = this.spriteAnimation.GetCurrentAnimation().time / this.spriteAnimation.GetCurrentAnimation().length;
			if (animationProgress >= 0.5f)
			{
				this.vehicleDamageable.DoDamage(this.attackDamage * this.dificultyModifier, this.cachedTransform.position + this.GetHeightOffset(), true, true, Data.Id.None, true);
				this.vehicleDamageable.ApplyForce(UnityEngine.Random.insideUnitSphere * 500f, this.cachedTransform.position);
				if (this.attackSounds.Length > 0)
				{
					int soundIndex = UnityEngine.Random.Range(0, this.attackSounds.Length);
					SoundManager.Instance.Play2DSound(this.attackSounds[soundIndex]);
				}
				this.hasDamaged = true;
			}
		}
		// The zombie goes back to chasing when no attack is playing and none started, for example
		// once the vehicle is beyond 10 units or outside the 60-degree cone.
		if (!attackedThisFrame && !isAttacking)
		{
			this.ChangeState(ZombieMinion.State.Move);
		}
	}

	protected override void OnDieEnter()
	{
		base.OnDieEnter();
		// Explosion takes precedence: a zombie configured for both never leaves sludge.
		if (this.explosionParameters.explodes)
		{
			this.Explode();
		}
		else if (this.sludgeParameters.explodesInSludge)
		{
			this.ExplodeInSludge();
		}
		if (this.navMeshAgent != null)
		{
			this.navMeshAgent.Stop(true);
		}
		// giveScores was set by the last DoDamage call, so the killing hit decides whether score
		// is awarded.
		this.hitTracker.NotifyZombieKilled(this.giveScores ? this.scoreValue : 0, this.cachedTransform.position, this.vehicleDamageable.transform.position);
	}

	private void OnDieUpdate()
	{
		// Runs in the same Update as OnDieEnter, so the zombie deactivates in the frame it dies;
		// None then leaves nothing to run until OnEnable.
		base.gameObject.SetActiveRecursively(false);
		this.ChangeState(ZombieMinion.State.None);
	}

	private void OnKnockbackEnter()
	{
		if (this.navMeshAgent != null)
		{
			this.navMeshAgent.Stop(false);
		}
		// The impulse only applies to a non-kinematic body; while kinematic, as OnEnable leaves
		// it, only the stun timer, particles and clip take effect.
		if (this.cachedRigidbody != null && !this.cachedRigidbody.isKinematic)
		{
			this.cachedRigidbody.angularVelocity = Vector3.zero;
			this.cachedRigidbody.velocity = Vector3.zero;
			this.cachedRigidbody.AddForce(this.knockbackForce, ForceMode.Impulse);
		}
		this.stateTimer = this.stunDuration;
		if (this.stunParticles != null)
		{
			this.stunParticles.gameObject.SetActiveRecursively(true);
			this.stunParticles.Play();
		}
		this.PlayAnimation(ZombieMinion.AnimationId.Stunned, false);
	}

	private void OnKnockbackUpdate()
	{
		this.stateTimer -= Time.deltaTime;
		this.stateTimer = ((this.stateTimer >= 0f) ? this.stateTimer : 0f);
		// Recovery needs both the stun time elapsed and the body slowed below 5 units per second,
		// or no rigidbody at all.
		if (this.stateTimer == 0f && (this.cachedRigidbody == null || this.cachedRigidbody.velocity.magnitude < 5f))
		{
			if (this.stunParticles != null)
			{
				this.stunParticles.gameObject.SetActiveRecursively(false);
				this.stunParticles.Stop();
			}
			this.ChangeState(ZombieMinion.State.Move);
		}
	}

	private void OnElectricityEnter()
	{
		if (this.navMeshAgent != null)
		{
			this.navMeshAgent.Stop(false);
		}
		if (this.cachedRigidbody != null && !this.cachedRigidbody.isKinematic)
		{
			this.cachedRigidbody.angularVelocity = Vector3.zero;
			this.cachedRigidbody.velocity = Vector3.zero;
		}
		if (this.particleController != null)
		{
			// The effect comes from the particle controller and is parented 4 units above the
			// zombie so it follows it; OnElectricityUpdate or the next OnEnable stops it and
			// clears this field.
			this.currentElectricitySystem = this.particleController.GetParticles(this.electricityPrefab);
			if (this.currentElectricitySystem != null)
			{
				this.currentElectricitySystem.Clear();
				this.currentElectricitySystem.gameObject.SetActiveRecursively(false);
				this.currentElectricitySystem.gameObject.SetActiveRecursively(true);
				this.currentElectricitySystem.transform.parent = this.cachedTransform;
				this.currentElectricitySystem.transform.localPosition = Vector3.up * 4f;
				this.currentElectricitySystem.transform.localRotation = Quaternion.identity;
				this.currentElectricitySystem.Play();
			}
		}
		this.PlayAnimation(ZombieMinion.AnimationId.Stunned, false);
	}

	private void OnElectricityUpdate()
	{
		// stateTimer was set by Electrify before the state changed; the enter handler leaves it
		// alone.
		this.stateTimer -= Time.deltaTime;
		this.stateTimer = ((this.stateTimer >= 0f) ? this.stateTimer : 0f);
		if (this.stateTimer == 0f)
		{
			if (this.currentElectricitySystem != null)
			{
				this.currentElectricitySystem.Stop();
			}
			this.currentElectricitySystem = null;
			// The lightning damage is applied only when the electrified time runs out, then the
			// zombie resumes chasing unless that damage killed it.
			this.ChangeState(ZombieMinion.State.Move);
			this.DoDamage(this.lightningDamage, this.cachedTransform.position, false, false, Data.Id.LateralElectricPulse, true);
		}
	}

	/// <summary>
	/// Only stores the force and requests Knockback; the position is ignored, and OnKnockbackEnter
	/// applies the impulse.
	/// </summary>
	public override void ApplyForce(Vector3 force, Vector3 _position)
	{
		this.knockbackForce = force;
		this.ChangeState(ZombieMinion.State.Knockback);
	}

	public override void DoImpactDamage(float _damage, Vector3 _position, Data.Id _weapon)
	{
		this.DoDamage(_damage, _position, true, false, _weapon, true);
	}

	public override void DoDamage(float hitDamage, Vector3 _position, bool _playDamageParticles, bool _playHitAnimation, Data.Id _weapon, bool _giveScore)
	{
		this.giveScores = _giveScore;
		bool wasDead = false;
		// wasDead keeps a hit on an already dead zombie from reporting a second kill to the
		// mission; the blood effect and Die request still repeat.
		if (this.currentHealth <= 0f)
		{
			wasDead = true;
		}
		// Health is clamped at 0, e.g. 30 health taking 50 ends at 0 and requests Die.
		this.currentHealth -= hitDamage;
		this.currentHealth = ((this.currentHealth >= 0f) ? this.currentHealth : 0f);
		if (this.currentHealth == 0f)
		{
			if (this.particleController != null)
			{
				this.particleController.PlayParticlesAt(this.bloodExplosionPrefab, this.cachedTransform.position);
			}
			if (!wasDead && Blackboard.Instance.Mission != null)
			{
				Blackboard.Instance.Mission.ThreatZombieKilled(this, _weapon);
			}
			this.ChangeState(ZombieMinion.State.Die);
		}
		else if (_playDamageParticles && this.damagePrefab != null && this.particleController != null && this.damageParticlesTimer <= 0f)
		{
			// Damage particles are skipped on the killing hit and throttled by
			// damageParticlesTimer otherwise.
			this.particleController.PlayParticlesAt(this.damagePrefab, this.cachedTransform.position + this.GetHeightOffset());
			this.damageParticlesTimer = UnityEngine.Random.Range(this.minTimeNextDamage, this.maxTimeNextDamage);
		}
		// The hit clip does not interrupt another hit, a stun or either attack state.
		if (_playHitAnimation && !this.IsAnimationPlaying(ZombieMinion.AnimationId.Hit) && !this.IsAnimationPlaying(ZombieMinion.AnimationId.Stunned) && this.currentState != ZombieMinion.State.Attack && this.currentState != ZombieMinion.State.RangedAttack)
		{
			this.PlayAnimation(ZombieMinion.AnimationId.Hit, false);
		}
	}

	public void MoveTo(Vector3 position)
	{
		this.moveToPosition = position;
		this.ChangeState(ZombieMinion.State.MoveTo);
	}

	public void Attack()
	{
		this.ChangeState(ZombieMinion.State.Attack);
	}

	/// <summary>
	/// Same guard as Electrify, plus the object must be active.
	/// </summary>
	public override bool CanBeAffectedByLightning()
	{
		return base.gameObject.active && this.currentState != ZombieMinion.State.Die && this.currentState != ZombieMinion.State.Electricity;
	}

	public override void Electrify(float _damage, float _time)
	{
		if (this.currentState != ZombieMinion.State.Die && this.currentState != ZombieMinion.State.Electricity)
		{
			// The damage is stored here and applied only when the time runs out in
			// OnElectricityUpdate.
			this.lightningDamage = _damage;
			this.stateTimer = _time;
			this.ChangeState(ZombieMinion.State.Electricity);
		}
	}

	private void ExplodeInSludge()
	{
		this.arenaCamera.Shake(0.25f, 0.5f);
		if (this.sludgeParameters.sludgeAudioClip != null)
		{
			SoundManager.Instance.Play2DSound(this.sludgeParameters.sludgeAudioClip);
		}
		Sludge sludge = this.sludgeList.getAvailable();
		sludge.Reset(this.cachedTransform.position);
	}

	private void Explode()
	{
		this.arenaCamera.Shake(0.25f, 0.5f);
		if (this.explosionParameters.explosionAudioClip != null)
		{
			SoundManager.Instance.Play2DSound(this.explosionParameters.explosionAudioClip);
		}
		// Bitmask with one bit each for the Enemy, Damageable and Player layers.
		int mask = 1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Damageable") | 1 << LayerMask.NameToLayer("Player");
		Collider[] hits = Physics.OverlapSphere(base.transform.position, this.explosionParameters.radius, mask);
		for (int i = 0; i < hits.Length; i++)
		{
			GameObject hitObject = hits[i].gameObject;
			Damageable damageable = hitObject.GetComponent<Damageable>();
			if (damageable != null)
			{
				// gap is the distance between the nearest bounds points of the two colliders;
				// damage falls linearly from full when touching to 0 at radius, e.g. radius 10,
				// damage 100 and gap 4 give 60 before the difficulty factor.
				float gap = (base.GetComponent<Collider>().ClosestPointOnBounds(hitObject.transform.position) - hits[i].ClosestPointOnBounds(this.cachedTransform.position)).magnitude;
				float hitDamage = (1f - gap / this.explosionParameters.radius) * this.explosionParameters.damage;
				damageable.DoDamage(hitDamage * this.dificultyModifier, this.cachedTransform.position, true, false, Data.Id.None, true);
				// Only Player-tagged targets also get a random impulse.
				if (hitObject.tag == "Player")
				{
					damageable.ApplyForce(UnityEngine.Random.insideUnitSphere * 3000f, this.cachedTransform.position);
				}
			}
		}
		if (this.particleController != null)
		{
			this.particleController.PlayParticlesAt(this.explosionParameters.explosionPrefab, this.cachedTransform.position);
		}
	}

	private void Spit()
	{
		if (this.spitParameters.spitAudioClip != null)
		{
			SoundManager.Instance.Play2DSound(this.spitParameters.spitAudioClip);
		}
		// One random value sets both the start shift along world X and, by its sign, the side the
		// direction turns toward.
		float sideOffset = UnityEngine.Random.Range(-0.5f, 0.5f);
		Vector3 position = this.cachedTransform.position;
		position.x += sideOffset;
		position.y += 3f;
		Vector3 rightAdjust = this.cachedTransform.right * sideOffset;
		rightAdjust.Normalize();
		// The spit direction is turned toward the zombie's right by up to 1.5 degrees and then
		// flattened onto the ground plane.
		Vector3 spitDirection = Vector3.RotateTowards(this.cachedTransform.forward, rightAdjust, Mathf.Deg2Rad * UnityEngine.Random.Range(-1.5f, 1.5f), 0f);
		spitDirection.y = 0f;
		spitDirection.Normalize();
		Spit spit = this.spitList.getAvailable();
		// The end point lies spitDistance along the flattened direction; Spit.Reset receives both
		// ends.
		Vector3 to = position + spitDirection * this.spitParameters.spitDistance;
		spit.Reset(position, to);
	}

	/// <summary>
	/// Contact with the Player layer makes an exploding zombie deal itself float.MaxValue damage,
	/// so it enters Die and explodes at the next Update; every zombie then reports the contact to
	/// the vehicle.
	/// </summary>
	private void OnCollisionEnter(UnityEngine.Collision collision)
	{
		GameObject other = collision.gameObject;
		if (other.layer == LayerMask.NameToLayer("Player"))
		{
			if (this.explosionParameters.explodes)
			{
				this.DoDamage(float.MaxValue, this.cachedTransform.position, false, false, Data.Id.None, true);
			}
			this.vehicle.ProcessCollision(base.gameObject);
		}
	}

	private void PlayAnimation(ZombieMinion.AnimationId anim, bool force = false)
	{
		if (anim != this.currentAnimation || force)
		{
			// The same action is not restarted unless forced. Example: Attack2 (3) facing Right
			// (4) gives index 19, animationPrefix plus "_Atacando2_Right".
			int animIndex = (int)anim * 5 + (int)this.currentDirection;
			string name = this.animationPrefix + "_" + this.animNames[animIndex];
			this.spriteAnimation.Play(name);
			this.currentAnimation = anim;
		}
	}

	private bool IsAnimationPlaying(ZombieMinion.AnimationId anim)
	{
		// Checks only the clip for the current direction, which UpdateAnimationDirection keeps in
		// step by replaying the action on each direction change.
		int animIndex = (int)anim * 5 + (int)this.currentDirection;
		string name = this.animationPrefix + "_" + this.animNames[animIndex];
		return this.spriteAnimation.IsPlaying(name);
	}

	private void UpdateAnimationDirection()
	{
		// Attack, spawn and hit clips keep their direction until they end, so turning does not
		// restart them as another clip.
		if (this.currentAnimation == ZombieMinion.AnimationId.Attack1 || this.currentAnimation == ZombieMinion.AnimationId.Attack2 || this.currentAnimation == ZombieMinion.AnimationId.Spawn || this.currentAnimation == ZombieMinion.AnimationId.Hit)
		{
			return;
		}
		Vector3 forward = this.cachedTransform.forward;
		forward.y = 0f;
		forward.Normalize();
		// Dot with world +Z; 0.92 and 0.38 are about the cosines of 22.5 and 67.5 degrees, giving
		// 45-degree bands, e.g. a heading 30 degrees off +Z gives about 0.87, DownRight.
		float facing = Vector3.Dot(forward, Vector3.forward);
		ZombieMinion.Direction direction = ZombieMinion.Direction.None;
		if (facing >= 0.92f)
		{
			direction = ZombieMinion.Direction.Down;
		}
		else if (facing < 0.92f && facing >= 0.38f)
		{
			direction = ZombieMinion.Direction.DownRight;
		}
		else if (facing < 0.38f && facing >= -0.38f)
		{
			direction = ZombieMinion.Direction.Right;
		}
		else if (facing < -0.38f && facing >= -0.92f)
		{
			direction = ZombieMinion.Direction.UpRight;
		}
		else if (facing < -0.92f)
		{
			direction = ZombieMinion.Direction.Up;
		}
		if (direction != this.currentDirection)
		{
			this.currentDirection = direction;
			int animIndex = (int)this.currentAnimation * 5 + (int)this.currentDirection;
			string name = this.animationPrefix + "_" + this.animNames[animIndex];
			int curFrameIndex = this.spriteAnimation.GetCurFrameIndex();
			// The new direction's clip resumes from the current frame index, so the motion does
			// not jump back to its start.
			this.spriteAnimation.Play(name, curFrameIndex);
		}
		// Left and right share clips: facing toward world -X mirrors the sprite, and isFliped
		// limits HFlip calls to actual side changes.
		bool facesLeft = Vector3.Dot(forward, Vector3.left) > 0f;
		if (facesLeft && !this.isFliped)
		{
			this.sprite.HFlip();
			this.isFliped = true;
		}
		else if (!facesLeft && this.isFliped)
		{
			this.sprite.HFlip();
			this.isFliped = false;
		}
	}
}
