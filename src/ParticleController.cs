/*
 * Drives a set of ParticleEmitter entries, each described by a ParticleEmiterHandler, through
 * delayed and timed emission, optional repeats and optional spawned objects. It switches the whole
 * object off once every emitter is disabled. Activate stops all coroutines and starts
 * ActivateChild for each entry. ActivateChild emits, waits, launches the spawned objects, then
 * hands off to CheckChildToDeactivate. That method polls every 0.2 s until the emitter has no live
 * particles, then repeats the entry or disables it. DeactivateChild is the common end point: when
 * all emitters are off it stops coroutines, calls Finished and deactivates the hierarchy.
 */
using UnityEngine;
using System.Collections;

public class ParticleController : MonoBehaviour {
	private static float particleOffCheckTime			= 0.2f;
	
	[System.Serializable]
	public class ParticleEmiterHandler
	{
		public string name;
		public ParticleEmitter particleSystem;
		public bool oneShot;
		public bool doesAnimate;
		public float initTime;
		public float timeActive;
		public bool repeatable;
		/// <summary>
		/// With repeatable set, zero means repeat without limit. Otherwise currentRepetitions
		/// counts down from this value.
		/// </summary>
		public int numberOfRepetitions;
		public float timeOff;
		public GameObject optionalObjectToInstantiate;
		public int numberOfObjectsToInstantiate;
		public Vector3 worldForce;
		public Vector3 randomForce;
		public GameObject[] instantiatedObjects;
		
		[HideInInspector]
		public int currentRepetitions;
	}
	
	
	public ParticleEmiterHandler[] particlesSystem;
	
	public bool destructOnFinish			= false;
	public bool launchOnStart				= false;
	public bool isActive					= false;
	public int poolSize						= 1;
	
	private bool alreadyLaunched			= false;
	
	public bool IsOneShot()
	{
	
		for (int i= 0; i < particlesSystem.Length; i++)
		{
			if (!particlesSystem[i].oneShot) 
			{
				return false;
			}
		}
		return true;
	}
	
	void Awake () 
	{

		for (int i= 0; i < particlesSystem.Length; i++)
		{
			// The repeat counter is reset here and each emitter is switched off before the initial
			// Activate call.
			particlesSystem[i].currentRepetitions= particlesSystem[i].numberOfRepetitions;
			DeactivateChild(i);
			
			if (particlesSystem[i].numberOfObjectsToInstantiate > 0 && particlesSystem[i].optionalObjectToInstantiate != null)
			{			
				InstantiateSubObjects(i);
			}
		}

		if (launchOnStart) 
		{
			Activate (true);
		} 
		else 
		{
			// Activate(false) hides the object until it is launched. On the Awake pass, Finished
			// does not destroy it, because alreadyLaunched is still false.
			Activate (false);
		}
	}
	
	void InstantiateSubObjects(int _arrayIndex)
	{
		// An existing array is reused. Each slot's old object is destroyed and replaced by a new
		// clone at this object's position.
		if ( particlesSystem[_arrayIndex].instantiatedObjects.Length == 0 ) { particlesSystem[_arrayIndex].instantiatedObjects = new GameObject[particlesSystem[_arrayIndex].numberOfObjectsToInstantiate]; }
		
		for (int i= 0; i < particlesSystem[_arrayIndex].numberOfObjectsToInstantiate; i++)
		{
			if (particlesSystem[_arrayIndex].instantiatedObjects[i] != null)
			{
				Destroy (particlesSystem[_arrayIndex].instantiatedObjects[i]);
			}
			particlesSystem[_arrayIndex].instantiatedObjects[i] = Instantiate(particlesSystem[_arrayIndex].optionalObjectToInstantiate,transform.position ,Quaternion.identity) as GameObject;
		}
	
	}
	
	IEnumerator ActivateChild(int childIndex, bool isRepeating)
	{

		// An initTime of zero or less starts emission in the same frame as the call.
		if (particlesSystem[childIndex].initTime > 0)
		{
			yield return new WaitForSeconds(particlesSystem[childIndex].initTime);
		}
		
		if (particlesSystem[childIndex].doesAnimate)
		{
			particlesSystem[childIndex].particleSystem.gameObject.GetComponent<Animation>().Play();
		}
		 
		// A one-shot entry emits a single burst and turns continuous emission off after
		// timeActive. Otherwise emission runs continuously. A timeActive of zero or less leaves it
		// running, so the poll below keeps going while particles are produced.
		if (particlesSystem[childIndex].oneShot)
		{
			particlesSystem[childIndex].particleSystem.enabled= true;
			particlesSystem[childIndex].particleSystem.Emit();
			yield return new WaitForSeconds(particlesSystem[childIndex].timeActive);
			particlesSystem[childIndex].particleSystem.emit = false;
		}
		else
		{
			particlesSystem[childIndex].particleSystem.enabled= true;
			particlesSystem[childIndex].particleSystem.emit = true;
			
			if (particlesSystem[childIndex].timeActive > 0)
			{
				yield return new WaitForSeconds(particlesSystem[childIndex].timeActive);

				particlesSystem[childIndex].particleSystem.emit = false;
			}
		}

		if (particlesSystem[childIndex].numberOfObjectsToInstantiate > 0 && particlesSystem[childIndex].optionalObjectToInstantiate != null)
		{

			// If any spawned object has been destroyed, the whole set is rebuilt once before
			// launch.
			foreach(GameObject o in particlesSystem[childIndex].instantiatedObjects) { if (o == null) { InstantiateSubObjects(childIndex); Debug.LogWarning("You are trying to instantiate an object that is not there and it should be. I instantiate it for you again, but check the objects to see if there is some Autodestruct option on them"); break; } }
			
			foreach (GameObject go in particlesSystem[childIndex].instantiatedObjects)
			{
				go.transform.position = particlesSystem[childIndex].particleSystem.transform.position;
				go.active = true;
				ParticleController pc = go.GetComponent<ParticleController>();
				if (pc != null)
				{
					pc.Activate(true);
				}
				if (go.GetComponent<Rigidbody>() != null)
				{
					// Velocity is zeroed so a reused object does not keep earlier motion. The
					// impulse is worldForce plus a uniform per-axis offset within ±randomForce.
					// For example, worldForce (0,5,0) and randomForce (1,0,0) give x between -1
					// and 1, y of 5 and z of 0.
					go.GetComponent<Rigidbody>().velocity = Vector3.zero;
					Vector3 randomForce= new Vector3(particlesSystem[childIndex].worldForce.x + Random.Range(-particlesSystem[childIndex].randomForce.x, particlesSystem[childIndex].randomForce.x),
						particlesSystem[childIndex].worldForce.y + Random.Range(-particlesSystem[childIndex].randomForce.y, particlesSystem[childIndex].randomForce.y),
					    particlesSystem[childIndex].worldForce.z + Random.Range(-particlesSystem[childIndex].randomForce.z, particlesSystem[childIndex].randomForce.z));
					go.GetComponent<Rigidbody>().AddForce(randomForce, ForceMode.Impulse);
				}
			}
		}
		StartCoroutine(CheckChildToDeactivate(childIndex));
	}

