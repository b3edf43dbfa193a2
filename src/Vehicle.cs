/*
 * Simulates and voices a four-wheeled car on Unity wheel colliders. Input arrives through
 * onJoystickMove and onJoystickRelease or direct Accelerate, Steer and Stop calls, which write
 * motor, brake and steer values to the colliders. While Running, FixedUpdate computes the
 * speed-based torqueModifier those calls multiply by and adds drag, jump and levelling forces.
 * Update first applies state transitions, where entering or leaving Running starts or stops the
 * engine and ambient sounds. While Running it also syncs the wheel meshes and picks the engine
 * clip and pitch from forward speed. Awake must run before Start so the audio pool exists.
 */
using UnityEngine;
using System.Collections;

public class Vehicle : MonoBehaviour {

	/// <summary>
	/// Compared against velocity.sqrMagnitude, so 1.0 means a speed of 1 m/s.
	/// </summary>
	private const float MIN_RIGIDBODY_VELOCITY = 1.0f;

	public VehicleSoundsBank soundsBank;

	private DirectionArrow directionArrow;

	/// <summary>
	/// TurboBoost multiplies torque in place and later restores it from originalTorqueValue, so
	/// edits to torque during a boost are overwritten.
	/// </summary>
	[System.Serializable]
	public class CarSpecs{
		public enum WheelDriveType{Front, Rear, All};
		/// <summary>
		/// Sampled at local forward speed each physics step; its last key's time also serves as the
		/// top speed that the engine-pitch logic divides into maxGear bands.
		/// </summary>
		public AnimationCurve torqueCurve;
		public WheelDriveType WheelDrive;
		public float torque = 1000;
		public float FrontTorqueMultiplier = 1;
		public float RearTorqueMultiplier = 1;
		public float turboMultiplier = 2;
		public float turboDuration = 2;
		public float maxSteerAngle = 30;
		/// <summary>
		/// Steering scale reached at speedToMaxAngleMultiplier forward speed; Steer blends linearly
		/// from 1 at standstill.
		/// </summary>
		public float maxSteerAnlgleMultiplier = 0.75f;
		public float speedToMaxAngleMultiplier = 30;
		public float brakeForce= 300;
		public float rearBrakeMultiplier = 0.5f;
		public float engineBrake = 150;
		public float fakeTurnSpring = 500;
		public float fakeTurnDamping = 1000;
		public float dragCoefficent = 100;
		public float backDriveAcceleration = -0.6f;
		/// <summary>
		/// Multiplied by the up vector while airborne, so a negative value pushes the car down.
		/// </summary>
		public float forceOnJumps = -100;
		public float accelerometerImpulseModifier = 2500;
		public float crashedDrag = 1.0f;
	};

	protected enum State { Running, Damaged, Dead, None };
	
	public bool ShowCarVars;
	
	public  WheelCollider Wheel_FL;
	public  WheelCollider Wheel_FR;
	public  WheelCollider Wheel_RR;
	public  WheelCollider Wheel_RL;
	
	public  Transform COG;
	
	public  Transform WheelModelFL;
	public  Transform WheelModelFR;
	public  Transform WheelModelRR;
	public  Transform WheelModelRL;	
	
	public bool digitalAcceleration = false;
	public CarSpecs carSpecs;
	
	[HideInInspector]
	public bool usingBackDrive = false;

	protected Transform[] wheelTransforms;
	/// <summary>
	/// Order FL, FR, RR, RL; index 0 is read as the representative wheel for friction checks.
	/// </summary>
	protected WheelCollider[] wheelColliders;
	protected Rigidbody cachedRigidbody;
	protected Transform cachedTransform;

	/// <summary>
	/// Scales the torque-curve sample; set to 1 in Awake.
	/// </summary>
	protected float torqueFactor = 1.0f;
	protected State currentState = State.None;
	protected State previousState = State.None;

	private float verticalAxis = 0;
	/// <summary>
	/// Set each FixedUpdate while Running; it starts at 0, so Accelerate gives no motor torque
	/// until the first Running physics step.
	/// </summary>
	private float torqueModifier = 0;
	private bool turboIsEnabled = false;
	/// <summary>
	/// Torque saved in Awake before any boost, restored when TurboBoost finishes.
	/// </summary>
	private float originalTorqueValue = 0.0f;
	/// <summary>
	/// Accumulated spin of a front wheel mesh, kept in 0 to 360 by Mathf.Repeat because its
	/// rotation is rebuilt from scratch each frame together with the steer angle.
	/// </summary>
	private float wheelFLRotation = 0;
	private float wheelFRRotation = 0;
	/// <summary>
	/// Joystick steering angles whose magnitude is below this many degrees are zeroed.
	/// </summary>
	public float steerDeathZone = 5.0f;
	
