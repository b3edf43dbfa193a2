/*
 * Keeps a static list of named pools of ParticleController clones, one pool per prefab name, and
 * launches a free clone at a position on request. RegisterParticles builds a pool the first time a
 * name is seen. The pool has one clone when every emitter of the prefab is one-shot and poolSize
 * clones otherwise. Clones start deactivated, optionally parented under a root, and count as free
 * while their isActive flag is false.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleControllerPool {
	private ParticleController[] pool;
	private string name;
	private static List<ParticleControllerPool> instance= null;

	private ParticleControllerPool(string _name, int maxElems, GameObject _particles, GameObject parent)
	{
		name= _name;
		pool= new ParticleController[maxElems];
		for (int i= 0; i < pool.Length; i++) 
		{
			ParticleController clonedElem= (Object.Instantiate(_particles, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<ParticleController>();
			pool[i]= clonedElem;
			pool[i].Activate(false);
			if (parent != null)
			{
				pool[i].transform.parent= parent.transform;
			}
		}

	}

	public static void RegisterParticles(GameObject _particlePrefab, GameObject _root)
	{
		if (instance == null)
		{
			instance= new List<ParticleControllerPool>();
		}

		for (int i= 0; i < instance.Count; i++)
		{
			// A name already registered is ignored, so a second prefab with the same name shares
			// the first pool.
			if (instance[i].name == _particlePrefab.name)
			{
				return;
			}
		}

		ParticleController pc= _particlePrefab.GetComponent<ParticleController>();
		// A prefab without a ParticleController is skipped without any message.
		if (pc != null)
		{
			int poolSize= (pc.IsOneShot())?1:pc.poolSize;
			ParticleControllerPool pool= new ParticleControllerPool(_particlePrefab.name, poolSize, _particlePrefab, _root);
			instance.Add(pool);
		}
	}
	
	public static void Clear()
	{
		if (instance != null)
		{
			// Only the list references are dropped. The cloned GameObjects stay in the scene.
			instance.Clear();
		}
	}

	public static void RemoveParticles(string _name)
	{

		if (instance != null)
		{
			for (int i= 0; i < instance.Count; i++)
			{
				if (instance[i].name == _name)
				{
					instance.Remove(instance[i]);
					return;
				}
			}
		}
	}

	public static ParticleController GetParticle(string _name)
	{
		
		// Returns the first inactive clone of the named pool. Returns null when all clones are
		// busy or the name is unknown.
		for (int i= 0; i < instance.Count; i++)
		{
			if (instance[i].name == _name)
			{
				ParticleControllerPool pool= instance[i];
				for (int j= 0; j < pool.pool.Length; j++) 
				{
					if (!pool.pool[j].isActive)
					{
						return pool.pool[j];
					}
				}
			}
		}
			
		return null;
	}

	public static void LaunchParticles(string _name, Vector3 _position)
	{
		for (int i= 0; i < instance.Count; i++)
		{
			if (instance[i].name == _name)
			{
				ParticleControllerPool pool= instance[i];

				for (int j= 0; j < pool.pool.Length; j++) 
				{
					// A one-shot prefab always uses its first clone and re-emits it even while
					// active. Other prefabs need an inactive clone, and nothing happens if none is
					// free.
					if (pool.pool[j].IsOneShot())
					{
						pool.pool[j].transform.position= _position;
						pool.pool[j].Emit();
						return;
					}
					else
					{
						if (!pool.pool[j].isActive)
						{
							pool.pool[j].transform.position= _position;
							pool.pool[j].Activate(true);
							return;
						}
					}
				}
			}
		}
	}
	
	public static void LaunchParticles(string _name, Vector3 _position, Transform _transform)
	{
		for (int i= 0; i < instance.Count; i++)
		{
			if (instance[i].name == _name)
			{
				ParticleControllerPool pool= instance[i];
				for (int j= 0; j < pool.pool.Length; j++) 
				{
					if (!pool.pool[j].isActive)
					{
						pool.pool[j].transform.position= _position;
						// This overload also reparents the clone under the given transform. It
						// always requires an inactive clone, even for one-shot prefabs.
						pool.pool[j].transform.parent= _transform;
						pool.pool[j].Activate(true);
						return;
					}
				}
			}
		}
	}

}
