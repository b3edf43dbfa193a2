/*
 * Pools ParticleSystem prefabs by name and plays a pooled copy at a given position and rotation.
 * Register creates a pool of clones under this transform when the prefab's PoolableParticleSystem
 * asks for a positive size. Because the pool reuses its oldest element when none is free, a
 * request for a registered name always gets a system. Update deactivates each pooled object that
 * is active but no longer playing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleControllerShuriken : MonoBehaviour {

	private List<Pool<PoolableParticleSystem>> particleSystemPool = new List<Pool<PoolableParticleSystem>>();

	public void Register(ParticleSystem particles) 
	{
		// Check if the list already contains the new particle
		foreach (var pool in particleSystemPool) 
		{
			// Names are the pool keys, so a second system with the same name is not registered
			// again.
			if (pool.Name == particles.name) 
			{
				return;
			}
		}
		
		// Check if this particle system can be logged in the pool
		PoolableParticleSystem particleComponent = particles.GetComponent<PoolableParticleSystem>();
		if (particleComponent.GetPoolSize() > 0) 
		{
			Pool<PoolableParticleSystem> pool = new Pool<PoolableParticleSystem>(particleComponent.GetPoolSize(), particles.gameObject, transform, particles.name, true);
			particleSystemPool.Add(pool);
		}
	}
	
	public ParticleSystem GetParticles(ParticleSystem particles)
	{
		foreach (Pool<PoolableParticleSystem> pool in particleSystemPool) 
		{
			if (pool.Name == particles.name) 
			{
				PoolableParticleSystem p = pool.getAvailable();
				// Locking keeps getAvailable from choosing this element until Release is called.
				// PlayParticlesAt does not lock, so its elements remain available.
				p.Lock();
				return p.GetComponent<ParticleSystem>();
			}
		}
		return null;
    }
	
	public void PlayParticlesAt(ParticleSystem particles, Vector3 _position)
	{
		PlayParticlesAt(particles, _position, Quaternion.identity);
	}
	
	public void PlayParticlesAt(ParticleSystem particles, Vector3 _position, Quaternion _rotation)
	{
		foreach (Pool<PoolableParticleSystem> pool in particleSystemPool) 
		{
			if (pool.Name == particles.name) 
			{
				ParticleSystem p = pool.getAvailable().GetComponent<ParticleSystem>();
				p.transform.position = _position;
				p.transform.rotation = _rotation;
				// Switching the hierarchy off and back on restarts it before Play, even if the
				// element was still in use.
				p.gameObject.SetActiveRecursively(false);
				p.gameObject.SetActiveRecursively(true);
				p.Play();
				break;
			}
		}
    }
	
	void Update () 
	{
		foreach (Pool<PoolableParticleSystem> pool in particleSystemPool) 
		{
			for (int i = 0; i < pool.Count; i++) 
			{
				PoolableParticleSystem p = pool[i];
				if (p.IsActive() && !p.IsPlaying()) 
				{
					p.gameObject.SetActiveRecursively(false);
				}
			}
        }
	}
}
