using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with its own data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath;

	protected GameTest()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Restart();
	}

	/// <summary>A new start of the player on the same data folder.</summary>
	protected void Restart()
	{
		Host.Reset();
		Application.persistentDataPath = dataPath;
		Application.dataPath = "/work/Game/Assets";
		// The connection probe reaches this machine, where nothing answers.
		WWW.Redirect = url => "http://127.0.0.1:9/";
		Scene.Resources.Clear();
		Scene.Resources["NetworkStatus"] = Scene.Prefab("NetworkStatus", typeof(NetworkStatus));
		Host.PrefabLoader = Scene.Load;
	}

	/// <summary>Steps the engine while a reply from a server is awaited, until the condition holds.</summary>
	protected static void Until(Func<bool> condition)
	{
		for (int i = 0; i < 500 && !condition(); i++)
		{
			System.Threading.Thread.Sleep(5);
			Host.Step(0.1f);
		}
		Assert.True(condition());
	}

	/// <summary>Set by a test whose path logs an exception on purpose.</summary>
	protected bool expectErrors;

	public void Dispose()
	{
		Exception[] errors = Host.Errors.ToArray();
		Host.Reset();
		if (Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);
		if (!expectErrors)
			Assert.Empty(errors);
	}
}