	/// <summary>
	/// Sideways friction of wheelColliders[0] as authored, captured in Awake and reapplied to all
	/// wheels whenever the joystick moves.
	/// </summary>
	private WheelFrictionCurve defaultFrictionFactor;
	
	private float dragForce;
		
	/// <summary>
	/// Degrees; Steer adds fake-turn torque only when forward's angle to the vertical reference
	/// exceeds this.
	/// </summary>
	private float minVerticalRotationAngle = 15;
	
	private float steerModifier = 1.0f;
		
	private WheelHit wheelHit;

	private Vector3 forceOnJumps;

	[HideInInspector]
	public AudioSourcePool audioSourcePool;

	private const int MAX_AUDIO_SOURCES = 4;

	/// <summary>
	/// The sound enter vehicle.
	/// </summary>
	private AudioClip turnOnEngine;

	private AudioClip turnOffEngine;

	/// <summary>
	/// The sound motor idle.
	/// </summary>
	private AudioClip engineIdle;

	/// <summary>
	/// The sound motor archives.
	/// </summary>
	private AudioClip engineThrotle;

	/// <summary>
	/// The sound change gear.
	/// </summary>
	private AudioClip engineClutch;

	/// <summary>
	/// The sound turbo.
	/// </summary>
	private AudioClip engineTurbo;

	/// <summary>
	/// The sound ambient.
	/// </summary>
	private AudioClip ambientSound;
	
	/// <summary>
	/// The sound source motor.
	/// </summary>
	private AudioSource engineSoundSource;

	private AudioSource driftSoundSource;
	
	/// <summary>
	/// The sound source ambiental.
	/// </summary>
	private AudioSource ambientalSoundSource;

	/// <summary>
	/// The sudgestion of maminimum distance to take the roll off effect on the veicoles sounds. 
	/// </summary>
	public int soundRollOffMinDistance = 50;

	/// <summary>
	/// The sudgestion of maximum distance to take the roll off effect on the veicoles sounds.
	/// </summary>
	public int soundRollOffMaxDistance = 250;

	/// <summary>
	/// Engine-sound gear band from 0 to maxGear-1, reset to 0 whenever the throttle clip restarts.
	/// </summary>
	private int currentGear = 0;

	private const int maxGear = 5;

	/// <summary>
	/// True only while the joystick is held; switches pitch to per-gear cycling and enables clutch
	/// sounds.
	/// </summary>
	private bool allowChangeGear = false;

	private float maxPitchAtVelocity = 20f;

	private float maxPitch = 1.5f;

	private float minPitch = 0.7f;

	/// <summary>
	/// Forward speed in m/s above which the throttle clip plays instead of idle.
	/// </summary>
	private float minSpeed = 1.0f;

	/// <summary>
	/// Caches components and clips; needs a Rigidbody, a COG transform and all four wheel colliders
	/// assigned, while a null soundsBank leaves every clip null.
	/// </summary>
	protected virtual void Awake()
	{
		torqueFactor = 1.0f;
		
		wheelColliders = new WheelCollider[4]{Wheel_FL, Wheel_FR, Wheel_RR, Wheel_RL};
		wheelTransforms = new Transform[4]{WheelModelFL, WheelModelFR, WheelModelRL, WheelModelRR};
		
		cachedRigidbody = GetComponent<Rigidbody>();
		cachedRigidbody.centerOfMass = COG.localPosition;
		
		cachedTransform = transform;
		
		originalTorqueValue = carSpecs.torque;
		
		defaultFrictionFactor = wheelColliders[0].sidewaysFriction;
		
		// Engine, ambient, collision and turbo sounds all take sources from this pool on this
		// object.
		audioSourcePool = new AudioSourcePool (MAX_AUDIO_SOURCES, this.gameObject, true);

		directionArrow = GetComponent<DirectionArrow>();

		if (soundsBank != null)
		{
			turnOnEngine = soundsBank.getEngineTurnOn();
			turnOffEngine = soundsBank.getEngineTurnOff();
			engineThrotle = soundsBank.getEngineThrotle();
			engineIdle = soundsBank.getEngineIdle();
			engineClutch = soundsBank.getEngineChangeGear();
			engineTurbo = soundsBank.getEngineTurbo();
			ambientSound = soundsBank.getAmbient();
		}
	}

