using UnityEngine;

namespace AdventureTime {
	/// <summary>
	/// The game's log. Every line goes through Debug.Log.
	/// </summary>
	public static class Logger {
		public static void Log(string message) {
			Debug.Log(message);
		}
	}
}
