// Engine stand-in: Debug, whose lines go to EngineHost.Host.log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object m) { EngineHost.Host.log(m == null ? "Null" : m.ToString()); }
		public static void LogWarning(object m) { Log("Warning: " + m); }
		public static void LogError(object m) { Log("Error: " + m); }
		public static void LogException(Exception e) { Log("Exception: " + e); }
	}
}
