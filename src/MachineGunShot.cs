/*
 * A pooled bullet that flies straight until it passes its range or touches any trigger, then hides
 * itself. It deals damage only to Damageable objects on the Enemy or Damageable layers.
 */
using UnityEngine;

public class MachineGunShot : Shot{
    Vector3 initialPosition, direction;
    float velocity, damage, range;

    void Update () {
        cachedTransform.position += direction * velocity * Time.deltaTime;
        float shotRange = (cachedTransform.position - initialPosition).magnitude;
        // Range is measured from the Reset position. For example, at velocity 50 and range 20 the
        // bullet vanishes after about 0.4 seconds.
        if (shotRange > range)
        {
            gameObject.SetActiveRecursively(false);
        }
    }

    public void Init(float _range, float _velocity, float _damage)
    {
        velocity = _velocity;
        range = _range;
        damage = _damage;
        // The collider stays off while the bullet sits inactive in the pool. Reset turns it back
        // on after placing the bullet.
        GetComponent<Collider>().enabled = false;
        gameObject.SetActiveRecursively(false);
    }

    public void Reset(Vector3 _position, Vector3 _direction)
    {
        initialPosition = _position;
        direction = _direction;

        transform.position = _position;
        transform.rotation = Quaternion.LookRotation(_direction);

        gameObject.SetActiveRecursively(true);
        GetComponent<Collider>().enabled = true;
    }

    void OnTriggerEnter(Collider _collider)
    {
        gameObject.SetActiveRecursively(false);

        GameObject go = _collider.gameObject;
        if (go.layer == LayerMask.NameToLayer("Enemy") || go.layer == LayerMask.NameToLayer("Damageable"))
        {
            Damageable damageable = go.GetComponent<Damageable>();
            
            if (damageable != null)
            {
                damageable.DoDamage(damage, cachedTransform.position, false, true, Data.Id.MachineGun, true);
            }
        }
        
        // Hit effects play for every contact, chosen by the other object's tag, and face back
        // along the flight path.
        PlayHitParticles(go.tag, cachedTransform.position, Quaternion.LookRotation(-cachedTransform.forward));
    }

}
