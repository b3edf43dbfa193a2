/*
 * Builds an orbiting garage camera, an orthographic arena camera and an orthographic HUD camera
 * around one car on a 1600×800 screen. It then checks the sizes each camera fits to the screen,
 * that a drag orbits the garage camera at a fixed 10-unit distance, and that the arena camera and
 * the look-at follow the car.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
	[Fact]
	public void J39_CamerasOrbitFollowAndFitTheScreen()
	{
		Screen.width = 1600;
		Screen.height = 800;
		Camera main = null, garage = null, hud = null;
		GameObject car = null;
		Host.Deferred(() =>
		{
			car = Scene.Obj("Car");
			car.tag = "Player";
			garage = Scene.Add<Camera>("Garage Camera");
			garage.transform.rotation = Quaternion.Euler(20, 0, 0);
			Scene.Add<OrbitalCamera>("Garage Camera").target = car.transform;
			main = Scene.Add<Camera>("Main Camera");
			main.tag = "MainCamera";
			main.orthographic = true;
			main.transform.position = new Vector3(0, 30, -20);
			Scene.Add<ScalableCamera>("Main Camera");
			Scene.Add<ArenaCamera>("Main Camera");
			hud = Scene.Add<Camera>("Hud Camera");
			hud.orthographic = true;
			Scene.Add<AspectRatioHandler>("Hud Camera");
			Scene.Add<ControllingCameraAspectScript>("Hud Camera");
			Scene.Add<LookAt>("Hud Camera").coche = car.transform;
		});
		Host.Step(0.02f);
		Assert.Equal(10f, Vector3.Distance(garage.transform.position, car.transform.position), 3);
		Assert.Equal(4.5f, main.orthographicSize, 3);
		Assert.Equal(5f * 1.12f, hud.orthographicSize, 3);
		// A 1600×800 screen is 2:1, so a 16:9 viewport takes (16/9)/2 ≈ 0.889 of the width.
		Assert.Equal((16f / 9f) / 2f, hud.rect.width, 3);

		// A drag off the controls orbits the garage camera around the car.
		Vector3 before = garage.transform.position;
		// One touch at (500, 300) dragging 200 pixels to the right.
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(500, 300), deltaPosition = new Vector2(200, 0) } };
		Host.Step(0.1f);
		Host.Run(0.5f, 0.1f);
		Assert.NotEqual(before, garage.transform.position);
		Assert.Equal(10f, Vector3.Distance(garage.transform.position, car.transform.position), 3);

		// The arena camera keeps its offset to the car; the garage look-at turns to it once asked.
		car.transform.position = new Vector3(5, 0, 5);
		// The flag is raised for a single step and lowered straight after it.
		MainMenu.hePulsado = true;
		Host.Step(0.02f);
		MainMenu.hePulsado = false;
		// The starting offset (0, 30, -20) plus the car's new position (5, 0, 5) gives (5, 30,
		// -15).
		Assert.Equal(new Vector3(5, 30, -15), main.transform.position);
		Assert.Equal((car.transform.position - hud.transform.position).normalized, hud.transform.forward);
	}
}
