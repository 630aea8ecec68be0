using UnityEngine;
using AdventureTime;

/// <summary>
/// Forwards platform calls to Java methods of the same name on the current Unity activity. If the
/// activity lookup fails, every call is logged and skipped: string calls return null and bool calls
/// return false.
/// </summary>
public class AndroidPlatformTools : PlatformTools
{
	private AndroidJavaObject currentConfig;

	bool keyboardVisible = false;
	float lastCheckTime = 0.0f;

	private AndroidJavaClass player;
	private AndroidJavaObject activity;

	private GraphicsQuality currentQuality;
	private Vector2 maxScreenSize;

	/// <summary>
	/// Initializes a new instance of the <see cref="AndroidPlatformTools"/> class.
	/// </summary>
	public AndroidPlatformTools()
	{
		// Set before the activity lookup, so it applies even when that lookup fails.
		Application.targetFrameRate = 60;
		
		Logger.Log("Created Android Platform Tools.");
		
		// Get the current Android activity object.
		player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if(player != null)
		{
			activity = player.GetStatic<AndroidJavaObject>("currentActivity");
			
			if(activity != null)
			{
				// Read once here. It stays null without an activity, and then the keyboard check
				// always reports no keyboard and the screen never counts as large.
				currentConfig = activity.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration");
				
				// Track device information.
				TrackEvent(TRACKING_CATEGORY_DEVICES, TRACKING_ACTION_CHECKIN, (SystemInfo.deviceModel + " : " + SystemInfo.operatingSystem), 0);
				Logger.Log(SystemInfo.deviceModel + " : " + SystemInfo.operatingSystem);
			}
			else
			{
				Logger.Log("Activity is null!");
			}
		}
		else
		{
			Logger.Log("Player is null!");
		}
		
		// Check if keyboard is present on start.
		CheckForKeyboardOut();
		
		if(currentConfig != null)
		{
			// Determine if screen is large.
			int screenLayout = currentConfig.Get<int>("screenLayout");
			// Only the bit with value 4 is tested. A screenLayout of 4 counts as large; 3 does
			// not.
			if((screenLayout & 4) != 0) 
			{
				isLargeScreen = true;
			}
		}
		
		// Set directly rather than through SetGraphicsQuality. A first SetGraphicsQuality(High)
		// therefore changes nothing: no texture limit, anti-aliasing or resolution.
		currentQuality = GraphicsQuality.High;
		// Captured before any scaling, because SetResolution changes what Screen.width and
		// Screen.height report afterwards. Every scaled resolution is computed from this size.
		maxScreenSize = new Vector2(Screen.width, Screen.height);

		// The field initializers below run before this constructor body, so this value stands.
		// Without an activity it is false.
		isOuyaDevice = CallReturnBool("isOuya");
	}

	/// <summary>
	/// keyboardVisible can only become true on models whose name contains R800 or Z1i; on all
	/// others it stays false. The check time is stored even when no configuration was read.
	/// </summary>
	void CheckForKeyboardOut()
	{
		keyboardVisible = false;
		
		if(currentConfig != null)
		{
			// Oddly enough, the R800, Z1i and many other tablets count their soft keyboard navigation 
			// menus as physical hardware, so we need to check for this.
			if(SystemInfo.deviceModel.Contains("R800") || SystemInfo.deviceModel.Contains("Z1i"))
			{
				int hardKeyboard = currentConfig.Get<int>("hardKeyboardHidden");
				int navigationHidden = currentConfig.Get<int>("navigationHidden");
		
				if(hardKeyboard == 1)
				{
					keyboardVisible = true;
				}
				
				if(navigationHidden == 1)
				{
					keyboardVisible = true;
				}
			}
		}
		
		// Store the last time we checked for the keyboard.
		lastCheckTime = Time.time;
	}
	
	/// <summary>
	/// Shoulds the on screen buttons be visible.
	/// </summary>
	/// <returns><c>true</c>, if on screen buttons should be visible <c>false</c> otherwise.</returns>
	public override bool ShowOnScreenButtons() 
	{ 
		bool visible = true;
		
		if(isOuyaDevice) { visible = false; } // Don't show any buttons on an Ouya.
		
		// Button input hides the buttons without reading the keyboard. Otherwise the keyboard is
		// re-read at most every 2 seconds of Time.time: a check at 10.0 means the next one comes
		// after 12.0. While timeScale is 0 the time does not advance, so no re-check happens.
		if(lastInputWasButton) 
		{
			visible = false;
		}
		else
		{
			// Only check for the keyboard every so often because it can be slow.
			if(Time.time > lastCheckTime + 2.0f){ CheckForKeyboardOut(); }
		
			visible = visible && !keyboardVisible;
		}
		
		
				
		return visible; 
	}
	
