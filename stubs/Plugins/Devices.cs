// Stand-ins for the MOGA gamepad SDK (no pad is ever connected: Instance is null), the
// DebugConsole plug-in (writes to the console) and the engine's UnityEngineInternal namespace.
public class MogaController
{
	public enum Keys
	{
		A,
		B,
		BACK,
		Back
	}

	public static MogaController Instance { get { return null; } }

	public float getAxisValue(int axis) { return 0; }
	public bool wasKeyPressed(Keys key) { return false; }
}

public static class AndroidAxis
{
	public const int X = 0;
	public const int Z = 11;
}

public static class DebugConsole
{
	public static void Log(string message) { System.Console.WriteLine(message); }
	public static void LogError(string message) { System.Console.WriteLine("Error: " + message); }
}

namespace UnityEngineInternal
{
	public static class MathfInternal
	{
		public const float FloatMinNormal = 1.17549435E-38f;
		public const float FloatMinDenormal = float.Epsilon;
	}
}
