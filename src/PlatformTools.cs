using UnityEngine;

/// <summary>
/// The bridge between the game and the platform's native layer. This base carries the iOS
/// behaviour (iOSPlatformTools adds nothing): each call forwards to its NativeToolkitBinding
/// counterpart, and calls without a dedicated binding activate or deactivate the native view of
/// that name. AndroidPlatformTools overrides the calls and talks to the Java activity instead.
/// </summary>
public class PlatformTools
{
	/// <summary>
	/// Options for the rendering quality.
	/// </summary>
	public enum GraphicsQuality
	{
		Low,
		Medium,
		High
	}

	/// <summary>
	/// Options for the lighting quality.
	/// </summary>
	public enum LightingQuality
	{
		Normal
	}

	/// <summary>
	/// Tracking category and action of the device check-in event.
	/// </summary>
	public const string TRACKING_CATEGORY_DEVICES = "Devices";
	public const string TRACKING_ACTION_CHECKIN = "Checkin";

	private static PlatformTools instance;

	private GraphicsQuality graphicsQuality = GraphicsQuality.High;

	/// <summary>
	/// The platform tools of the running platform, made on first use: Android talks to the Java
	/// activity, every other platform to the native toolkit (which runs its own editor path in the
	/// OSX editor).
	/// </summary>
	public static PlatformTools Instance
	{
		get
		{
			if(instance == null)
			{
				if(Application.platform == RuntimePlatform.Android)
				{
					instance = new AndroidPlatformTools();
				}
				else
				{
					// Must be called before any native UI method.
					NativeToolkitBinding.init();
					instance = new iOSPlatformTools();
				}
			}

			return instance;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PlatformTools"/> class. Android chains here too,
	/// so nothing here reaches the native toolkit.
	/// </summary>
	public PlatformTools()
	{
	}

	/// <summary>
	/// Shoulds the on screen buttons be visible. Touch screens always show them.
	/// </summary>
	public virtual bool ShowOnScreenButtons()
	{
		return true;
	}

	/// <summary>
	/// Quits the game. iOS apps are closed by the user, never by the app, so nothing happens here.
	/// </summary>
	public virtual void QuitGame()
	{
	}

	/// <summary>
	/// Shows the store, sending both social media plug flags first.
	/// </summary>
	public virtual void ShowStore()
	{
		NativeToolkitBinding.setSocialMediaPlugStatus(InventoryManager.Instance.GetFacebookPlugUsed(), InventoryManager.Instance.GeGooglePlusPlugUsed());
		NativeToolkitBinding.activateUIWithController("Store");
	}

	/// <summary>
	/// Hides the store.
	/// </summary>
	public virtual void HideStore()
	{
		NativeToolkitBinding.deactivateUIWithController("Store");
	}

	/// <summary>
	/// Exits the store.
	/// </summary>
	public virtual void ExitStore()
	{
		NativeToolkitBinding.exitStore();
	}

	/// <summary>
	/// Sets the storefront content to the specified string.
	/// </summary>
	public virtual void SetStoreContent(string content)
	{
		NativeToolkitBinding.setStoreContent(content);
	}

	/// <summary>
	/// Shows the results.
	/// </summary>
	public virtual void ShowResults(int bonusPoints, int coinPoints, int coinCount, int totalCoins, int secretPoints, int scorePoints, int recordPoints, int walletPoints, int rank, int extraPoints)
	{
		NativeToolkitBinding.showResults(bonusPoints, coinPoints, coinCount, totalCoins, secretPoints, scorePoints, recordPoints, walletPoints, rank, extraPoints);
	}

	/// <summary>
	/// Hides the results.
	/// </summary>
	public virtual void HideResults()
	{
		NativeToolkitBinding.deactivateUIWithController("Results");
	}

	/// <summary>
	/// Awards the points: adds them to the wallet and sends the new total to the native side.
	/// </summary>
	public virtual void AwardPoints(int points)
	{
		InventoryManager.Instance.AwardPoints(points);
		NativeToolkitBinding.updateWallet(InventoryManager.Instance.GetWallet());
	}

	/// <summary>
	/// Spends the points. The native store spends from its own wallet, so nothing is sent.
	/// </summary>
	public virtual void SpendPoints(int points)
	{
	}

	/// <summary>
	/// Sends the current wallet to the native side.
	/// </summary>
	public virtual void UpdateWallet()
	{
		NativeToolkitBinding.updateWallet(InventoryManager.Instance.GetWallet());
	}

	/// <summary>
	/// Gets the saved inventory; null means there is none.
	/// </summary>
	public virtual string GetInventory()
	{
		return NativeToolkitBinding.readInventory();
	}

	/// <summary>
	/// Writes the inventory.
	/// </summary>
	public virtual void WriteInventory(string inventory)
	{
		NativeToolkitBinding.writeInventory(inventory);
	}

	/// <summary>
	/// Updates the inventory.
	/// </summary>
	public virtual void UpdateInventory(string inventory)
	{
		NativeToolkitBinding.updateInventory(inventory);
	}

	/// <summary>
	/// Dispatchs the tracked events.
	/// </summary>
	public virtual void DispatchTrackedEvents()
	{
		NativeToolkitBinding.dispatchTrackedEvents();
	}

	/// <summary>
	/// Tracks a generic event.
	/// </summary>
	public virtual void TrackEvent(string category, string action, string label, int value)
	{
		NativeToolkitBinding.trackEvent(category, action, label, value);
	}

	/// <summary>
	/// Tracks a purchase. The native store tracks its own transactions, so nothing is sent.
	/// </summary>
	public virtual void TrackPurchase(string orderID, string itemID, float cost, int quantity, string name, string category)
	{
	}

	/// <summary>
	/// Tracks a new screen/page.
	/// </summary>
	public virtual void TrackPageView(string page)
	{
		NativeToolkitBinding.trackPageView(page);
	}

	/// <summary>
	/// Gets the graphics quality.
	/// </summary>
	public virtual GraphicsQuality GetGraphicsQuality()
	{
		return graphicsQuality;
	}

	/// <summary>
	/// Sets the graphics quality. Only kept here; the resolution stays as it is.
	/// </summary>
	public virtual void SetGraphicsQuality(GraphicsQuality quality)
	{
		graphicsQuality = quality;
	}

	/// <summary>
	/// Sets the lighting quality. Nothing to do here; no native call.
	/// </summary>
	public virtual void SetLightingQuality(LightingQuality quality)
	{
	}

	/// <summary>
	/// Hides the splash.
	/// </summary>
	public virtual void HideSplash()
	{
		NativeToolkitBinding.deactivateUIWithController("Splash");
	}

	/// <summary>
	/// Shows the item required dialog.
	/// </summary>
	public virtual void ShowItemRequiredDialog(string requiredIdentifier)
	{
		NativeToolkitBinding.showItemRequiredDialog(requiredIdentifier);
	}

	/// <summary>
	/// Sets the gamestate for versions that need to know about death/pausing for ads overlays. This
	/// version has none.
	/// </summary>
	public virtual void SetGameState(string newState)
	{
	}

	/// <summary>
	/// Shows the text display.
	/// </summary>
	public virtual void ShowTextDisplay(int world, int levelIndex)
	{
		NativeToolkitBinding.showTextDisplay(world, levelIndex);
	}

	/// <summary>
	/// Hides the text display.
	/// </summary>
	public virtual void HideTextDisplay()
	{
		NativeToolkitBinding.deactivateUIWithController("TextDisplay");
	}

	/// <summary>
	/// Shows the upsell split screen.
	/// </summary>
	public virtual void ShowUpsellSplash(int worldIndex, bool previewUnlocked)
	{
		NativeToolkitBinding.showUpsell(worldIndex, previewUnlocked);
	}

	/// <summary>
	/// Hides the upsell split screen.
	/// </summary>
	public virtual void HideUpsellSplash()
	{
		NativeToolkitBinding.deactivateUIWithController("Upsell");
	}

	/// <summary>
	/// Notify the platform tools that the game has started. The native views have no extra HUD
	/// items to remove.
	/// </summary>
	public virtual void StartGame()
	{
	}

	/// <summary>
	/// Preloads the intro view. Android does not override this, so it stays away from the native
	/// toolkit there.
	/// </summary>
	public virtual void PreloadIntroView()
	{
		if(Application.platform != RuntimePlatform.Android)
		{
			NativeToolkitBinding.preloadUIWithController("Intro");
		}
	}

	/// <summary>
	/// Shows the intro view.
	/// </summary>
	public virtual void ShowIntroView()
	{
		NativeToolkitBinding.activateUIWithController("Intro");
	}

	/// <summary>
	/// Shows the ending view.
	/// </summary>
	public virtual void ShowEndingView()
	{
		NativeToolkitBinding.activateUIWithController("Ending");
	}

	/// <summary>
	/// Sets the intro view step.
	/// </summary>
	public virtual void SetIntroViewStep(int step)
	{
		NativeToolkitBinding.setIntroStep(step);
	}

	/// <summary>
	/// Shows the special item dialog.
	/// </summary>
	public virtual void ShowSpecialItemDialog(int world)
	{
		NativeToolkitBinding.showSpecialItemDialog(world);
	}

	/// <summary>
	/// Goes to the website.
	/// </summary>
	public virtual void GoToWebSite()
	{
		NativeToolkitBinding.goToWebSite();
	}

	/// <summary>
	/// Shows the notes.
	/// </summary>
	public virtual void ShowNotes()
	{
		NativeToolkitBinding.activateUIWithController("Notes");
	}

	/// <summary>
	/// Hides the notes.
	/// </summary>
	public virtual void HideNotes()
	{
		NativeToolkitBinding.deactivateUIWithController("Notes");
	}

	/// <summary>
	/// Shows the main menu.
	/// </summary>
	public virtual void ShowMainMenu()
	{
		NativeToolkitBinding.activateUIWithController("MainMenu");
	}

	/// <summary>
	/// Hides the main menu.
	/// </summary>
	public virtual void HideMainMenu()
	{
		NativeToolkitBinding.deactivateUIWithController("MainMenu");
	}

	/// <summary>
	/// Shows the loading screen.
	/// </summary>
	public virtual void ShowLoading()
	{
		NativeToolkitBinding.activateUIWithController("Loading");
	}

	/// <summary>
	/// Hides the loading screen.
	/// </summary>
	public virtual void HideLoading()
	{
		NativeToolkitBinding.deactivateUIWithController("Loading");
	}

	/// <summary>
	/// Shows the award item dialog.
	/// </summary>
	public virtual void ShowAwardItemDialog(string item, bool showStoreButton)
	{
		NativeToolkitBinding.showAwardItemDialog(item, showStoreButton);
	}

	/// <summary>
	/// Shows the code dialog.
	/// </summary>
	public virtual void ShowCodeDialog()
	{
		NativeToolkitBinding.showCodeDialog();
	}

	/// <summary>
	/// Shows the code result.
	/// </summary>
	public virtual void ShowCodeResult(string result)
	{
		NativeToolkitBinding.showCodeResultDialog(result);
	}

	/// <summary>
	/// Checks the pending orders. The native store settles its own orders.
	/// </summary>
	public virtual void CheckPendingOrders()
	{
	}

	/// <summary>
	/// Notifies the platform tools system that unity startup has completed. The native toolkit was
	/// already initialized when this instance was made.
	/// </summary>
	public virtual void StartupComplete()
	{
	}

	/// <summary>
	/// Locale identifier string used to determine which localized storefront to display.
	/// </summary>
	public virtual string GetLocale()
	{
		return NativeToolkitBinding.getLocale();
	}

	/// <summary>
	/// Determines if screen is large (tablet sized: 1024 pixels or more on the long side).
	/// </summary>
	public virtual bool IsLargeScreen()
	{
		return Mathf.Max(Screen.width, Screen.height) >= 1024;
	}

	/// <summary>
	/// Sets the achievement progress.
	/// </summary>
	public virtual void SetAchievementProgress(string name, float progress, bool silent)
	{
		NativeToolkitBinding.setAchievementProgress(name, progress, silent);
	}

	/// <summary>
	/// Shows the achievement details, saying whether the achievement is unlocked.
	/// </summary>
	public virtual void ShowAchievementDetails(string achievementName, bool hidden)
	{
		bool unlocked = InventoryManager.Instance.GetAchievementStatus(achievementName) >= 1.0f;
		NativeToolkitBinding.showAchievementDetails(achievementName, unlocked, hidden);
	}

	/// <summary>
	/// Hides the achievement details.
	/// </summary>
	public virtual void HideAchievementDetails()
	{
		NativeToolkitBinding.deactivateUIWithController("AchievementDetails");
	}

	/// <summary>
	/// Checks for cloud save data.
	/// </summary>
	public virtual void CheckCloudStorage()
	{
		NativeToolkitBinding.checkCloudStorage();
	}

	/// <summary>
	/// Shows the knightmare locked dialog.  Only used on lite mode.
	/// </summary>
	public virtual void ShowKnightmareLockedDialog()
	{
		NativeToolkitBinding.showKnightmareLockedDialog();
	}

	/// <summary>
	/// Launchs the twitter application or prompts to login to twitter.
	/// </summary>
	public virtual void LaunchTwitter()
	{
		NativeToolkitBinding.launchTwitter();
	}

	/// <summary>
	/// Launchs the facebook application or prompts to login to FB.
	/// </summary>
	public virtual void LaunchFacebook()
	{
		NativeToolkitBinding.launchFacebook();
	}

	/// <summary>
	/// Launchs the google plus application or prompts to login to google.
	/// </summary>
	public virtual void LaunchGooglePlus()
	{
		NativeToolkitBinding.launchGooglePlus();
	}

	/// <summary>
	/// Launchs the google plus games login, which only Android has.
	/// </summary>
	public virtual void LaunchGooglePlusGames()
	{
	}

	/// <summary>
	/// Launchs the app or URL based on the prefix of the passed string.
	/// </summary>
	public virtual void LaunchLink(string link)
	{
		NativeToolkitBinding.launchLink(link);
	}

	/// <summary>
	/// Returns the current URL used to retrieve promotion data.
	/// </summary>
	public virtual string GetPromoURL()
	{
		return "https://promo.example/knightmare/promo_ios.json";
	}

	/// <summary>
	/// Runs optimizations after the first level is loaded to avoid hitches: the static background
	/// meshes are batched together. No native call, so Android may use it too.
	/// </summary>
	public virtual void PostLoadOptimize()
	{
		StaticBatchingUtility.Combine(GameObjectUtil.CollectStaticMeshes(), null);
	}

	/// <summary>
	/// Confirms the purchase. The native store confirms its own purchases.
	/// </summary>
	public virtual void ConfirmPurchase(string sku)
	{
	}

	/// <summary>
	/// Indicates whether this is a TV, which changes rendering significantly.
	/// </summary>
	public virtual bool IsTV()
	{
		return false;
	}

	/// <summary>
	/// Setups the local HUD materials. The HUD art built into the scene is kept.
	/// </summary>
	public virtual void SetupHUD(Material[] materials)
	{
	}

	/// <summary>
	/// Tells whether the last input came from a button. Touch screens always show their buttons.
	/// </summary>
	public virtual void SetLastInputType(bool wasButton)
	{
	}
}
