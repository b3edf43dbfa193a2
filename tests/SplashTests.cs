using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SplashTests : GameTest
{
	static void BuildSplash()
	{
		Host.Deferred(() =>
		{
			new GameObject("SplashZDriver").AddComponent<MeshButton>();
			new GameObject("Splash").AddComponent<SplashMenu>();
		});
	}

	[Fact]
	public void J01_SplashLoadsTutorialArenaThenGarage()
	{
		List<string> loads = new List<string>();
		// Scene loads are recorded instead of built, so the list shows where the splash went.
		Host.SceneBuilder = name => loads.Add(name);
		BuildSplash();
		Host.Run(8f);
		Assert.Equal(new[] { "Arena" }, loads);

		// With a tutorial play recorded, the splash goes to the garage.
		Blackboard.Instance.IncrementTutorialPlay();
		Blackboard.Instance.SaveGame();
		// Reset clears the host, and the data path is set again so the saved tutorial play is read
		// back.
		Host.Reset();
		Application.persistentDataPath = dataPath;
		Host.SceneBuilder = name => loads.Add(name);
		BuildSplash();
		Host.Run(8f);
		// The list is kept across the reset, so the second run adds Garage after the first run's
		// Arena.
		Assert.Equal(new[] { "Arena", "Garage" }, loads);
	}
}
