/*
 * Checks that PlatformTools.Instance builds the subclass for the current RuntimePlatform and that
 * each subclass passes its calls on correctly. iOS calls are seen as lines starting with "ios: "
 * that the native layer prints on the process's stdout. Native captures those lines around an
 * action. Android calls are seen through EngineHost.Output, which Log collects into a list. Each
 * test starts with TestSupport.Fresh, so Instance is made again for the chosen platform. Start
 * then registers the example scenes, loads scene 0 and steps frames, so the startup scene makes
 * its platform calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	/// <summary>
	/// These libc calls work on raw descriptors, so the redirect covers anything that writes to
	/// descriptor 1 directly, not just managed console output.
	/// </summary>
	[DllImport("libc")] static extern int dup (int fd);
	[DllImport("libc")] static extern int dup2 (int fd, int fd2);
	[DllImport("libc")] static extern int close (int fd);

	/// <summary>The lines the native toolkit stand-in prints on stdout while run goes (stdout goes to a file meanwhile).</summary>
	static string Native (Action run) {
		string path = Path.GetTempFileName();
		// Keeps a copy of the real stdout so it can be put back after run.
		int saved = dup(1);
		// The file is closed only after stdout has been restored inside the block, so descriptor 1
		// never points at a closed handle.
		using (FileStream file = new FileStream(path, FileMode.Create)) {
			// Points descriptor 1 at the temp file; on Unix the SafeFileHandle value is the file
			// descriptor.
			dup2((int)file.SafeFileHandle.DangerousGetHandle(), 1);
			// The finally restores stdout and closes the copy even when an assert inside run
			// throws. Without it, later tests would keep writing into the deleted file and the
			// copied descriptor would leak.
			try { run(); } finally { dup2(saved, 1); close(saved); }
		}
		// The file is read only after the stream is closed, so everything written is on disk.
		string[] lines = File.ReadAllLines(path);
		File.Delete(path);
		// Drops any other stdout text and gives each kept line back its newline. No calls gives
		// "", and one call gives "ios: init()\n".
		return string.Concat(Array.FindAll(lines, l => l.StartsWith("ios: ")).Select(l => l + "\n"));
	}

	/// <summary>
	/// Replaces EngineHost.Output with the list's Add, so every output line from then on lands in
	/// the returned list until Output is set again.
	/// </summary>
	static List<string> Log () {
		List<string> lines = new List<string>();
		EngineHost.Output = lines.Add;
		return lines;
	}

	static void Start (int frames) {
		Example.Scenes.RegisterAll();
		EngineHost.LoadFirstScene(0);
		EngineHost.Step(frames);
	}

	[Fact]
	public void InstanceIsMadeOnFirstUseForThePlatform () {
		TestSupport.Fresh(RuntimePlatform.Android);
		Assert.IsType<AndroidPlatformTools>(PlatformTools.Instance);
		// Making the iOS instance sends init to the toolkit, and that is the only line printed.
		TestSupport.Fresh(RuntimePlatform.IPhonePlayer);
		Assert.Equal("ios: init()\n", Native(() => Assert.IsType<iOSPlatformTools>(PlatformTools.Instance)));
	}

	[Fact]
	public void IosForwardsEveryCallToTheNativeToolkit () {
		TestSupport.Fresh(RuntimePlatform.IPhonePlayer);
		PlatformTools tools = null;
		// Instance is fetched inside the capture so its init line is not printed outside it.
		// Startup reads the inventory, tracks the title page, activates Loading and preloads
		// Intro.
		string start = Native(() => { Start(30); tools = PlatformTools.Instance; });
		Assert.Contains("ios: readInventory()\n", start);
		Assert.Contains("ios: trackPageView(\"/Title\")\n", start);
		Assert.Contains("ios: activateUIWithController(\"Loading\")\n", start);
		Assert.Contains("ios: preloadUIWithController(\"Intro\")\n", start);

		InventoryManager inventory = InventoryManager.Instance;
		int wallet = inventory.GetWallet();
		// Sets GooglePlusPlugUsed in the save so that ShowStore later reports the plug status as
		// (false, true).
		inventory.LoadInventory(inventory.SerializeInventory().Replace("\"GooglePlusPlugUsed\":false", "\"GooglePlusPlugUsed\":true"));
		// too_easy is complete (1) and chicken is half done (0.5). The toolkit gets true and false
		// for these as the middle argument, while the last argument repeats the bool given to
		// ShowAchievementDetails.
		inventory.SetAchievementStatus("too_easy", 1f);
		inventory.SetAchievementStatus("chicken", 0.5f);
		string saved = inventory.SerializeInventory();
		// Expected order: AwardPoints sends updateWallet with the new total (wallet + 25), not
		// with the 25 added. ShowStore sends the plug status before activating the Store UI. A
		// null label reaches the toolkit as null.
		string calls = Native(() => {
			tools.ShowResults(1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
			tools.WriteInventory(saved);
			tools.AwardPoints(25);
			tools.ShowAchievementDetails("too_easy", false);
			tools.ShowAchievementDetails("chicken", true);
			tools.ShowStore();
			tools.HideResults();
			tools.TrackEvent("Levels", "Completed", null, 12);
		});
		Assert.Equal(string.Join("\n",
			"ios: showResults(1, 2, 3, 4, 5, 6, 7, 8, 9, 10)",
			"ios: writeInventory(\"" + saved + "\")",
			"ios: updateWallet(" + (wallet + 25) + ")",
			"ios: showAchievementDetails(\"too_easy\", true, false)",
			"ios: showAchievementDetails(\"chicken\", false, true)",
			"ios: setSocialMediaPlugStatus(false, true)",
			"ios: activateUIWithController(\"Store\")",
			"ios: deactivateUIWithController(\"Results\")",
			"ios: trackEvent(\"Levels\", \"Completed\", null, 12)") + "\n", calls);
		// AwardPoints also adds the points to the inventory's wallet.
		Assert.Equal(wallet + 25, inventory.GetWallet());
		string read = null;
		// GetInventory returns the string last written through WriteInventory.
		Native(() => read = tools.GetInventory());
		Assert.Equal(saved, read);
	}

	[Fact]
	public void EditorRunsTheBindingsOwnPath () {
		TestSupport.Fresh(RuntimePlatform.OSXEditor);
		// inventory starts as "" so that the null check proves GetInventory really assigned null.
		string inventory = "", locale = null;
		string native = Native(() => {
			Start(30);
			// The editor also gets the iOS tools, but calls take the binding's own path: nothing
			// is printed, the inventory reads back null after a write, and the locale is "en".
			PlatformTools tools = Assert.IsType<iOSPlatformTools>(PlatformTools.Instance);
			tools.WriteInventory("{}");
			tools.ShowResults(1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
			inventory = tools.GetInventory();
			locale = tools.GetLocale();
		});
		Assert.Equal("", native);
		Assert.Null(inventory);
		Assert.Equal("en", locale);
	}

	[Fact]
	public void AndroidCallsReachTheActivityAndInheritedMembersStayOffTheToolkit () {
		TestSupport.Fresh(RuntimePlatform.Android);
		// With a screenLayout of 4 the tools report a large screen further down.
		AndroidHost.Configuration["screenLayout"] = 4;
		List<string> log = Log();
		PlatformTools tools = null;
		string native = Native(() => {
			Start(30);
			tools = PlatformTools.Instance;
			// These calls must not reach the native toolkit, which the empty capture confirms.
			tools.PreloadIntroView();
			tools.SetLightingQuality(PlatformTools.LightingQuality.Normal);
			tools.PostLoadOptimize();
		});
		Assert.Equal("", native);
		// The startup check-in event's label begins with the device model followed by " : ".
		Assert.StartsWith("android: trackEvent(\"Devices\", \"Checkin\", \"" + SystemInfo.deviceModel + " : ", log.Find(l => l.Contains("trackEvent")));
		Assert.Contains("android: getInventory()", log);
		Assert.Contains("android: trackPageView(\"/Title\")", log);
		Assert.Contains("android: showLoading()", log);
		Assert.True(tools.IsLargeScreen());
		Assert.False(tools.IsTV());

		// Clearing the log leaves only the two calls that follow.
		log.Clear();
		tools.ShowResults(1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
		tools.ShowUpsellSplash(2, true);
		Assert.Contains("android: showResults(1, 2, 3, 4, 5, 6, 7, 8, 9, 10)", log);
		Assert.Contains("android: showUpsell(2, true)", log);
	}

	[Fact]
	public void GraphicsQualityScalesTheResolutionFromTheSizeAtCreation () {
		TestSupport.Fresh(RuntimePlatform.Android);
		// The screen is 1280x800 when Instance is made. Quality levels scale from that size, not
		// from the screen size at the time of the call.
		EngineHost.SetScreen(1280, 800);
		PlatformTools tools = PlatformTools.Instance;
		EngineHost.SetScreen(100, 100);
		// The 100-pixel width is left alone.
		tools.SetGraphicsQuality(PlatformTools.GraphicsQuality.High);
		Assert.Equal(100, Screen.width);

		// Medium is three quarters of the creation size (1280*0.75 = 960, 800*0.75 = 600) with a
		// texture limit of 1.
		tools.SetGraphicsQuality(PlatformTools.GraphicsQuality.Medium);
		Assert.Equal((960, 600, 1), (Screen.width, Screen.height, QualitySettings.masterTextureLimit));
		QualitySettings.masterTextureLimit = 7;
		// A second Medium leaves the hand-set limit of 7 untouched, so setting the same quality
		// again does not reapply its settings.
		tools.SetGraphicsQuality(PlatformTools.GraphicsQuality.Medium);
		Assert.Equal(7, QualitySettings.masterTextureLimit);

		// Low is half the creation size: 640x400.
		tools.SetGraphicsQuality(PlatformTools.GraphicsQuality.Low);
		Assert.Equal((640, 400, 1), (Screen.width, Screen.height, QualitySettings.masterTextureLimit));

		// High reads the scaled height (400 < 600), so the texture limit stays; SGX chips get anti-aliasing.
		SystemInfo.graphicsDeviceName = "PowerVR SGX 540";
		tools.SetGraphicsQuality(PlatformTools.GraphicsQuality.High);
		Assert.Equal((1280, 800, 1, 4), (Screen.width, Screen.height, QualitySettings.masterTextureLimit, QualitySettings.antiAliasing));
	}

	[Fact]
	public void KeyboardIsCheckedOnlyOnTheNamedModelsEveryTwoSeconds () {
		TestSupport.Fresh(RuntimePlatform.Android);
		// GT-P1000 with a hidden navigation: on-screen buttons are shown.
		AndroidHost.Configuration["hardKeyboardHidden"] = 1;
		AndroidHost.Configuration["navigationHidden"] = 1;
		SystemInfo.deviceModel = "GT-P1000";
		Assert.True(PlatformTools.Instance.ShowOnScreenButtons());

		// The same navigation value on R800i hides the buttons, so the navigation check applies
		// only to the named models.
		TestSupport.Fresh(RuntimePlatform.Android);
		AndroidHost.Configuration["navigationHidden"] = 1;
		SystemInfo.deviceModel = "SonyEricsson R800i";
		PlatformTools tools = PlatformTools.Instance;
		Assert.False(tools.ShowOnScreenButtons());
		// The change is not seen after 110 frames but is seen after 130, so the value is read
		// again periodically rather than on each call.
		AndroidHost.Configuration["navigationHidden"] = 0;
		EngineHost.Step(110);
		Assert.False(tools.ShowOnScreenButtons());
		EngineHost.Step(20);
		Assert.True(tools.ShowOnScreenButtons());

		TestSupport.Fresh(RuntimePlatform.Android);
		AndroidHost.Configuration["hardKeyboardHidden"] = 1;
		// Z1i with a hidden hard keyboard hides the buttons.
		SystemInfo.deviceModel = "Z1i";
		Assert.False(PlatformTools.Instance.ShowOnScreenButtons());

		TestSupport.Fresh(RuntimePlatform.Android);
		// On Ouya the tools report a TV and show no on-screen buttons.
		AndroidHost.Ouya = true;
		Assert.False(PlatformTools.Instance.ShowOnScreenButtons());
		Assert.True(PlatformTools.Instance.IsTV());
	}

	[Fact]
	public void MaliAndGalaxyS2ModelsSkipTheBaseOptimisation () {
		// Four combinations: Mali with either model, or Adreno on SGH-T989, log "SGS2 hacks" and
		// skip static batching. Only Adreno on Nexus S batches the StaticBackground-tagged
		// renderer.
		foreach (string gpu in new[] { "Mali-400 MP", "Adreno 220" }) {
			foreach (string model in new[] { "Nexus S", "SGH-T989" }) {
				TestSupport.Fresh(RuntimePlatform.Android);
				SystemInfo.graphicsDeviceName = gpu;
				SystemInfo.deviceModel = model;
				List<string> log = Log();
				// A background tagged StaticBackground is what PostLoadOptimize batches when it is
				// not skipped.
				GameObject background = new GameObject("Background");
				background.tag = "StaticBackground";
				Renderer renderer = background.AddComponent<MeshRenderer>();
				PlatformTools.Instance.PostLoadOptimize();
				bool skipped = gpu.StartsWith("Mali") || model == "SGH-T989";
				Assert.Equal(skipped, log.Contains("SGS2 hacks"));
				Assert.Equal(!skipped, renderer.isPartOfStaticBatch);
			}
		}
	}

	[Fact]
	public void MissingActivityLogsAndSkipsEveryCall () {
		TestSupport.Fresh(RuntimePlatform.Android);
		// Without an activity, making Instance logs the missing activity and refuses its isOuya
		// check.
		AndroidHost.ActivityPresent = false;
		List<string> log = Log();
		PlatformTools tools = PlatformTools.Instance;
		Assert.Contains("Activity is null!", log);
		Assert.Contains("Tried to call isOuya, but activity was NULL!", log);
		// Every later call logs its name with the NULL message and is skipped, so no "android:"
		// line is ever written.
		tools.ShowResults(1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
		tools.WriteInventory("{}");
		Assert.Contains("Tried to call showResults, but activity was NULL!", log);
		Assert.Contains("Tried to call writeInventory, but activity was NULL!", log);
		// Getters return null, while the button and screen queries fall back to showing buttons
		// and to a screen that is not large.
		Assert.Null(tools.GetInventory());
		Assert.Null(tools.GetLocale());
		Assert.DoesNotContain(log, l => l.StartsWith("android:"));
		Assert.True(tools.ShowOnScreenButtons());
		Assert.False(tools.IsLargeScreen());
	}
}