	protected virtual void Start()
	{
		// The engine keeps this one source for its start, stop, idle and throttle clips.
		engineSoundSource = audioSourcePool.getAudioSource();
		// previousState is also None, so no transition handler fires until TurnEngine(true).
		ChangeState(State.None);
	}

	// Update is called once per frame
	protected virtual void Update () 
	{
		// A state set by ChangeState takes effect here on the next frame: the old state's exit
		// runs before the new state's enter, and only Running has handlers.
		if(previousState != currentState)
		{
			switch(previousState)
			{
			case State.Running:
				OnRunningExit();
				break;
			}
			
			switch(currentState)
			{
			case State.Running:
				OnRunningEnter();
				break;
			}
			
			previousState = currentState;
		}
		
		switch(currentState)
		{
		case State.Running:
			OnRunningUpdate();
			break;
		}
	}
	
	void FixedUpdate () 
	{
		switch(currentState)
		{
		case State.Running:
			OnRunningFixedUpdate();
			break;
		}
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		// Squared impact force: above 500 (magnitude about 22.4) plays the heavy-hit clip, above
		// 100 (magnitude 10) the medium one; weaker hits are silent.
		if(collision.impactForceSum.sqrMagnitude > 500)
		{
			
			var explosionSound = soundsBank != null ? soundsBank.getHeavyHit() : null;
			if (explosionSound != null)
			{
				// Each hit takes a source from the pool rather than using the engine's.
				var explosionSoundSource = audioSourcePool.getAudioSource();
				PrepareAudioSource(ref explosionSoundSource, false);

				SoundManager.Instance.Play3DSound(explosionSound, explosionSoundSource);
			}		
		}
		else if(collision.impactForceSum.sqrMagnitude > 100)
		{
			if(collision.impactForceSum.sqrMagnitude < 500)
			{
				var collisionSound = soundsBank != null ? soundsBank.getMediumHit() : null;
				
				if (collisionSound != null)
				{
					var collisionSoundSource = audioSourcePool.getAudioSource();
					PrepareAudioSource(ref collisionSoundSource, false);

					SoundManager.Instance.Play3DSound(collisionSound, collisionSoundSource);
				}
			}
		}
	}

	private void ChangeState(State _state)
	{
		currentState = _state;
	}

	private void OnRunningExit()
	{
		// The turn-off clip starts on the engine source first, so the check below leaves it
		// playing and stops only other engine clips.
		if (turnOffEngine!=null)
		{
			PrepareAudioSource(ref engineSoundSource, false);
			
			SoundManager.Instance.Play3DSound(turnOffEngine, engineSoundSource);
		}
		
		// The ambient source is dropped only if it still holds the ambient clip; OnRunningEnter
		// then fetches a fresh one.
		if (ambientSound!=null && ambientalSoundSource!=null && ambientalSoundSource.clip == ambientSound)
		{
			ambientalSoundSource.loop = false;
			ambientalSoundSource.Stop();
			
			ambientalSoundSource = null;
		}
		
		if(engineSoundSource != null && engineSoundSource.isPlaying && engineSoundSource.clip != turnOffEngine)
		{
			engineSoundSource.loop = false;
			engineSoundSource.Stop();
		}

		// Brakes the wheels so the car does not keep driving once the engine is off.
		Stop();

		if(directionArrow != null)
			directionArrow.ActivateDirectionArrow(false);
	}
	
	private void OnRunningEnter()
	{
		if(turnOnEngine != null){
			PrepareAudioSource(ref engineSoundSource, false);

			SoundManager.Instance.Play3DSound(turnOnEngine, engineSoundSource);
		}
		
		if(ambientSound!=null)
		{
			// Reuse the ambient source while it still carries the ambient clip; otherwise take one
			// from the pool.
			if(ambientalSoundSource==null || ambientalSoundSource.clip != ambientSound)
			{
				ambientalSoundSource = audioSourcePool.getAudioSource();
			}

			PrepareAudioSource(ref ambientalSoundSource, true);
			
			SoundManager.Instance.Play3DSound(ambientSound, ambientalSoundSource);
		}
	}
	
