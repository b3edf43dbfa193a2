/*
 * A pooled rocket that flies straight until it passes its range or touches a trigger, then
 * explodes. The explosion damages every Damageable on the Enemy or Damageable layers within
 * radius. Init sets its stats, registers the explosion effect and hides it, and Reset launches it
 * from a position and direction.
 */
using UnityEngine;

public class Rocket : Shot {
    public ParticleSystem explosionPrefab;
    public AudioClip explosionAudioClip;
    ParticleSystem trailParticles;
    Vector3 initialPosition, direction;
    float velocity, range, radius, damage;

    void Update () {
        cachedTransform.position += direction * velocity * Time.deltaTime;
        float shotRange = (transform.position - initialPosition).magnitude;
        if (shotRange > range)
        {
            gameObject.SetActiveRecursively(false);
        }
    }
    public void Init(float _range, float _velocity, float _damage, float _radius)
    {
        velocity = _velocity;
        range = _range;
        radius = _radius;
        damage = _damage;
        initialPosition = transform.position;
        GetComponent<Collider>().enabled = false;

        if (particleController != null) {
            particleController.Register(explosionPrefab);
        }
        // Init requires a child named RocketTrail that carries a ParticleSystem.
        trailParticles = transform.FindChild("RocketTrail").GetComponent<ParticleSystem>();

        gameObject.SetActiveRecursively(false);
    }

    public void Reset(Vector3 _position, Vector3 _direction)
    {
        // Clearing the trail first keeps particles from the previous flight from showing at the
        // new launch point.
        trailParticles.Clear();
        initialPosition = _position;
        direction = _direction;

        transform.position = _position;
        transform.rotation = Quaternion.LookRotation(_direction);

        GetComponent<Collider>().enabled = true;
        gameObject.SetActiveRecursively(true);
    }

    void OnTriggerEnter(Collider _collider)
    {
        SoundManager.Instance.Play2DSound(explosionAudioClip);
        gameObject.active = false;

        // Stop(true) also stops any child particle systems.
        trailParticles.Stop(true);

        int GO_LAYER_MASK = (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("Damageable"));
        // Splash damage: every matching collider within radius of the impact point takes damage at
        // its own position, whichever collider triggered the explosion.
        Collider[] cols = Physics.OverlapSphere(transform.position, radius, GO_LAYER_MASK);
        for(int i = 0; i < cols.Length; i++){
            GameObject go = cols[i].gameObject;
            Damageable damageable = go.GetComponent<Damageable>();
            if (damageable != null)
            {
                damageable.DoDamage(damage, damageable.transform.position, true, true, Data.Id.RocketLauncher, true);
            }
        }
        
        if (particleController != null) {
            // The explosion effect plays at the impact point only if a ParticleControllerShuriken
            // was found.
            particleController.PlayParticlesAt(explosionPrefab, cachedTransform.position);
        }
    }
}