	IEnumerator CheckChildToDeactivate(int childIndex)
	{
		// Each call waits 0.2 s and either acts on an empty emitter or starts itself again,
		// forming a polling chain.
		yield return new WaitForSeconds(particleOffCheckTime);

		if (particlesSystem != null && particlesSystem[childIndex] != null && particlesSystem[childIndex].particleSystem != null && particlesSystem[childIndex].particleSystem.particleCount <= 0)
		{
			if (particlesSystem[childIndex].repeatable)
			{
				if (particlesSystem[childIndex].currentRepetitions > 0 || particlesSystem[childIndex].numberOfRepetitions == 0)
				{
					// The timeOff wait happens before the entry restarts, giving the pause between
					// repetitions.
					particlesSystem[childIndex].currentRepetitions--;
					yield return new WaitForSeconds(particlesSystem[childIndex].timeOff);
					StartCoroutine(ActivateChild(childIndex,false));
				}
			}

			if (!(particlesSystem[childIndex].repeatable) || (particlesSystem[childIndex].repeatable && particlesSystem[childIndex].currentRepetitions == 0))
			{
				DeactivateChild(childIndex);
			}
		}
		else
		{
			StartCoroutine(CheckChildToDeactivate(childIndex));
		}

	}

	private void DeactivateChild(int childIndex)
	{
		particlesSystem[childIndex].particleSystem.enabled= false;

		// Only entries with an emitter are counted, so the object shuts down only when every
		// listed emitter is disabled.
		int notActive= 0;

		for (int i= 0; i < particlesSystem.Length; i++)
		{
			if (particlesSystem[i] != null && particlesSystem[i].particleSystem != null)
			{
				if (particlesSystem[i].particleSystem.enabled == false)
				{
					notActive++;
				}
			}
		}
		if (notActive == particlesSystem.Length)
		{
			// StopAllCoroutines also ends the chains of the other entries and any coroutine that
			// called this method.
			StopAllCoroutines();
		
			isActive= false;

			Finished();

			gameObject.SetActiveRecursively(false);
		}
	}

	public void Activate(bool active)
	{

		// Stopping coroutines first drops pending timers from an earlier launch. isActive is what
		// pools check to find a free instance.
		StopAllCoroutines();

		isActive = active;
		gameObject.active= active;
		
		for (int i= 0; i < particlesSystem.Length; i++)
		{
			particlesSystem[i].particleSystem.gameObject.active = active;
			particlesSystem[i].particleSystem.ClearParticles();
			
			if (active) 
			{
				StartCoroutine(ActivateChild(i, false));
				alreadyLaunched = true;
			}
		}
	}
	
	public void Pause()
	{
		// Pause and Resume only toggle the emitters. Running coroutines and their timers keep
		// going.
		for (int i= 0; i < particlesSystem.Length; i++)
		{
			particlesSystem[i].particleSystem.enabled = false;
		}
	}
	
	public void Resume()
	{
		for (int i= 0; i < particlesSystem.Length; i++)
		{
			particlesSystem[i].particleSystem.enabled = true;
		}
	}
	
	public void Finished()
	{
		// The object is destroyed only after it has been launched at least once, is inactive, and
		// has destructOnFinish set.
		if (alreadyLaunched && !isActive && destructOnFinish) 
		{
			print ("DESTROY " + gameObject.name);
			Destroy (gameObject);
		}
	}
	
	/// <summary>
	/// Emits one burst per emitter with continuous emission off, then polls as usual. Unlike
	/// Activate, it neither stops running coroutines nor sets isActive.
	/// </summary>
	public void Emit()
	{
		gameObject.active = true;

		for (int i= 0; i < particlesSystem.Length; i++)
		{
			particlesSystem[i].particleSystem.gameObject.active = true;	
			particlesSystem[i].particleSystem.enabled = true;
			particlesSystem[i].particleSystem.emit = false;
			particlesSystem[i].particleSystem.Emit();
			StartCoroutine(CheckChildToDeactivate(i));
		}
	}

}
