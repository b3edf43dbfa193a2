using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a scene behind a SceneTransition: the transition enters, the scene loads, then the
/// transition exits and is destroyed. Without a transition the scene loads at once.
/// </summary>
public static class SceneLoader
{
	public static void LoadScene(string _sceneName, GameObject _transition, bool _showLoadingText)
	{
		SceneTransition transition = _transition != null ? _transition.GetComponent<SceneTransition>() : null;
		if (transition == null)
		{
			Application.LoadLevel(_sceneName);
			return;
		}
		Object.DontDestroyOnLoad(_transition);
		SimpleSceneTransition simple = transition as SimpleSceneTransition;
		if (simple != null && simple.loadingText != null)
		{
			simple.loadingText.gameObject.SetActive(_showLoadingText);
		}
		transition.StartCoroutine(Load(transition, _sceneName));
	}

	private static IEnumerator Load(SceneTransition _transition, string _sceneName)
	{
		bool entered = false;
		bool exited = false;
		_transition.onEnterFinished += () => entered = true;
		_transition.onExitFinished += () => exited = true;
		_transition.Enter();
		while (!entered)
		{
			yield return null;
		}
		yield return Application.LoadLevelAsync(_sceneName);
		_transition.Exit();
		while (!exited)
		{
			yield return null;
		}
		Object.Destroy(_transition.gameObject);
	}
}