	private void OnRunningFixedUpdate()
	{
		// Local z of velocity is forward speed, negative when reversing; a curve value of 0.8 at
		// 10 m/s with torqueFactor 1 gives torqueModifier 0.8.
		torqueModifier = carSpecs.torqueCurve.Evaluate(cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z) * torqueFactor;
		
		// Back drive gets a quarter of the torque.
		if(usingBackDrive)
			torqueModifier *= 0.25f;
		
		switch(carSpecs.WheelDrive)
		{
		case CarSpecs.WheelDriveType.Front:
			// Drag acts only while all driven wheels are grounded and grows with forward speed
			// squared: coefficient 100 at 10 m/s gives 10000.
			if(Wheel_FL.isGrounded && Wheel_FR.isGrounded)
				dragForce = carSpecs.dragCoefficent * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z;
			else
				dragForce = 0;
			break;
			
		case CarSpecs.WheelDriveType.Rear:
			if(Wheel_RL.isGrounded && Wheel_RR.isGrounded)
				dragForce = carSpecs.dragCoefficent * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z;
			else
				dragForce = 0;
			break;
			
		case CarSpecs.WheelDriveType.All:
			if(Wheel_FL.isGrounded && Wheel_FR.isGrounded && Wheel_RL.isGrounded && Wheel_RR.isGrounded)
				dragForce = carSpecs.dragCoefficent * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z;
			else
				dragForce = 0;
			
			break;
		}

		forceOnJumps = Vector3.up;
				
		// Airborne when both front or both rear wheels leave the ground.
		if( ( !Wheel_FL.isGrounded && !Wheel_FR.isGrounded ) || ( !Wheel_RL.isGrounded && !Wheel_RR.isGrounded ) )
		{
			RaycastHit hit;
			float auxFactor = 0;
			
			// Jump force scales with height above whatever the downward ray hits: height minus
			// 1.6, clamped to 0..1, so 2.1 m gives 0.5 and -100 becomes -50 along up; a missed ray
			// gives no force.
			if(Physics.Raycast(cachedTransform.position, Vector3.down, out hit, Mathf.Infinity))
			{
				auxFactor = Mathf.Abs(cachedTransform.position.y - hit.point.y) - 1.6f;
				
				if(auxFactor < 0) auxFactor = 0;
				if(auxFactor > 1) auxFactor = 1;
			}
			
			forceOnJumps *= carSpecs.forceOnJumps * auxFactor;

			// Lerps toward a level rotation with the same heading, closing Time.deltaTime * 2 of
			// the gap each step.
			Vector3 newRotation = new Vector3(cachedTransform.forward.x, 0, cachedTransform.forward.z);
			newRotation.Normalize();
			
			cachedRigidbody.MoveRotation(Quaternion.Lerp(cachedRigidbody.transform.rotation, Quaternion.LookRotation(newRotation), Time.deltaTime * 2.0f));
		}
		else
		{
			forceOnJumps = Vector3.zero;
		}
		
		// Sign of forward speed makes drag oppose motion both forward and in reverse.
		cachedRigidbody.AddForce(-dragForce * cachedTransform.forward * Mathf.Sign(cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z) + forceOnJumps);
	}
	
