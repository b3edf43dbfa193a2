using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StateTests : GameTest
{
	[Fact]
	public void J34_SaveWrittenAndReadBackByANewBlackboard()
	{
		// A fresh save has zero coins and a locked van, so both changes show after the reload.
		Assert.Equal(0, Blackboard.Instance.GetCoinsCount());
		Assert.True(Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Van));
		Blackboard.Instance.IncreaseCoinsCount(1234);
		Blackboard.Instance.UnlockVehicle(Data.VehicleId.Van);
		Blackboard.Instance.SaveGame();
		Assert.True(File.Exists(Path.Combine(dataPath, "Game.sav")));

		// Set the path again after the reset so the new blackboard reads the file written above.
		Host.Reset();
		Application.persistentDataPath = dataPath;
		Assert.Equal(1234, Blackboard.Instance.GetCoinsCount());
		Assert.False(Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Van));
	}

	[Fact]
	public void J40_TransitionEntersThenSceneLoadsThenExits()
	{
		SimpleSceneTransition simple = Scene.Transition().GetComponent<SimpleSceneTransition>();
		List<string> events = new List<string>();
		// Records the input state at load time, which proves the scene loads while input is still
		// off.
		Host.SceneBuilder = name => events.Add("load " + name + " input " + InputHandler.Instance.Enable);

		Blackboard.Instance.LoadGarage();
		Assert.False(InputHandler.Instance.Enable);
		Assert.Equal(1f, simple.normalBackground.GetComponent<Renderer>().material.color.a);
		Host.Run(0.9f);
		Assert.Equal(new[] { "load Garage input False" }, events);
		Host.Run(0.3f);
		Assert.True(InputHandler.Instance.Enable);
		Assert.Null(Object.FindObjectOfType(typeof(SimpleSceneTransition)));
		Assert.Equal("Garage", Application.loadedLevelName);
	}
}
