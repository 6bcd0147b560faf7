// Part of the Unity engine stand-in: the Android bridge (logs the Java call it would make on the phone).
namespace UnityEngine
{
	public class AndroidJavaObject : System.IDisposable
	{
		public string javaName;

		public AndroidJavaObject(string className, params object[] args) { javaName = className; }

		public void Call(string methodName, params object[] args)
		{
			EngineHost.Host.log("android: " + javaName + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		// On the phone this frees the Java reference; here there is none to free.
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(javaName + "." + fieldName);
			return default(T);
		}
	}
}