	private void OnRunningUpdate()
	{
		// rpm / 60 * 360 * deltaTime is degrees this frame: 120 rpm over 0.02 s gives 14.4
		// degrees.
		WheelModelRL.Rotate(Vector3.right, (Wheel_RL.rpm / 60.0f) * 360.0f * Time.deltaTime);
		WheelModelRR.Rotate(Vector3.right, (Wheel_RR.rpm / 60.0f) * 360.0f * Time.deltaTime);

		wheelFLRotation = Mathf.Repeat(wheelFLRotation + Time.deltaTime * Wheel_FL.rpm * 360.0f / 60.0f, 360.0f);
		WheelModelFL.localRotation = Quaternion.Euler(wheelFLRotation, Wheel_FL.steerAngle, 0.0f);
		
		wheelFRRotation = Mathf.Repeat(wheelFRRotation + Time.deltaTime * Wheel_FR.rpm * 360.0f / 60.0f, 360.0f);
		WheelModelFR.localRotation = Quaternion.Euler(wheelFRRotation, Wheel_FR.steerAngle, 0.0f);
		
		RaycastHit hit;
		
		// The mesh sits one radius above a Default-layer hit within suspension plus radius, at
		// full suspension drop when nothing is hit, and 0.25 above the collider when it is
		// disabled.
		if(Wheel_FL.enabled)
		{
			if(Physics.Raycast(Wheel_FL.transform.position, -Wheel_FL.transform.up, out hit, 
				Wheel_FL.suspensionDistance + Wheel_FL.radius, 1 << LayerMask.NameToLayer("Default")))
			{
				WheelModelFL.position = hit.point + Wheel_FL.transform.up * Wheel_FL.radius;
			}
			else
			{
				WheelModelFL.position = Wheel_FL.transform.position - Wheel_FL.transform.up * Wheel_FL.suspensionDistance;
			}
		}
		else
		{
			WheelModelFL.position = Wheel_FL.transform.position + Vector3.up * 0.25f;
		}
		
		if(Wheel_FR.enabled)
		{
			if(Physics.Raycast(Wheel_FR.transform.position, -Wheel_FR.transform.up, out hit, 
				Wheel_FR.suspensionDistance + Wheel_FR.radius, 1 << LayerMask.NameToLayer("Default")) 
				&& Wheel_FR.enabled)
			{
				WheelModelFR.position = hit.point + Wheel_FR.transform.up * Wheel_FR.radius;
			}
			else
			{
				WheelModelFR.position = Wheel_FR.transform.position - Wheel_FR.transform.up * Wheel_FR.suspensionDistance;
			}
		}
		else
		{
			WheelModelFR.position = Wheel_FR.transform.position + Vector3.up * 0.25f;
		}
	
		if(Wheel_RL.enabled)
		{
			if(Physics.Raycast(Wheel_RL.transform.position, -Wheel_RL.transform.up, out hit, 
				Wheel_RL.suspensionDistance + Wheel_RL.radius, 1 << LayerMask.NameToLayer("Default")) 
				&& Wheel_RL.enabled)
			{
				WheelModelRL.position = hit.point + Wheel_RL.transform.up * Wheel_RL.radius;
			}
			else
			{
				WheelModelRL.position = Wheel_RL.transform.position - Wheel_RL.transform.up * Wheel_RL.suspensionDistance;
				
			}
		}
		else
		{
			WheelModelRL.position = Wheel_RL.transform.position + Vector3.up * 0.25f;
		}
		if(Wheel_RR.enabled)
		{	
			if(Physics.Raycast(Wheel_RR.transform.position, -Wheel_RR.transform.up, out hit, 
				Wheel_RR.suspensionDistance + Wheel_RR.radius, 1 << LayerMask.NameToLayer("Default")) 
				&& Wheel_RR.enabled)
			{
				WheelModelRR.position = hit.point + Wheel_RR.transform.up * Wheel_RR.radius;
			}
			else
			{
				WheelModelRR.position = Wheel_RR.transform.position - Wheel_RR.transform.up * Wheel_RR.suspensionDistance;			
			}		
		}

		else
		{
			WheelModelRR.position = Wheel_RR.transform.position + Vector3.up * 0.25f;
		}

		if(cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z > minSpeed)
		{
			// Restart the throttle loop when another clip is loaded or it stopped; that frame
			// skips pitch and resets the gear.
			if(engineSoundSource.clip != engineThrotle || !engineSoundSource.isPlaying){
				PrepareAudioSource(ref engineSoundSource, true);
				
				SoundManager.Instance.Play3DSound(engineThrotle, engineSoundSource);		

				currentGear = 0;

			}else if(engineSoundSource.clip == engineThrotle){
				// the last value is the max velocity m/s for the current motor (when the motor is almost to be changed).
				float gear = carSpecs.torqueCurve[carSpecs.torqueCurve.keys.Length-1].time/maxGear;
				int tmpGear = (int) (cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z/gear);

				tmpGear = tmpGear<maxGear?tmpGear:maxGear-1;

				bool newGear = false;

				if(currentGear != tmpGear)
				{
					currentGear = tmpGear;
					newGear = true;
				}

				// Speeds past top speed use top minus 0.1 so the in-band fraction stays just under
				// 1 instead of wrapping to 0.
				float tmpSpeed = cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z > carSpecs.torqueCurve[carSpecs.torqueCurve.keys.Length-1].time? carSpecs.torqueCurve[carSpecs.torqueCurve.keys.Length-1].time-0.1f:cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z;
				// Fraction through the current band: 23 m/s in 10 m/s bands gives 0.3; exactly on
				// a band edge gives 0, which is replaced by 1.
				float modulesValueOfSpeed = tmpSpeed%gear/gear;

				modulesValueOfSpeed = modulesValueOfSpeed>0?modulesValueOfSpeed:1;

				if(!allowChangeGear)
				{
					// Without the joystick held, pitch follows the overall fraction of top speed
					// capped at 1, so 23 of 50 gives 0.46.
					modulesValueOfSpeed = cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z/carSpecs.torqueCurve[carSpecs.torqueCurve.keys.Length-1].time;
					modulesValueOfSpeed = modulesValueOfSpeed>1?1:modulesValueOfSpeed;
				}

				// Linear blend from minPitch to maxPitch: 0.3 gives 0.7 * 0.7 + 1.5 * 0.3 = 0.94.
				float pitch = minPitch*(1-modulesValueOfSpeed)+maxPitch*modulesValueOfSpeed;
				
				if(newGear && allowChangeGear){
					engineSoundSource.PlayOneShot(engineClutch);

					newGear = false;
				}

				pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

				engineSoundSource.pitch = pitch;
			}
		}
		else if(engineSoundSource.clip != engineIdle)
		{
			PrepareAudioSource(ref engineSoundSource, true);

			SoundManager.Instance.Play3DSound(engineIdle, engineSoundSource);
		}

		// Near standstill, raise sideways stiffness to 5 on all wheels, but only while wheel 0's
		// stiffness is below 1, so it is rewritten once until the joystick restores the defaults.
		if(cachedRigidbody.velocity.sqrMagnitude < MIN_RIGIDBODY_VELOCITY)
		{
			if(wheelColliders[0].sidewaysFriction.stiffness < 1.0f)
			{
				foreach(WheelCollider wc in wheelColliders)
				{
					// A new curve copies the slip and value points; only stiffness changes.
					WheelFrictionCurve fc = new WheelFrictionCurve();
					
					fc.asymptoteSlip 	= wc.sidewaysFriction.asymptoteSlip;
					fc.asymptoteValue 	= wc.sidewaysFriction.asymptoteValue;
					fc.extremumSlip 	= wc.sidewaysFriction.extremumSlip;
					fc.extremumValue 	= wc.sidewaysFriction.extremumValue;
					fc.stiffness 		= 5.0f;
					
					wc.sidewaysFriction = fc;
				}
			}
		}
	}
	
