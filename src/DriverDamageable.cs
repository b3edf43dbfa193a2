/*
 * Routes hits on the player's car to its DriverVehicle and stamps the time of each one. Impact
 * damage takes the same path, and pushes act on the car's Rigidbody.
 */
using UnityEngine;

/// <summary>
/// The player's car as a target: damage lowers the DriverVehicle's health and pushes it.
/// </summary>
public class DriverDamageable : Damageable
{
	/// <summary>
	/// Shared by every instance; holds the Time.time of the latest hit.
	/// </summary>
	public static float lastTimeDriverReceiveDamage;

	private DriverVehicle vehicle;

	protected override void Awake()
	{
		base.Awake();
		vehicle = GetComponent<DriverVehicle>();
	}

	public override void DoDamage(float hitDamage, Vector3 _position, bool _playDamageParticles, bool _playHitAnimation, Data.Id _weapon = Data.Id.None, bool _giveScore = true)
	{
		lastTimeDriverReceiveDamage = Time.time;
		// Only damage and position reach the vehicle; the other flags are dropped.
		vehicle.ReceiveDamage(hitDamage, _position);
	}

	public override void DoImpactDamage(float _damage, Vector3 _position, Data.Id _weapon)
	{
		DoDamage(_damage, _position, true, false, _weapon, true);
	}

	public override void ApplyForce(Vector3 force, Vector3 _position)
	{
		GetComponent<Rigidbody>().AddForceAtPosition(force, _position);
	}
}