	/// <summary>
	/// Calls a java function that returns void.
	/// </summary>
	/// <param name="functionName">Name of the java function.</param>
	public void CallVoid(string functionName, params object[] args)
	{
		// Java resolves the method by name and by the argument types. Count, order and types of
		// args must match its parameters.
		if(activity != null)
		{
			activity.Call(functionName, args);
		}
		else
		{
			Logger.Log("Tried to call " + functionName + ", but activity was NULL!");
		}
	}
	
	/// <summary>
	/// Calls a java function that returns a string.
	/// </summary>
	/// <returns>The result of the java function.</returns>
	/// <param name="functionName">Name of the java function.</param>
	public string CallReturnString(string functionName, params object[] args)
	{
		// Callers such as GetLocale receive null when there is no activity.
		string retVal = null;
		
		if(activity != null)
		{
			retVal = activity.Call<string>(functionName, args);
		}
		else
		{
			Logger.Log("Tried to call " + functionName + ", but activity was NULL!");
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Calls a java function that returns a boolean.
	/// </summary>
	/// <returns>The result of the java function.</returns>
	/// <param name="functionName">Name of the java function.</param>
	public bool CallReturnBool(string functionName, params object[] args)
	{
		// With no activity this is false, so isOuya and isKindle read as false.
		bool retVal = false;
		
		if(activity != null)
		{
			retVal = activity.Call<bool>(functionName, args);
		}
		else
		{
			Logger.Log("Tried to call " + functionName + ", but activity was NULL!");
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Quits the game.
	/// </summary>
	public override void QuitGame()
	{
		CallVoid("quitGame");
	}
	
	/// <summary>
	/// Shows the store.
	/// </summary>
	public override void ShowStore()
	{
		// Send the social media plug status to java.
		CallVoid("setSocialMediaPlugStatus", InventoryManager.Instance.GetFacebookPlugUsed(), InventoryManager.Instance.GeGooglePlusPlugUsed());
		// Sent after the plug status, so the store opens with current values.
		CallVoid("showStore");
	}
	
	/// <summary>
	/// Hides the store.
	/// </summary>
	public override void HideStore()
	{
		CallVoid("hideStore");
	}
	
	/// <summary>
	/// Exits the store.
	/// </summary>
	public override void ExitStore()
	{
		CallVoid("exitStore");
	}
	
	/// <summary>
	/// Sets the storefront content to the specified string.
	/// </summary>
	/// <param name="content">Content.</param>
	public override void SetStoreContent(string content)
	{
		CallVoid("setStoreContent", content);
	}
	
	/// <summary>
	/// Shows the results.
	/// </summary>
	public override void ShowResults(int bonusPoints, int coinPoints, int coinCount, int totalCoins, int secretPoints, int scorePoints, int recordPoints, int walletPoints, int rank, int extraPoints)
	{
		// The ten ints must stay in this order to match the Java parameter list.
		CallVoid("showResults", bonusPoints, coinPoints, coinCount, totalCoins, secretPoints, scorePoints, recordPoints, walletPoints, rank, extraPoints);
	}
	
	/// <summary>
	/// Hides the results.
	/// </summary>
	public override void HideResults()
	{
		CallVoid("hideResults");
	}

	/// <summary>
	/// Awards the points.
	/// </summary>
	public override void AwardPoints(int points)
	{
		// Update the user's wallet and then send the values back to the Android side.
		InventoryManager.Instance.AwardPoints(points);
		// The local wallet changes first and then the full total is sent. SpendPoints, by
		// contrast, sends only the amount and leaves the local wallet untouched.
		CallVoid("updateWallet", InventoryManager.Instance.GetWallet());
	}

	/// <summary>
	/// Spends the points.
	/// </summary>
	public override void SpendPoints(int points)
	{
		CallVoid("spendPoints", points);
	}
	
	/// <summary>
	/// Updates the wallet.
	/// </summary>
	public override void UpdateWallet()
	{
		CallVoid("updateWallet", InventoryManager.Instance.GetWallet());
	}

	/// <summary>
	/// Gets the inventory.
	/// </summary>
	/// <returns>The inventory.</returns>
	public override string GetInventory()
	{
		string returnedString = null;
		// Calls Java directly, so a missing activity returns null without the log line
		// CallReturnString would write.
		if(activity != null) { returnedString = activity.Call<string>("getInventory"); }
		
		return returnedString;
	}
	
	/// <summary>
	/// Writes the inventory.
	/// </summary>
	/// <param name="inventory">Inventory.</param>
	public override void WriteInventory(string inventory)
	{
		// Logs the whole serialized inventory on every write.
		Logger.Log("Write Inventory: " + inventory);
		CallVoid("writeInventory", inventory);
	}

	/// <summary>
	/// Updates the inventory.
	/// </summary>
	/// <param name="inventory">Inventory.</param>
	public override void UpdateInventory(string inventory)
	{
		CallVoid("updateInventory", inventory);
	}
	
	/// <summary>
	/// Dispatchs the tracked events.
	/// </summary>
	public override void DispatchTrackedEvents()
	{
		CallVoid("dispatchTrackingInformation");
	}
	
	/// <summary>
	/// Tracks a generic event.
	/// </summary>
	/// <param name="category">Category.</param>
	/// <param name="action">Action.</param>
	/// <param name="label">Label.</param>
	/// <param name="value">Value.</param>
	public override void TrackEvent(string category, string action, string label, int value)
	{
		CallVoid("trackEvent", category, action, label, value);
	}
	
	/// <summary>
	/// Tracks a purchase/transaction.
	/// </summary>
	/// <param name="orderID">Order I.</param>
	/// <param name="itemID">Item I.</param>
	/// <param name="cost">Cost</param>
	/// <param name="quantity">Quantity</param>
	/// <param name="name">Name</param>
	/// <param name="category">Category.</param>
	public override void TrackPurchase(string orderID, string itemID, float cost, int quantity, string name, string category)
	{
		CallVoid("trackTransaction", orderID, itemID, cost, quantity, name, category);
	}
	
	/// <summary>
	/// Tracks a new screen/page.  Mainly used for In-App Purchase.
	/// </summary>
	/// <param name="page">Page.</param>
	public override void TrackPageView(string page)
	{
		CallVoid("trackPageView", page);
	}
	
	/// <summary>
	/// Gets the graphics quality.
	/// </summary>
	/// <returns>The graphics quality.</returns>
	public override GraphicsQuality GetGraphicsQuality()
	{
		return currentQuality;
	}
	
	/// <summary>
	/// Sets the graphics quality.
	/// </summary>
	/// <param name="quality">Quality.</param>
	public override void SetGraphicsQuality(GraphicsQuality quality)
	{
		// Repeating the current quality does nothing; see the constructor for the initial High.
		if(quality != currentQuality)
		{
			// Options are low (0.50f, medium (0.75f) and high (1.0f).
			float scalar = 1.0f;
		
			// The resolution is maxScreenSize times the scalar, truncated. For 1280x800, Medium
			// gives 960x600 and Low 640x400; 1366 at Medium gives 1024.
			switch(quality)
			{
				case GraphicsQuality.Low:
					scalar = 0.50f;
					// A limit of 1 drops the top mip level, so textures load at half size.
					QualitySettings.masterTextureLimit = 1;
					break;
				case GraphicsQuality.Medium:
					scalar = 0.75f;
					QualitySettings.masterTextureLimit = 1;
					break;
				case GraphicsQuality.High:
					scalar = 1.0f;
					QualitySettings.masterTextureLimit = 0; // Full res at high.
					
					// Some tablets with SGX chips can support this.
					if(SystemInfo.graphicsDeviceName.Contains("SGX"))
					{
						// Anti-aliasing is assigned only here and keeps 4 after a later switch to
						// Low or Medium.
						QualitySettings.antiAliasing = 4;
					}
					
					// Screen.height is the current resolution, which an earlier Low or Medium may
					// have scaled. Example: a 1280x800 screen at Low reports 400 here and keeps
					// the limit at 1.
					if(Screen.height < 600)
					{
						QualitySettings.masterTextureLimit = 1; // Small screens don't look good with high quality.
					}
					break;
			}

			// The final true requests fullscreen.
			Screen.SetResolution((int)(maxScreenSize.x * scalar), (int)(maxScreenSize.y * scalar), true);

			currentQuality = quality;
		}
	}

	/// <summary>
	/// Hides the splash.
	/// </summary>
	public override void HideSplash()
	{
		CallVoid("hideSplash");
	}
	
	/// <summary>
	/// Shows the item required dialog.
	/// </summary>
	/// <param name="requiredIdentifier">Required identifier.</param>
	public override void ShowItemRequiredDialog(string requiredIdentifier)
	{
		CallVoid("showItemRequiredDialog", requiredIdentifier);
	}
	
	/// <summary>
	/// Sets the gamestate for versions that need to know about death/pausing for ads overlays, etc.
	/// </summary>
	/// <param name="newState">New state.</param>
	public override void SetGameState(string newState)
	{
		CallVoid("setGameState", newState);
	}
	
	/// <summary>
	/// Shows the text display.
	/// </summary>
	public override void ShowTextDisplay(int world, int levelIndex)
	{
		CallVoid("showTextDisplay", world, levelIndex);
	}
	
	/// <summary>
	/// Hides the text display.
	/// </summary>
	public override void HideTextDisplay()
	{
		CallVoid("hideTextDisplay");
	}
	
	/// <summary>
	/// Shows the upsell split screen.
	/// </summary>
	/// <param name="worldIndex">World index.</param>
	public override void ShowUpsellSplash(int worldIndex, bool previewUnlocked)
	{
		CallVoid("showUpsell", worldIndex, previewUnlocked);
	}
	
	/// <summary>
	/// Hides the upsell split screen.
	/// </summary>
	public override void HideUpsellSplash()
	{
		CallVoid("hideUpsell");
	}
	
	/// <summary>
	/// Notify the platform tools that the game has started so that extraneous HUD items can be removed.
	/// </summary>
	public override void StartGame()
	{
		CallVoid("startGame");
	}
	
	/// <summary>
	/// Shows the intro view.
	/// </summary>
	public override void ShowIntroView()
	{
		CallVoid("showIntroView");
	}
	
	/// <summary>
	/// Shows the ending view.
	/// </summary>
	public override void ShowEndingView()
	{
		CallVoid("showEndingView");
	}
	
	/// <summary>
	/// Sets the intro view step.
	/// </summary>
	/// <param name="step">Step.</param>
	public override void SetIntroViewStep(int step)
	{
		CallVoid("setIntroViewStep", step);
	}
	
	/// <summary>
	/// Shows the special item dialog.
	/// </summary>
	/// <param name="world">World.</param>
	public override void ShowSpecialItemDialog(int world)
	{
		CallVoid("showSpecialItemDialog", world);
	}
	
	/// <summary>
	/// Goes to the website.
	/// </summary>
	public override void GoToWebSite()
	{
		CallVoid("goToWebSite");
	}
	
	/// <summary>
	/// Shows the notes.
	/// </summary>
	public override void ShowNotes()
	{
		CallVoid("showNotes");
	}
	
	/// <summary>
	/// Hides the notes.
	/// </summary>
	public override void HideNotes()
	{
		CallVoid("hideNotes");
	}

	/// <summary>
	/// Shows the main menu.
	/// </summary>
	public override void ShowMainMenu()
	{
		CallVoid("showMainMenu");
	}
	
	/// <summary>
	/// Hides the main menu.
	/// </summary>
	public override void HideMainMenu()
	{
		CallVoid("hideMainMenu");
	}
		
	/// <summary>
	/// Shows the loading screen.
	/// </summary>
	public override void ShowLoading()
	{
		CallVoid("showLoading");
	}

	/// <summary>
	/// Hides the loading screen.
	/// </summary>
	public override void HideLoading()
	{
		CallVoid("hideLoading");
	}

	/// <summary>
	/// Shows the award item dialog.
	/// </summary>
	/// <param name="item">Serialized item string.</param>
	/// <param name="showStoreButton">If true, shows the press for store hint.</param>
	public override void ShowAwardItemDialog(string item, bool showStoreButton)
	{
		CallVoid("showAwardItemDialog", item, showStoreButton);
	}

	/// <summary>
	/// Shows the code dialog.
	/// </summary>
	public override void ShowCodeDialog()
	{
		CallVoid("showCodeDialog");
	}
	
	/// <summary>
	/// Shows the code result.
	/// </summary>
	/// <param name="result">Result.</param>
	public override void ShowCodeResult(string result)
	{
		CallVoid("showCodeResultDialog", result);
	}
	
	/// <summary>
	/// Checks the pending orders.
	/// </summary>
	public override void CheckPendingOrders()
	{
		CallVoid("checkPending");
	}
	
	/// <summary>
	/// Notifies the platform tools system that unity startup has completed.
	/// This is in case the platform tools need to account for any dialogs that overlap the intitial start up.
	/// </summary>
	public override void StartupComplete()
	{
		CallVoid("unityStartupComplete");
	}
	
	/// <summary>
	/// Locale identifier string used to determine which localized storefront to display.
	/// </summary>
	/// <returns>The locale.</returns>
	public override string GetLocale()
	{
		// Null when there is no activity.
		return CallReturnString("getLocale");
	}

	/// <summary>
	/// Determines if screen is large.  Used for displaying intro within the storefront.
	/// </summary>
	/// <returns><c>true</c> if this instance is large screen; otherwise, <c>false</c>.</returns>
	public override bool IsLargeScreen()
	{
		return isLargeScreen;
	}

	/// <summary>
	/// Sets the achievement progress.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="progress">Progress.</param>
	/// <param name="silent">Silent.</param>
	public override void SetAchievementProgress(string name, float progress, bool silent)
	{
		CallVoid("setAchievementProgress", name, progress, silent);
	}
	
	/// <summary>
	/// Shows the achievement details.
	/// </summary>
	/// <param name="achievementName">Achievement name.</param>
	public override void ShowAchievementDetails(string achievementName, bool hidden)
	{
		// Check the current status.
		bool showComplete = false;
		
		// Progress of 1.0 or more is shown as complete.
		if(InventoryManager.Instance.GetAchievementStatus(achievementName) >= 1.0f)
		{
			showComplete = true;
		}
		
		CallVoid("showAchievementDetails", achievementName, showComplete, hidden);
	}

	/// <summary>
	/// Hides the achievement details.
	/// </summary>
	public override void HideAchievementDetails()
	{
		CallVoid("hideAchievementDetails");
	}
	
	/// <summary>
	/// Checks for cloud save data.
	/// </summary>
	public override void CheckCloudStorage()
	{
		CallVoid("loadFromCloud");
	}
	
	/// <summary>
	/// Shows the knightmare locked dialog.  Only used on lite mode.
	/// </summary>
	public override void ShowKnightmareLockedDialog()
	{
		CallVoid("showKnightmareLockedDialog");
	}
	
	/// <summary>
	/// Launchs the twitter application or prompts to login to twitter.
	/// </summary>
	public override void LaunchTwitter()
	{
		CallVoid("launchTwitter");
	}
	
	/// <summary>
	/// Launchs the facebook application or prompts to login to FB.
	/// </summary>
	public override void LaunchFacebook()
	{
		CallVoid("launchFacebook");
	}
	
	/// <summary>
	/// Launchs the google plus application or prompts to login to google.
	/// </summary>
	public override void LaunchGooglePlus()
	{
		CallVoid("launchGooglePlus");
	}
	
	/// <summary>
	/// Launchs the google plus games login.
	/// </summary>
	public override void LaunchGooglePlusGames()
	{
		CallVoid("googlePlusGamesSignInButton");
	}
	
	/// <summary>
	/// Launchs the app or URL based on the prefix of the passed string.
	/// </summary>
	/// <param name="link">Link.</param>
	public override void LaunchLink(string link)
	{
		CallVoid("launchLink", link);
	}

	/// <summary>
	/// Returns the current URL used to retrieve promotion data.
	/// </summary>
	public override string GetPromoURL()
	{
		// Without an activity isKindle reads false and the Android URL is returned.
		if(CallReturnBool("isKindle"))
		{
			return "https://promo.example/knightmare/promo_kindle.json";
		}
		else
		{
			return "https://promo.example/knightmare/promo_android.json";
		}
	}
	
	/// <summary>
	/// Runs optimizations after the first level is loaded to avoid hitches.
	/// </summary>
	public override void PostLoadOptimize()
	{
		// On devices with a Mali GPU or one of the listed model names, the base optimization is
		// skipped and only a log line is written.
		bool optimize = false;
		
		// Galaxy S2 Hack to fix 00ffff alpha texture issues with Toggle Bar.
		if(SystemInfo.graphicsDeviceName.Contains("Mali") || SystemInfo.deviceModel.Contains("GT-I9100") || 
			SystemInfo.deviceModel.Contains("SPH-D710") || SystemInfo.deviceModel.Contains("SGH-T989") || 
			SystemInfo.deviceModel.Contains("SGH-I777") || SystemInfo.deviceModel.Contains("SGH-I727") || 
			SystemInfo.deviceModel.Contains("SC-02C") || SystemInfo.deviceModel.Contains("GT-I9103") ||
			SystemInfo.deviceModel.Contains("SHW-M250") || SystemInfo.deviceModel.Contains("SHV-E110S"))
		{
			optimize = true;
		}
		
		if(!optimize)
		{
			base.PostLoadOptimize();
			return;
		}
						
		Logger.Log("SGS2 hacks");
	}

	/// <summary>
	/// Confirms the purchase.  Used to prevent restored products from being processed twice.
	/// </summary>
	/// <param name="sku">Sku.</param>
	public override void ConfirmPurchase(string sku)
	{
		CallVoid("confirmPurchase", sku);
	}
	
	/// <summary>
	/// Indicates whether is us a TV, which changes rendering significantly.
	/// </summary>
	/// <returns><c>true</c>, if TV, <c>false</c> otherwise.</returns>
	public override bool IsTV()
	{
		// Reports the same flag as the Ouya check, so every Ouya is treated as a TV.
		return isOuyaDevice;
	}
	/// <summary>
	/// Declared after the constructor, but their initializers run before its body.
	/// </summary>
	bool isLargeScreen = false;
	bool isOuyaDevice = false;

	/// <summary>
	/// Setups the local HUD IMAGE materials to a different rendering approach.
	/// </summary>
	/// <param name="materials">Materials.</param>
	public override void SetupHUD(Material[] materials)
	{
		// Android doesn't seem to support PNG8 for these colory type images, so we have 32 and 16-bit image to support various devices.
		TextAsset bytes;
		
		// Resources.Load drops the final extension, so these paths point to binary assets holding
		// PNG data. If the asset is missing or is not a TextAsset, bytes is null and reading
		// bytes.bytes throws.
		if(!isOuyaDevice)
		{
			bytes = Resources.Load("HUD/HUD_Android.png") as TextAsset;
		}
		else
		{
			bytes = Resources.Load("HUD/HUD_ouya.png") as TextAsset;
		}

		// Attempt to load the new texture.
		hudTexture = new Texture2D(1024, 1024);
		hudTexture.LoadImage(bytes.bytes);

		// Apply the new image to the materials.
		for(int i = 0; i < materials.Length; i++)
		{
			// Every material shares this one texture object. SetLastInputType reloads pixels into
			// it and so updates all of them, which means SetupHUD must run before it.
			materials[i].mainTexture = hudTexture;
		}

		// Only the raw bytes are released; the texture keeps its decoded pixels.
		Resources.UnloadAsset(bytes);
	}

	bool lastInputWasButton = false;
	Texture2D hudTexture = null;
	
	/// <summary>
	/// Used to determine whether or not the on screen buttons will be renderered.
	/// </summary>
	/// <param name="wasButton">If set to <c>true</c> was button.</param>
	public override void SetLastInputType(bool wasButton)
	{
		// Swaps the art only when the input type changes, and never on an Ouya. The flag below is
		// stored in every case and drives ShowOnScreenButtons.
		if(lastInputWasButton != wasButton && !isOuyaDevice)
		{
			TextAsset bytes;
			
			if(wasButton)
			{
				bytes = Resources.Load("HUD/HUD_controller.png") as TextAsset;
			}
			else
			{
				bytes = Resources.Load("HUD/HUD_Android.png") as TextAsset;
			}

			hudTexture.LoadImage(bytes.bytes);
			Resources.UnloadAsset(bytes);
		}
		
		lastInputWasButton = wasButton;
	}
}
