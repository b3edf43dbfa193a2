using UnityEngine;
using Xunit;

public class VisualTests : GameTest
{
	[Fact]
	public void J43_VisualHelpersRunTheirAnimations()
	{
		// A grey tint lets both the thunder's flash to white and the later restore be checked.
		RenderSettings.skybox = new Material();
		RenderSettings.skybox.SetColor("_Tint", Color.grey);
		// Only the shotgun is unlocked, so the gun tied to the railgun starts with the locked
		// shader.
		Blackboard.Instance.UnlockItem(Data.Id.Shotgun);
		ParticleSystem sparks = Scene.Particles("Sparks");
		ParticleControllerShuriken particles = null;
		ScalePulseAnim pulse = null; Thunder thunder = null; Rigidbody body = null; LaserSight laser = null; RailgunMark mark = null;
		LockedMaterialChanger locked = null; ProgressiveBar bar = null; StatsBar stats = null; UpgradeBar upgrade = null; Spiral spiral = null;
		ParticleController effect = null;
		// The objects are made inside a deferred action that runs on the next step.
		Host.Deferred(() =>
		{
			Scene.Add<Camera>("Camera").tag = "MainCamera";
			pulse = Scene.Add<ScalePulseAnim>("Pulse");
			thunder = Scene.Wire(Scene.Add<Thunder>("Thunder"));
			thunder.beams = new[] { Scene.Obj("Beam") };
			Scene.Obj("Beam/Bolt", null);
			thunder.hudThunder.AddComponent<MeshRenderer>();
			body = Scene.Add<Rigidbody>("Car");
			Scene.Add<Wing>("Car/Wing").dragCoefficient = 1;
			Scene.Add<LineRenderer>("Laser");
			laser = Scene.Add<LaserSight>("Laser");
			mark = Scene.Add<RailgunMark>("Mark");
			// Half a second keeps the mark visible at 0.1 s and gone after the 1 s run.
			mark.duration = 0.5f;
			Scene.Add<MeshRenderer>("Gun");
			locked = Scene.Add<LockedMaterialChanger>("Gun");
			locked.itemId = Data.Id.Railgun;
			locked.lockedShader = Shader.Find("Locked");
			bar = Scene.Wire(Scene.Add<ProgressiveBar>("Bar"));
			bar.maxValue = 1;
			stats = Scene.Wire(Scene.Add<StatsBar>("Stats"));
			stats.maxValue = 2;
			upgrade = Scene.Wire(Scene.Add<UpgradeBar>("Upgrade"));
			upgrade.upgradeSquares = new[] { Scene.Obj("Square0"), Scene.Obj("Square1"), Scene.Obj("Square2") };
			upgrade.upgradeSquaresBack = new[] { Scene.Obj("Back0"), Scene.Obj("Back1"), Scene.Obj("Back2") };
			Scene.Add<LineRenderer>("Spiral");
			spiral = Scene.Add<Spiral>("Spiral");
			particles = Scene.Add<ParticleControllerShuriken>("Particles");
			particles.Register(sparks);
			// An effect whose sparks repeat once while its smoke still runs.
			effect = Scene.Add<ParticleController>("Effect");
			effect.particlesSystem = new[]
			{
				new ParticleController.ParticleEmiterHandler { particleSystem = Scene.Add<ParticleEmitter>("Effect/Sparks"), timeActive = 0.1f, repeatable = true, numberOfRepetitions = 1, timeOff = 0.1f },
				new ParticleController.ParticleEmiterHandler { particleSystem = Scene.Add<ParticleEmitter>("Effect/Smoke"), timeActive = 1f },
			};
		});
		Host.Step(0.02f);

		particles.PlayParticlesAt(sparks, new Vector3(1, 2, 3));
		ParticleSystem played = particles.GetComponentInChildren<ParticleSystem>();
		Assert.True(played.isPlaying);
		Assert.Equal(new Vector3(1, 2, 3), played.transform.position);
		thunder.launchThunder();
		Assert.Equal(Color.white, RenderSettings.skybox.GetColor("_Tint"));
		body.velocity = new Vector3(0, 0, 10);
		mark.SetAt(Vector3.one, Vector3.up);
		bar.setAt(0.5f);
		stats.setAt(3, 6);
		upgrade.SetUpgradeLevel(2);
		spiral.CreateSpiral(laser.transform, 20);
		LineRenderer coil = spiral.GetComponent<LineRenderer>();
		// The 200-point coil spans exactly the requested 20 units from its first point to its
		// last.
		Assert.Equal(20f, Vector3.Distance(coil.positions[0], coil.positions[199]), 0);
		Host.Step(0.1f);
		Assert.True(pulse.transform.localScale.x < 1f);
		Assert.True(thunder.beams[0].activeSelf);
		Assert.True(body.velocity.z < 10f);
		Assert.True(laser.GetComponent<Renderer>().material.mainTextureOffset.x < 0f);
		Assert.True(mark.gameObject.activeSelf);
		Assert.Equal(Shader.Find("Locked").name, locked.GetComponent<MeshRenderer>().materials[0].shader.name);
		// Level 2 shows the first two squares only.
		Assert.True(upgrade.upgradeSquares[1].activeSelf && !upgrade.upgradeSquares[2].activeSelf);

		Blackboard.Instance.UnlockItem(Data.Id.Railgun);
		Host.Run(1f);
		// Unlocking the railgun swaps the locked shader back within the run.
		Assert.NotEqual("Locked", locked.GetComponent<MeshRenderer>().materials[0].shader.name);
		Assert.False(mark.gameObject.activeSelf);
		Assert.False(thunder.beams[0].activeSelf);
		Assert.Equal(Color.grey, RenderSettings.skybox.GetColor("_Tint"));
		// Both bars animate toward their targets and reach them within the 1 s run.
		Assert.Equal(0.5f, bar.levelBarTransform.localScale.y, 2);
		Assert.Equal(1f, stats.levelBarTransform.localScale.x, 2);
		// The spent coil winds up into its far end.
		Assert.Equal(coil.positions[199], coil.positions[0]);

		// The wing's drag is the same at any frame rate, and slows a car backing up too.
		body.velocity = new Vector3(0, 0, 10);
		Host.Step(0.1f);
		float oneFrame = body.velocity.z;
		body.velocity = new Vector3(0, 0, 10);
		// Five 0.02 s steps must match one 0.1 s step to three decimals.
		Host.Run(0.1f, 0.02f);
		Assert.Equal(oneFrame, body.velocity.z, 3);
		body.velocity = new Vector3(0, 0, -10);
		Host.Step(0.1f);
		// Drag slows the reversing car without flipping its direction.
		Assert.InRange(body.velocity.z, -9.99f, 0f);

		// The effect ends once its repeated sparks and its smoke are out.
		effect.Activate(true);
		// The sparks run 0.1 s on, 0.1 s off and 0.1 s for the repeat, about 0.3 s in all. The
		// smoke runs 1 s, so 2 s covers both.
		Host.Run(2f);
		Assert.False(effect.gameObject.activeSelf);
	}
}