	/// <summary>
	/// Turns a joystick offset into camera-relative steering and throttle: x and y become a world
	/// XZ direction rotated by the main camera's yaw, and the signed angle from flat forward, after
	/// dead zones, goes to Steer.
	/// </summary>
	public void onJoystickMove(Vector3 _direction, float movementSphereRadius)
	{
		allowChangeGear = true;

		foreach(WheelCollider wc in wheelColliders)
		{
			// Undoes the low-speed stiffening from OnRunningUpdate.
			wc.sidewaysFriction = defaultFrictionFactor;
		}
		
		Vector3 forward = new Vector3(cachedTransform.forward.x, 0, cachedTransform.forward.z);
		forward.Normalize();
		
		Vector3 turnTo = new Vector3(_direction.x, 0, _direction.y);
		
		float speedMultiplier = 1.0f;
		
		if(!this.digitalAcceleration)
		{
			// Squared fraction of the radius: half the radius gives 0.25 throttle.
			speedMultiplier = Mathf.Pow(_direction.magnitude/movementSphereRadius,2);
		}
		
		turnTo = Quaternion.AngleAxis(Camera.main.transform.rotation.eulerAngles.y, Vector3.up) * turnTo;
		turnTo.Normalize();
		
		float angleToTurn = Vector3.Angle(turnTo, forward);
		
		Vector3 Perp = Vector3.Cross(turnTo.normalized, forward);
		
		// A cross product with sine under about 0.14 means within roughly 8 degrees of straight
		// ahead or straight behind, so no steering; otherwise positive y flips the angle negative.
		if(Perp.sqrMagnitude < 0.02)
		{
			angleToTurn = 0;
		}
		else if(Perp.y > 0)
		{
			angleToTurn *= -1;
		}	
		
		if(Mathf.Abs(angleToTurn) < steerDeathZone)
		{
			angleToTurn = 0;
		}
		
		Steer(angleToTurn, turnTo, false);
		Accelerate(speedMultiplier);

		if(directionArrow != null)
		{
			directionArrow.ActivateDirectionArrow(true);
			directionArrow.SetDirectionArrowParameters(turnTo, speedMultiplier);
		}
	}
	
