// Stands in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass) and for the game's Java activity.
// When Application.platform is Android, new AndroidJavaClass("com.unity3d.player.UnityPlayer")
// .GetStatic<AndroidJavaObject>("currentActivity") is a stand-in activity: it prints every call it receives
// through EngineHost.Output ("android: showResults(10, 45, ...)"), keeps the string of the last
// writeInventory/updateInventory (and saves it to the file given to SaveInventoryTo) and returns it from getInventory, answers getLocale from the current culture,
// isOuya from AndroidHost.Ouya (false unless set), isKindle false; getResources().getConfiguration() reads its int fields from AndroidHost.Configuration.
// It unlocks and grants nothing. Host API, static class AndroidHost:
//   AndroidHost.ActivityPresent = false;               currentActivity is null (the game logs and skips its calls)
//   AndroidHost.Configuration["screenLayout"] = 4;     a configuration field (hardKeyboardHidden, navigationHidden...); unset fields read 0
//   AndroidHost.Inventory                              the kept inventory string (null until written)
//   AndroidHost.Ouya = true;                           the device answers isOuya true
//   AndroidHost.SaveInventoryTo(file);                 the inventory is read from the file now (none if missing) and saved there when written
//   AndroidHost.Reset();                               activity present, no configuration fields, no inventory, no file
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class AndroidHost
	{
		public static bool ActivityPresent = true;
		public static readonly Dictionary<string, int> Configuration = new Dictionary<string, int>();
		public static string Inventory;
		public static bool Ouya;
		static string saveFile;

		public static void Reset()
		{
			ActivityPresent = true;
			Configuration.Clear();
			Inventory = null;
			Ouya = false;
			saveFile = null;
		}

		public static void SaveInventoryTo(string file)
		{
			saveFile = file;
			Inventory = File.Exists(file) ? File.ReadAllText(file) : null;
		}

		internal static void Keep(string inventory)
		{
			Inventory = inventory;
			if (saveFile != null) File.WriteAllText(saveFile, inventory ?? "");
		}
	}

	public class AndroidJavaObject
	{
		internal AndroidJavaObject() { }

		internal virtual object Invoke(string methodName, object[] args) { return null; }

		internal virtual object Field(string fieldName) { return null; }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

		public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(methodName, args)); }

		public T Get<T>(string fieldName) { return As<T>(Field(fieldName)); }

		public T GetStatic<T>(string fieldName) { return As<T>(Field(fieldName)); }

		static T As<T>(object value) { return value == null ? default(T) : (T)value; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		internal override object Field(string fieldName)
		{
			bool activity = className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity";
			return activity && Application.platform == RuntimePlatform.Android && AndroidHost.ActivityPresent ? new StandInActivity() : null;
		}
	}

	class StandInActivity : AndroidJavaObject
	{
		internal override object Invoke(string methodName, object[] args)
		{
			string line = "android: " + methodName + "(" + string.Join(", ", args.Select(Format)) + ")";
			(EngineHost.Output ?? Console.WriteLine)(line);
			switch (methodName)
			{
				case "writeInventory":
				case "updateInventory": AndroidHost.Keep((string)args[0]); return null;
				case "getInventory": return AndroidHost.Inventory;
				case "getLocale": return Locale();
				case "isOuya": return AndroidHost.Ouya;
				case "isKindle": return false;
				case "getResources": return new StandInResources();
				default: return null;
			}
		}

		static string Locale()
		{
			string name = CultureInfo.CurrentCulture.Name;
			return name.Length == 0 ? "en" : name.Replace('-', '_');
		}

		static string Format(object value)
		{
			if (value == null) return "null";
			if (value is string) return "\"" + value + "\"";
			if (value is bool) return (bool)value ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	class StandInResources : AndroidJavaObject
	{
		internal override object Invoke(string methodName, object[] args)
		{
			return methodName == "getConfiguration" ? new StandInConfiguration() : null;
		}
	}

	class StandInConfiguration : AndroidJavaObject
	{
		internal override object Field(string fieldName)
		{
			int value;
			return AndroidHost.Configuration.TryGetValue(fieldName, out value) ? value : 0;
		}
	}
}
