/*
 * Draws one pooled hitscan tracer. Init configures it once and hides it. Reset raycasts, applies
 * damage at once and shows the line. Update then slides the line's start toward its end until the
 * timer runs out and the object hides, which makes IsAvailable true again.
 */
using UnityEngine;

public class GatlingShot : Shot
{
	private RaycastHit hitInfo;

	private float range;
	private float duration;
	private float timer;
	private float damage;

	private LineRenderer lineRenderer;

	private Vector3 initialPosition;
	private Vector3 endPosition;

	void Update()
	{
		timer -= Time.deltaTime;
		timer = (timer < 0) ? 0 : timer;

		// Each frame the start closes a fixed fraction of the remaining gap: at 60 fps it moves
		// about 16% of the way, so the visible line shrinks toward the hit point.
		initialPosition += (endPosition - initialPosition) * Time.deltaTime * 10;
		lineRenderer.SetPosition(0, initialPosition);

		if(timer == 0)
		{
			gameObject.SetActiveRecursively(false);
		}
	}

	public override bool IsAvailable()
	{
		// The timer is set in Reset and counts down to exactly 0 because Update clamps it.
		return (timer == 0);
	}

	public void Init(float _range, float _duration, float _shotDamage)
	{
		range = _range;
		duration = _duration;
		damage = _shotDamage;

		lineRenderer = gameObject.GetComponent<LineRenderer>();
		// The line fades from transparent white at its start to opaque white at its end.
		lineRenderer.SetColors(new Color(1f, 1f, 1f, 0f), Color.white);

		gameObject.SetActiveRecursively(false);
	}

	public void Reset(Vector3 position, Vector3 direction)
	{
		timer = duration;

		initialPosition = position;
		// Default is included so walls stop the tracer, while only objects with a Damageable take
		// damage.
		int mask = (1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Damageable") | 1 << LayerMask.NameToLayer("Default"));
		if(Physics.Raycast(position, direction, out hitInfo, range, mask))
		{
			lineRenderer.SetPosition(0, position);
			lineRenderer.SetPosition(1, position + hitInfo.distance * direction);

			endPosition = position + hitInfo.distance * direction;
			GameObject go = hitInfo.collider.gameObject;

			if(go != null)
			{
				Damageable damageable = go.GetComponent<Damageable>();

				if(damageable != null)
				{
					// Damage is dealt once, here in Reset, not for each frame the line stays
					// visible.
					damageable.DoDamage(damage, hitInfo.point, false, true, Data.Id.Gatling, true);
				}
			}

			PlayHitParticles(go.tag, hitInfo.point, Quaternion.LookRotation(-hitInfo.normal));
		}
		else
		{
			lineRenderer.SetPosition(0, position);
			lineRenderer.SetPosition(1, position + range * direction);

			endPosition = position + range * direction;
		}

		gameObject.SetActiveRecursively(true);
	}
}