	/// <summary>
	/// Ends joystick driving: Stop brakes, and pitch no longer cycles per gear.
	/// </summary>
	public void onJoystickRelease(Vector3 _direction)
	{
		allowChangeGear = false;
	
		Stop();

		if(directionArrow != null)
		{
			directionArrow.ActivateDirectionArrow(false);
		}
	}
	
	public void Steer(float degrees, Vector3 turnTo, bool inverse)
	{
		// Linear in forward speed: 1 at standstill, 0.75 at 30 m/s and 0.5 at 60 m/s with the
		// defaults, while reversing raises it above 1 (1.25 at -30 m/s).
		steerModifier = (carSpecs.maxSteerAnlgleMultiplier - 1) * (cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z - carSpecs.speedToMaxAngleMultiplier) / carSpecs.speedToMaxAngleMultiplier + carSpecs.maxSteerAnlgleMultiplier;
		
		// Clamped before scaling, so the wheel angle never exceeds maxSteerAngle times
		// steerModifier.
		if (degrees > carSpecs.maxSteerAngle) degrees = carSpecs.maxSteerAngle;
		if (degrees < -carSpecs.maxSteerAngle) degrees = -carSpecs.maxSteerAngle;
		
		Wheel_FR.steerAngle = degrees * steerModifier;
		Wheel_FL.steerAngle = degrees * steerModifier;
		
		Vector3 referenceVector = new Vector3(0, cachedTransform.forward.y, 0);
		Vector3 tmpForward = new Vector3(cachedTransform.forward.x, cachedTransform.forward.y, cachedTransform.forward.z);
		
		referenceVector.Normalize();
		
		float angleToVerticalRef = Vector3.Angle(tmpForward, referenceVector);
		
		// Fake-turn torque: spring times the signed flat angle between forward and turnTo, minus
		// damping times angular velocity, rotating the body toward the target heading.
		if(angleToVerticalRef > minVerticalRotationAngle)
		{
			Vector3 turnToVec = new Vector3(turnTo.x, 0, turnTo.z);
			Vector3 forwardVec = new Vector3(cachedTransform.forward.x, 0, cachedTransform.forward.z);
			
			turnToVec.Normalize();
						
			float tmpAngle = Vector3.Angle(forwardVec, turnToVec);
			
			if(Vector3.Cross(forwardVec, turnToVec).y > 0)
				tmpAngle *= -1;
				
			cachedRigidbody.AddTorque(	-Vector3.up * carSpecs.fakeTurnSpring * tmpAngle - carSpecs.fakeTurnDamping * cachedRigidbody.angularVelocity);
			
			Debug.DrawLine(cachedTransform.position, cachedTransform.position + turnTo, Color.red);
		}	
	}
	
	/// <summary>
	/// Releases every brake, then sets motor torque on the driven axle only: torque × axle
	/// multiplier × input × torqueModifier, so 1000 × 1 × 0.5 × 0.8 = 400; undriven wheels keep
	/// their previous torque.
	/// </summary>
	public void Accelerate(float accelerationMultiplier)
	{
		foreach(WheelCollider wc in wheelColliders)
		{
			wc.brakeTorque = 0;
		}
		
		if(carSpecs.WheelDrive == CarSpecs.WheelDriveType.Front || carSpecs.WheelDrive == CarSpecs.WheelDriveType.All)
		{
			Wheel_FR.motorTorque = carSpecs.torque * carSpecs.FrontTorqueMultiplier * accelerationMultiplier * torqueModifier;
			Wheel_FL.motorTorque = carSpecs.torque * carSpecs.FrontTorqueMultiplier * accelerationMultiplier * torqueModifier;
		}
		
		if(carSpecs.WheelDrive == CarSpecs.WheelDriveType.Rear || carSpecs.WheelDrive == CarSpecs.WheelDriveType.All)
		{
			Wheel_RL.motorTorque = carSpecs.torque * carSpecs.RearTorqueMultiplier * accelerationMultiplier * torqueModifier;
			Wheel_RR.motorTorque = carSpecs.torque * carSpecs.RearTorqueMultiplier * accelerationMultiplier * torqueModifier;
		}
	}
	
