/*
 * Resets engine and game state between tests. Fresh resets EngineHost and AndroidHost and sets the
 * platform. On iOS it also writes a null inventory to the native binding, so an earlier test's
 * save is not read back. It then uses reflection to null each static field, on every listed
 * singleton type, that can hold an instance of that type, so each Instance is built again on next
 * use. Because all of this state is static, parallel test runs are turned off.
 */
using System;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from a fresh engine and fresh game singletons.</summary>
public static class TestSupport
{
	/// <summary>
	/// Fresh clears static fields only on these types; a singleton left off this list would keep
	/// its state from one test to the next.
	/// </summary>
	static readonly Type[] singletons = {
		typeof(GameProgression), typeof(InputManager), typeof(AchievementUnlocker), typeof(InventoryManager),
		typeof(PlatformTools), typeof(MasterOfUnlocking), typeof(ItemDatabase),
	};

	/// <summary>A key down for one frame, then up for the given frames.</summary>
	public static void Press (KeyCode key, int frames = 1) {
		EngineHost.SetKey(key, true);
		EngineHost.Step();
		EngineHost.SetKey(key, false);
		EngineHost.Step(frames);
	}

	public static void Fresh (RuntimePlatform platform = RuntimePlatform.OSXEditor) {
		EngineHost.Reset();
		EngineHost.SetPlatform(platform);
		AndroidHost.Reset();
		if (platform == RuntimePlatform.IPhonePlayer) NativeToolkitBinding.writeInventory(null);
		// IsAssignableFrom picks fields typed as the class or one of its bases, such as a
		// PlatformTools field holding AndroidPlatformTools. object fields are skipped because they
		// would match any type, and constants and readonly fields are skipped because they cannot
		// be set.
		foreach (Type type in singletons)
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (field.FieldType != typeof(object) && field.FieldType.IsAssignableFrom(type) && !field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
	}
}
