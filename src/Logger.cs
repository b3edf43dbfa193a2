/*
 * Thin wrappers that forward messages to Unity's error and warning log.
 */
using UnityEngine;

public static class Logger
{
	public static void LogError(string _message)
	{
		Debug.LogError(_message);
	}

	public static void LogWarning(string _message)
	{
		Debug.LogWarning(_message);
	}
}