	/// <summary>
	/// Cuts motor torque and steering and applies engine braking with the rear scaled down (150
	/// front, 75 rear by default), then zeroes the front meshes' yaw.
	/// </summary>
	public void Stop()
	{
		Wheel_FL.motorTorque = 0;
		Wheel_FL.steerAngle = 0;
		Wheel_FL.brakeTorque = carSpecs.engineBrake;
		
		Wheel_FR.motorTorque = 0;
		Wheel_FR.steerAngle = 0;
		Wheel_FR.brakeTorque = carSpecs.engineBrake;
		
		Wheel_RL.motorTorque = 0;
		Wheel_RL.steerAngle = 0;
		Wheel_RL.brakeTorque = carSpecs.engineBrake * carSpecs.rearBrakeMultiplier;
		
		Wheel_RR.motorTorque = 0;
		Wheel_RR.steerAngle = 0;
		Wheel_RR.brakeTorque = carSpecs.engineBrake * carSpecs.rearBrakeMultiplier;
		
		WheelModelFL.localEulerAngles = new Vector3(WheelModelFL.localEulerAngles.x, 0, WheelModelFL.localEulerAngles.z);
		WheelModelFR.localEulerAngles = new Vector3(WheelModelFL.localEulerAngles.x, 0, WheelModelFL.localEulerAngles.z);
	}
	
	/**
	 * Turn the engine on or off. Bool value necessary. 
	 * Turn on: Starts the car with the engine sound. 
	 * Turn off: Turn off the car,  the user cant accelerate again because the enginge is off. 
	 */
	public void TurnEngine(bool _on)
	{
		// Only records the new state; Update runs the enter or exit handlers on the next frame.
		if(_on)
		{
			ChangeState(State.Running);
		}
		else
		{
			ChangeState(State.None);
		}
	}
	
	/**
	 * Method to calculate the body/engine pitch based on the speed and also max/min speed and pitch. 
	 */
	private float VelocityPitch()
	{
		float pitch = (((Mathf.Abs(cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z-minSpeed)) * ((maxPitch-minPitch)/ (maxPitchAtVelocity-minPitch)))+minPitch) - (currentGear) * 0.5f;
		return pitch;
	}
	
	/**
	 * Method to prepare the AudioSource prefab with the necessary params to play correctly. 
	 */
	public void PrepareAudioSource(ref AudioSource _source, bool _loop)
	{
		_source.playOnAwake = false;
		_source.loop = _loop;
		// Pitch goes back to 1 so a reused engine source does not keep the last throttle pitch.
		_source.pitch = 1;
		// Linear falloff between soundRollOffMinDistance and soundRollOffMaxDistance, 50 and 250
		// by default.
		_source.rolloffMode = AudioRolloffMode.Linear;
		
		_source.minDistance = soundRollOffMinDistance;
		_source.maxDistance = soundRollOffMaxDistance;
	}
	
	/// <summary>
	/// Runs as a coroutine; it multiplies torque only when no boost is active (1000 becomes 2000
	/// with the default multiplier), and every call sets torque back to originalTorqueValue after
	/// turboDuration seconds.
	/// </summary>
	public IEnumerator TurboBoost()
	{
		if(!turboIsEnabled)
		{
			carSpecs.torque *= carSpecs.turboMultiplier;
			turboIsEnabled = true;

			if(engineTurbo != null)
			{
				var turboSoundSource = audioSourcePool.getAudioSource();
				PrepareAudioSource(ref turboSoundSource, false);
				
				SoundManager.Instance.Play3DSound(engineTurbo, turboSoundSource);	
			}
		}
		
		yield return new WaitForSeconds(carSpecs.turboDuration);
	
		carSpecs.torque = originalTorqueValue;	
		turboIsEnabled = false;
	}
	
	public void ResetAt(Vector3 _position, Quaternion _orientation)
	{
		// Velocities are cleared and the body is kinematic while the transform is set, then
		// dynamic again; Stop then brakes the wheels.
		cachedRigidbody.velocity = Vector3.zero;
		cachedRigidbody.angularVelocity = Vector3.zero;
		cachedRigidbody.isKinematic = true;
		
		cachedTransform.position = _position;
		cachedTransform.rotation = _orientation;
		
		cachedRigidbody.isKinematic = false;
		
		Stop();
	}
	
	protected void resetCenterOfMass()
	{
		// Reapplies the COG offset set in Awake.
		cachedRigidbody.centerOfMass = COG.localPosition;
	}
}
