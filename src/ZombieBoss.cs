/*
 * Drives a boss enemy through a state machine. It drops from above onto the ground, chases the
 * player vehicle on a nav mesh, and picks a melee swing, a pooled projectile smash or an area
 * earthquake from distance, facing and a cooldown. ChangeState only records the requested state.
 * The next Update sees that it differs from previousState, runs that state's enter handler once,
 * then runs its per-frame handler in the same frame. Attacks land their hit at the halfway point
 * of the playing clip, and hasDamaged limits each clip to one hit. Death ends by deactivating the
 * object, and OnEnable later restarts the cycle from Spawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieBoss : Zombie {
    
    public GameObject SmashPrefab;
    public ParticleSystem SmashParticlesPrefab;
    public float smashDistance;
    public float smashRange;
    public float smashVelocity;
    public float smashDamage;
    public float smashCooldownTime;
    public float earthquakeDamage;
    public float earthquakeRadius;
    public AudioClip smashAttackSound;
    public AudioClip meleeAttackSound;
    public AudioClip dieSound;
    public AudioClip explodeSound;
    public AudioClip landSound;

    /// <summary>
    /// Keys for the animations list, matched to clip names by the pairs registered in Awake.
    /// Attack1 and Attack2 must stay adjacent because OnAttackUpdate picks a random id between
    /// them.
    /// </summary>
    private enum AnimationId {
        Idle = 0,
        Run,
        Fall,
        Land,
        Attack1,
        Attack2,
        Die
    }
    
    /// <summary>
    /// None is the starting value and the final state after death; Update has no case for it, so
    /// the boss does nothing in it until OnEnable requests Spawn.
    /// </summary>
    private enum State {
        Idle = 0,
        Spawn,
        Move,
        Attack,
        RangedAttack,
        Earthquake,
        Die,
        Electricity,
        None
    }

    private State currentState = State.None;
    /// <summary>
    /// Lags currentState by one Update, and the mismatch is what triggers an enter handler;
    /// requesting the state already held as previousState runs no enter handler.
    /// </summary>
    private State previousState = State.None;
    /// <summary>
    /// Shared countdown: the path refresh interval in Move, the stun length in Electricity (set by
    /// Electrify before that state starts) and the wait for the death sound in Die.
    /// </summary>
    private float stateTimer;
    private ParticleSystem currentElectricitySystem;
    private RaycastHit hitInfo = new RaycastHit();
    private ParticleSystem SmashParticles;
    /// <summary>
    /// Set once the current attack clip has dealt its hit, so a clip past its halfway mark does not
    /// deal damage again on every later frame.
    /// </summary>
    private bool hasDamaged;
    private List<KeyValuePair<int, string>> animations = new List<KeyValuePair<int, string>>();
    private ArenaMode arenaMode;
    private Pool<Smash> smashList;
    /// <summary>
    /// Counts down only during Move and is refilled to smashCooldownTime when a smash or earthquake
    /// fires. It starts at zero, so the first ranged option is available at once.
    /// </summary>
    private float smashCooldownTimer;
    private Vector3 targetPosition;
    private float fallVelocity;
    private ProgressiveBar lifebar;

    protected override void Awake() {
        base.Awake();

        AddAnimation((int)AnimationId.Idle, "Idle");
        AddAnimation((int)AnimationId.Fall, "PoseCae");
        AddAnimation((int)AnimationId.Land, "CaidaSuelo");
        AddAnimation((int)AnimationId.Attack2, "AtaqueLejos");
        AddAnimation((int)AnimationId.Attack1, "AtaqueCerca");
        AddAnimation((int)AnimationId.Run, "Caminando2");
        AddAnimation((int)AnimationId.Die, "Muere");

        // May stay null; OnDieEnter checks it before spawning coins.
        arenaMode = FindObjectOfType(typeof(ArenaMode)) as ArenaMode;

        // Kinematic, so physics does not move the boss; the spawn fall moves the transform
        // directly.
        cachedRigidbody.isKinematic = true;
        lifebar = cachedTransform.FindChild("Lifebar").GetComponent<ProgressiveBar>();

        // Smashes are parented to one shared object, found by name or created at the origin if
        // none exists yet.
        GameObject zombieSmashGO = GameObject.Find("zombieSmash");
        if(zombieSmashGO == null) {
            zombieSmashGO = new GameObject("zombieSmash");
            zombieSmashGO.transform.position = Vector3.zero;
        }
        // Pool of two Smash instances under that parent; InitializeShotsPool is the setup callback
        // that hands each one its range, velocity and damage.
        smashList = new Pool<Smash>(2, SmashPrefab, zombieSmashGO.transform, "zombieSmash", false);
        smashList.Initialize(InitializeShotsPool);

        if(SmashParticlesPrefab != null) {
            SmashParticles = Object.Instantiate(SmashParticlesPrefab) as ParticleSystem;
            SmashParticles.transform.parent = cachedTransform;
            SmashParticles.transform.localPosition = Vector3.zero;
            SmashParticles.Stop();
        }

        // Kept off until OnMoveEnter enables it, so the spawn fall moves the transform without the
        // agent.
        navMeshAgent.enabled = false;
    }


    public void InitializeShotsPool(Smash _shot) {
        _shot.Init(smashRange, smashVelocity, smashDamage);
    }

    /// <summary>
    /// Contact with anything on the Player layer is handed to the vehicle along with the boss
    /// object.
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        GameObject obstacle = collision.gameObject;
        if(obstacle.layer == LayerMask.NameToLayer("Player")) {
            vehicle.ProcessCollision(gameObject);
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        // Health starts scaled by the difficulty factor, and the bar is reset to full.
        currentHealth = health * dificultyModifier;
        lifebar.setAt(1.0f);
        // Raised 20 units so the downward ray and the fall in Spawn start above the spawn point.
        cachedTransform.position += Vector3.up * 20.0f;
        giveScores = true;
        ChangeState(State.Spawn);
    }

    protected override void OnDisable() {
        base.OnDisable();
        navMeshAgent.enabled = false;
    }

    /// <summary>
    /// Enter handlers run here rather than inside ChangeState. So if several states are requested
    /// between two Updates, only the last one gets its enter handler.
    /// </summary>
    protected override void Update() {
        base.Update();
        if(currentState != previousState) {
            switch(currentState) {
                case State.Die:
                OnDieEnter();
                break;

                case State.Move:
                OnMoveEnter();
                break;

                case State.Attack:
                OnAttackEnter();
                break;

                case State.RangedAttack:
                OnRangedAttackEnter();
                break;

                case State.Spawn:
                OnSpawnEnter();
                break;

                case State.Electricity:
                OnElectricityEnter();
                break;

                case State.Earthquake:
                OnEarthquakeEnter();
                break;
            }
            previousState = currentState;
        }
        switch(currentState) {

            case State.Die:
            OnDieUpdate();
            break;

            case State.Move:
            OnMoveUpdate();
            break;

            case State.Attack:
            OnAttackUpdate();
            break;

            case State.RangedAttack:
            OnRangedAttackUpdate();
            break;

            case State.Spawn:
            OnSpawnUpdate();
            break;

            case State.Electricity:
            OnElectricityUpdate();
            break;

            case State.Earthquake:
            OnEarthquakeUpdate();
            break;

        }
    }

    private void ChangeState(State state) {
        currentState = state;
    }

    private void OnSpawnEnter() {
        PlayAnimation((int)AnimationId.Fall);
        fallVelocity = 1.0f;

        // The ray hit marks the ground point to fall to; if it hits nothing, targetPosition keeps
        // its previous value.
        if(Physics.Raycast(cachedTransform.position, Vector3.down, out hitInfo, Mathf.Infinity)) {
            targetPosition = hitInfo.point;
        }
    }

    private void OnSpawnUpdate() {
        // A squared distance above 4 means more than 2 units from the ground point. fallVelocity
        // is added straight to the position each frame and grows by 5.8 per second. At 60 frames
        // per second the first step moves about 1.0 + 5.8/60 ≈ 1.1 units.
        float distance = (targetPosition - cachedTransform.position).sqrMagnitude;
        if(distance > 4.0f && IsAnimationPlaying((int)AnimationId.Fall)) {
            fallVelocity += 5.8f * Time.deltaTime;
            cachedTransform.position += Vector3.down * fallVelocity;
            return;
        }
        // With both Fall and Land finished, the landing is over: show the life bar and start
        // chasing. Otherwise, while Fall still plays, snap to the ground and start Land. While
        // Land plays, neither branch runs.
        if(!IsAnimationPlaying((int)AnimationId.Fall) && !IsAnimationPlaying((int)AnimationId.Land)) {
            lifebar.gameObject.SetActiveRecursively(true);
            ChangeState(State.Move);
        } else if(!IsAnimationPlaying((int)AnimationId.Land)) {
            cachedTransform.position = targetPosition;
            PlayAnimation((int)AnimationId.Land);
            SmashParticles.Play();
            if(landSound != null) {
                SoundManager.Instance.Play2DSound(landSound);
            }
        }
    }

    private void OnMoveEnter() {
        // Zeroing the timer makes the first OnMoveUpdate set a destination at once.
        stateTimer = 0.0f;
        if(navMeshAgent != null) {
            navMeshAgent.enabled = true;
            navMeshAgent.Resume();
        }
        PlayAnimation((int)AnimationId.Run);
    }

    private void OnMoveUpdate() {
        float distance;
        stateTimer -= Time.deltaTime;
        stateTimer = stateTimer < 0.0f ? 0.0f : stateTimer;

        // Re-targets the vehicle's current position once per second instead of every frame.
        if(stateTimer == 0.0f) {
            if(navMeshAgent != null) {
                navMeshAgent.SetDestination(vehicleTransform.position);
            }
            stateTimer = 1.0f;
        }
        smashCooldownTimer -= Time.deltaTime;
        smashCooldownTimer = smashCooldownTimer < 0.0f ? 0.0f : smashCooldownTimer;
        distance = (vehicleTransform.position - cachedTransform.position).sqrMagnitude;
        // A squared distance of 100 is a 10-unit radius; melee takes priority over both ranged
        // options.
        if(distance < 100.0f) {
            ChangeState(State.Attack);
        } else if(smashCooldownTimer == 0.0f) {
            // Aims ahead of the vehicle along its forward axis by its speed; a vehicle moving at
            // 15 units per second gives a point 15 units in front of it.
            Vector3 projectedPosition = vehicleTransform.position + vehicleTransform.forward * vehicleTransform.GetComponent<Rigidbody>().velocity.magnitude;
            Vector3 dirTarget = projectedPosition - cachedTransform.position;
            float distanceToProjected = dirTarget.magnitude;
            dirTarget.Normalize();
            float angleDot = Vector3.Dot(dirTarget, cachedTransform.forward);
            // A dot above 0.95 puts the projected point within about 18 degrees of the boss's
            // facing. The smash needs that alignment and smashDistance; failing that, the
            // earthquake fires if the point is within earthquakeRadius; if neither holds, the boss
            // keeps chasing.
            if(angleDot > 0.95f && distanceToProjected <= smashDistance) {
                ChangeState(State.RangedAttack);
            } else if(distanceToProjected <= earthquakeRadius) {
                ChangeState(State.Earthquake);
            }
        }
    }

    private void OnEarthquakeEnter() {
        if(navMeshAgent != null) {
            navMeshAgent.Stop(true);
        }
        hasDamaged = false;
        PlayAnimation((int)AnimationId.Attack2);
    }

    /// <summary>
    /// Triggers Earthquake once the clip passes half its length, starts the cooldown, and returns
    /// to Move only after the clip has finished.
    /// </summary>
    private void OnEarthquakeUpdate() {
        bool attacking = IsAnimationPlaying((int)AnimationId.Attack2);
        if(!hasDamaged && attacking) {
            string animationName = GetAnimationName(currentAnimationId);
            float currentTimeAnimation = GetComponent<Animation>()[animationName].time;
            float animationMaxTime = GetComponent<Animation>()[animationName].length;
            float animationRatio = currentTimeAnimation/animationMaxTime;
            if(animationRatio >= 0.5f) {
                Earthquake();
                smashCooldownTimer = smashCooldownTime;
                hasDamaged = true;
            }
        } else if(hasDamaged && !attacking) {
            ChangeState(State.Move);
        }
    }

    private void OnAttackEnter() {
        hasDamaged = false;
        if(navMeshAgent != null) {
            navMeshAgent.Stop();
        }
    }

    /// <summary>
    /// No clip is started on enter. The first update starts one if the vehicle is within 10 units
    /// and within 60 degrees of the facing (dot of 0.5 or more).
    /// </summary>
    private void OnAttackUpdate() {
        bool isAttacking = IsAnimationPlaying((int)AnimationId.Attack1) || IsAnimationPlaying((int)AnimationId.Attack2);
        bool _continue = false;

        Vector3 dirTarget = vehicleTransform.position - cachedTransform.position;
        float distance = dirTarget.sqrMagnitude;
        dirTarget.Normalize();
        float angleDot = Vector3.Dot(dirTarget, cachedTransform.forward);

        if(!isAttacking && (angleDot >= 0.5f && distance < 100.0f)) {

            // The int overload of Random.Range excludes its upper bound, so this yields Attack1 or
            // Attack2.
            int id = UnityEngine.Random.Range((int)AnimationId.Attack1, (int)AnimationId.Attack2+1);
            PlayAnimation(id);

            // isAttacking was read before this clip started, so the damage check below skips this
            // frame, and _continue keeps the boss in Attack meanwhile.
            hasDamaged = false;
            _continue = true;
        }
        // The hit lands at half the clip only if the vehicle is still within 10 units, and adds a
        // push of up to 4000 in a random direction.
        if(!hasDamaged && isAttacking && distance <= 100.0f) {
            string animationName = GetAnimationName(currentAnimationId);
            float currentTimeAnimation = GetComponent<Animation>()[animationName].time;
            float animationMaxTime = GetComponent<Animation>()[animationName].length;
            float animationRatio = currentTimeAnimation/animationMaxTime;
            if(animationRatio >= 0.5f) {
                vehicleDamageable.DoDamage(attackDamage * dificultyModifier, cachedTransform.position, true, true, Data.Id.None, true);
                vehicleDamageable.ApplyForce(UnityEngine.Random.insideUnitSphere * 4000.0f, cachedTransform.position);
                if(meleeAttackSound != null) {
                    SoundManager.Instance.Play2DSound(meleeAttackSound);
                }
                hasDamaged = true;
            }
            _continue = true;
        }
        // Leaves only when no clip is playing and none was just started, meaning the target is out
        // of range or outside the 60-degree cone.
        if(!_continue && !isAttacking) {
            ChangeState(State.Move);
        }
    }

    private void OnRangedAttackEnter() {
        if(navMeshAgent != null) {
            navMeshAgent.Stop(true);
        }
        hasDamaged = false;
        PlayAnimation((int)AnimationId.Attack2);
    }

    private void OnRangedAttackUpdate() {
        bool attacking = IsAnimationPlaying((int)AnimationId.Attack2);
        if(!hasDamaged && attacking) {
            string animationName = GetAnimationName(currentAnimationId);
            float currentTimeAnimation = GetComponent<Animation>()[animationName].time;
            float animationMaxTime = GetComponent<Animation>()[animationName].length;
            float animationRatio = currentTimeAnimation/animationMaxTime;
            if(animationRatio >= 0.5f) {
                Smash();
                smashCooldownTimer = smashCooldownTime;
                hasDamaged = true;
            }
        } else if(hasDamaged && !attacking) {
            ChangeState(State.Move);
        }
    }

    private void OnElectricityEnter() {
        if(navMeshAgent != null) {
            navMeshAgent.Stop(false);
        }
        // The rigidbody is set kinematic in Awake, so velocities are cleared only if something has
        // turned that off.
        if(cachedRigidbody != null && !cachedRigidbody.isKinematic) {
            cachedRigidbody.angularVelocity = Vector3.zero;
            cachedRigidbody.velocity = Vector3.zero;
        }
        // The effect is cleared, toggled and reparented 4 units above the boss so it restarts and
        // follows the boss while stunned.
        if(particleController != null) {                        
            currentElectricitySystem = particleController.GetParticles(electricityPrefab);
            if(currentElectricitySystem != null) {
                currentElectricitySystem.Clear();
                currentElectricitySystem.gameObject.SetActiveRecursively(false);
                currentElectricitySystem.gameObject.SetActiveRecursively(true);
                currentElectricitySystem.transform.parent = cachedTransform;
                currentElectricitySystem.transform.localPosition = (Vector3.up*4.0f);
                currentElectricitySystem.transform.localRotation = Quaternion.identity;
                currentElectricitySystem.Play();
            }
        }
    }
    
    private void OnElectricityUpdate() {
        stateTimer -= Time.deltaTime;
        stateTimer = stateTimer < 0.0f ? 0.0f : stateTimer;
        // Move is requested before the pulse damage, so a lethal pulse's Die request overwrites
        // Move.
        if(stateTimer == 0.0f) {
            if(currentElectricitySystem != null) {
                currentElectricitySystem.Stop();
            }
            currentElectricitySystem = null;
            ChangeState(State.Move);
            DoDamage(lightningDamage, cachedTransform.position, false, false, Data.Id.LateralElectricPulse, true);
        }
    }

    protected override void OnDieEnter() {
        base.OnDieEnter();
        lifebar.gameObject.SetActiveRecursively(false);
        if(navMeshAgent != null) {
            navMeshAgent.Stop(true);
        }

        // Awards no score when the most recent hit passed _giveScore as false.
        hitTracker.NotifyZombieKilled(giveScores ? scoreValue : 0, cachedTransform.position, vehicleDamageable.transform.position);

        if(arenaMode != null && isRewardEnabled == true && Blackboard.Instance.LuckLaunchPickableCoin(true)) {
            arenaMode.SpawnCoinsItemAt(cachedTransform.position);
        }

        if(dieSound != null) {
            SoundManager.Instance.Play2DSound(dieSound);
        }

        // The boss waits at least as long as the death sound; with no sound only the Die clip
        // holds it.
        stateTimer = dieSound != null ? dieSound.length : 0.0f;
        PlayAnimation((int)AnimationId.Die);
    }
    private void OnDieUpdate() {
        stateTimer -= Time.deltaTime;
        stateTimer = stateTimer < 0.0f ? 0.0f : stateTimer;
        // Both the timer and the Die clip must finish before the explosion. After None and
        // deactivation no more updates run. previousState stays Die, so the Spawn requested by the
        // next OnEnable still runs its enter handler.
        if(stateTimer == 0.0f) {
            if(!IsAnimationPlaying((int)AnimationId.Die)) {
                if(particleController != null) {
                    particleController.PlayParticlesAt(bloodExplosionPrefab, cachedTransform.position);
                }
                if(explodeSound != null) {
                    SoundManager.Instance.Play2DSound(explodeSound);
                }
                ChangeState(State.None);
                gameObject.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Empty override: forces sent to the boss have no effect.
    /// </summary>
    public override void ApplyForce(Vector3 force, Vector3 _position) {

    }

    /// <summary>
    /// Impacts deal their damage with no particles or hit animation and always count for score.
    /// </summary>
    public override void DoImpactDamage(float _damage, Vector3 _position, Data.Id _weapon) {
        DoDamage(_damage, _position, false, false, _weapon, true);
    }

    public override void DoDamage(float hitDamage, Vector3 _position, bool _playDamageParticles, bool _playHitAnimation, Data.Id _weapon, bool _giveScore) {
        // Records the most recent hit's score flag, which OnDieEnter later reads.
        giveScores = _giveScore;
        currentHealth -= hitDamage;
        currentHealth = currentHealth < 0 ? 0 : currentHealth;
        float ratio = currentHealth/health;
        lifebar.setAt(ratio);

        // Health is clamped at zero, so any killing blow lands exactly on 0 and ChangeState(Die)
        // is requested; a boss already dying is not counted again.
        if(currentHealth == 0 && currentState != State.Die) {
            if(Blackboard.Instance.Mission != null) {
                Blackboard.Instance.Mission.ThreatZombieKilled(this, _weapon);
            }
            ChangeState(State.Die);
        }
    }

    public override bool CanBeAffectedByLightning() {
        // Falling, stunned or dying bosses are not valid lightning targets, matching Electrify's
        // guard.
        return ((gameObject.active == true) && (currentState != State.Spawn) && (currentState != State.Die) && (currentState != State.Electricity));
    }
    
    public override void Electrify(float _damage, float _time) {
        if(currentState != State.Spawn && currentState != State.Die && currentState != State.Electricity) {
            // OnElectricityEnter does not set the timer, so the stun length must be stored here
            // first.
            stateTimer = _time;
            lightningDamage = _damage;
            ChangeState(State.Electricity);
        }        
    }

    private void Earthquake() {
        // Shakes the camera and plays the landing effects, then damages everything in range.
        arenaCamera.Shake(0.25f, 0.5f);
        SmashParticles.Play();
        if(landSound != null) {
            SoundManager.Instance.Play2DSound(landSound);
        }

        // Bit mask selecting both layers; OverlapSphere returns every collider on them within
        // earthquakeRadius of the boss.
        int layerMask = 1 << LayerMask.NameToLayer("Damageable") | 1 << LayerMask.NameToLayer("Player");
        Collider[] cols = Physics.OverlapSphere(cachedTransform.position, earthquakeRadius, layerMask);
        for(int i = 0; i < cols.Length; i++) {
            GameObject obj = cols[i].gameObject;
            Damageable damageable = obj.GetComponent<Damageable>();
            if(damageable != null) {
                // Direction from the collider toward the boss, tilted 45 degrees upward; a
                // collider due east gives (-1,0,0)+(0,1,0), normalized to about (-0.71,0.71,0).
                Vector3 forceDir = (cachedTransform.position - obj.transform.position).normalized + Vector3.up;
                forceDir.Normalize();
                vehicleDamageable.ApplyForce(forceDir * 4000.0f, cachedTransform.position);
                // An object with several colliders in range is damaged once per collider.
                damageable.DoDamage(earthquakeDamage, cachedTransform.position, true, true, Data.Id.None, true);
            }
        }
    }

    private void Smash() {
        SmashParticles.Play();

        if(smashAttackSound != null) {
            SoundManager.Instance.Play2DSound(smashAttackSound);
        }

        // The spawn point is shifted up to half a unit along world x and raised 3 units.
        float sideOffset = Random.Range(-0.5f, 0.5f);
        Vector3 position = cachedTransform.position;
        position.x += sideOffset;
        position.y += 3.0f;

        Vector3 rightOffset = cachedTransform.right * sideOffset;
        // After normalizing only the sign of sideOffset matters, giving a unit vector left or
        // right.
        rightOffset.Normalize();
        // RotateTowards turns forward toward that side by a random angle of up to 1.5 degrees; a
        // negative angle turns it away, so the shot spreads to either side.
        Vector3 direction = Vector3.RotateTowards(cachedTransform.forward, rightOffset, Mathf.Deg2Rad * Random.Range(-1.5f, 1.5f), 0.0f);

        Smash smash = smashList.getAvailable();
        smash.Reset(position, direction);
    }
    /// <summary>
    /// Registration order does not matter, since every lookup matches on the id key.
    /// </summary>
    protected void AddAnimation(int id, string name) {
        animations.Add(new KeyValuePair<int, string>(id, name));
    }
    /// <summary>
    /// Linear search for the first pair with this id. Returns false when there is no Animation
    /// component or the id was never registered.
    /// </summary>
    protected bool IsAnimationPlaying(int id) {
        if(cachedAnimation != null) {
            for(int i = 0; i < animations.Count; i++) {
                if(id == animations[i].Key) {
                    return cachedAnimation.IsPlaying(animations[i].Value);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns "None" when no Animation component exists or the id is unknown.
    /// </summary>
    protected string GetAnimationName(int id) {
        if(cachedAnimation != null) {
            for(int i = 0; i < animations.Count; i++) {
                if(id == animations[i].Key) {
                    return animations[i].Value;
                }
            }
        }
        return "None";
    }

    /// <summary>
    /// Stops every clip before playing, so at most one registered clip runs at a time. An unknown
    /// id changes nothing and leaves currentAnimationId as it was.
    /// </summary>
    protected void PlayAnimation(int id) {
        if(cachedAnimation != null) {
            for(int i = 0; i < animations.Count; i++) {
                if(id == animations[i].Key) {
                    cachedAnimation.Stop();
                    cachedAnimation.Play(animations[i].Value);
                    currentAnimationId = id;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Uses 30 percent of the base height offset.
    /// </summary>
    public override Vector3 GetHeightOffset() {
        return (base.GetHeightOffset()*0.3f);
    }

}
