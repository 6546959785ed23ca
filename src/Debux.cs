using UnityEngine;

public static class Debux {
    public static void Log(object message) {
#if !(DEBUG || TEST_SERVER || UNITY_EDITOR)
		return;
#endif
		Debug.Log(message);
    }

	public static void Log(object message, Object context)
	{
#if !(DEBUG || TEST_SERVER || UNITY_EDITOR)
		return;
#endif
		Debug.Log(message, context);
	}

	public static void LogError(object message) {
#if !(DEBUG || TEST_SERVER || UNITY_EDITOR)
		return;
#endif
		Debug.LogError(message);
    }

    public static void LogError(object message, Object context) {
#if !(DEBUG || TEST_SERVER || UNITY_EDITOR)
		return;
#endif
		Debug.LogError(message, context);
    }

    public static void LogWarning(object message) {
#if !(DEBUG || TEST_SERVER || UNITY_EDITOR)
		return;
#endif
		Debug.LogWarning(message);
    }

    public static void LogWarning(object message, Object context) {
#if !(DEBUG || TEST_SERVER || UNITY_EDITOR)
		return;
#endif
		Debug.LogWarning(message, context);
    }
}
