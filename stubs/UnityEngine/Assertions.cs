// Stand-in for the Unity engine: UnityEngine.Assertions (a failed assertion logs an error).
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition)
		{
			IsTrue(condition, null);
		}

		public static void IsTrue(bool condition, string message)
		{
			if (!condition)
			{
				Debug.LogError("Assertion failed. " + (message ?? "Value was False"));
			}
		}

		public static void IsNotNull(object value)
		{
			IsNotNull(value, null);
		}

		public static void IsNotNull(object value, string message)
		{
			Object uo = value as Object;
			if (value == null || (uo != null && !Object.IsAlive(uo)))
			{
				Debug.LogError("Assertion failed. " + (message ?? "Value was Null"));
			}
		}

		public static void AreEqual<T>(T expected, T actual)
		{
			if (!Equals(expected, actual))
			{
				Debug.LogError("Assertion failed. Values are not equal. Expected: " + expected + " == " + actual);
			}
		}
	}
}
