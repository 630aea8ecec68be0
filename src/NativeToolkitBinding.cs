using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Provides wrappers for the native toolkit methods.
/// </summary>
public class NativeToolkitBinding
{
    /// <summary>
    /// "__Internal" binds to symbols linked statically into the app binary, as on iOS, rather than
    /// to a separately loaded library. Each extern name must match an exported C function exactly,
    /// or the call fails at runtime when first invoked, not at build time.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _nativeToolkitInit();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitActivateUIWithController(string controllerName);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitDeactivateUIWithController(string controllerName);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitPreloadUIWithController(string controllerName);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowTextDisplay(int world, int level);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowItemRequiredDialog(string requiredIdentifier);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowSpecialItemDialog(int world);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitGoToWebSite();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowAwardItemDialog(string item, bool showStoreButton);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowCodeDialog();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowCodeResultDialog(string result);

    /// <summary>
    /// Events queued by _nativeToolkitTrackEvent and _nativeToolkitTrackPageView are sent when this
    /// is called. No batching or timing is controlled from managed code.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _nativeToolkitDispatchTrackedEvents();

    /// <summary>
    /// Strings are marshalled as null-terminated C strings, and a null reference arrives as a null
    /// pointer, so the native side must tolerate null for category, action and label.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _nativeToolkitTrackEvent(string category, string action, string label, int value);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitTrackPageView(string page);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitSetIntroStep(int step);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowUpsell(int world, bool previewUnlocked);

    /// <summary>
    /// The ten ints are passed by position. The order here, in showResults and on the native side
    /// must stay identical, because swapping two arguments still compiles but shows the wrong
    /// values.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowResults(
        int bonusPoints,
        int coinPoints,
        int coinCount,
        int totalCoins,
        int secretPoints,
        int scorePoints,
        int recordPoints,
        int walletPoints,
        int rank,
        int extraPoints);

    /// <summary>
    /// The inventory crosses as one opaque string and is not serialized or checked here.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _nativeToolkitWriteInventory(string inventory);

    /// <summary>
    /// The runtime marshaller takes ownership of a returned C string and frees it after copying. So
    /// the native side must return a freshly allocated buffer, not a static or borrowed pointer.
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _nativeToolkitReadInventory();

    /// <summary>
    /// The store content is passed as an opaque string whose format the native store expects.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _nativeToolkitSetStoreContent(string content);

    /// <summary>
    /// This takes the same opaque string form as _nativeToolkitWriteInventory.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _nativeToolkitUpdateInventory(string inventory);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitExitStore();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitUpdateWallet(int wallet);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowCreditsDialog();

    /// <summary>
    /// The returned string is freed after copying, as for _nativeToolkitReadInventory, so the
    /// native side must hand back a new allocation on every call.
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _nativeToolkitGetLocale();

    /// <summary>
    /// The float is passed through unchanged, so any range the native side expects for progress is
    /// not enforced here.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _nativeToolkitSetAchievementProgress(string name, float progress, bool silent);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitLoadAchievements();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowAchievementDetails(string name, bool unlocked, bool hidden);

    /// <summary>
    /// The achievements are passed as one JSON string, and its format is defined only by the native
    /// side.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _nativeToolkitConfirmAchievements(string achievementsJson);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitSetCloudEnabled(bool enabled);

    [DllImport("__Internal")]
    private static extern void _nativeToolkitCheckCloudStorage();

    /// <summary>
    /// Without a MarshalAs attribute, bool is marshalled as a 4-byte integer, where any nonzero
    /// value reads as true. The native signature must return a matching 4-byte type.
    /// </summary>
    [DllImport("__Internal")]
    private static extern bool _nativeToolkitGetCloudDataAvailable();

    [DllImport("__Internal")]
    private static extern bool _nativeToolkitGetCloudAvailable();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowCloudWarningDialog();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowCloudEnableDialog();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitShowKnightmareLockedDialog();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitLaunchTwitter();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitLaunchFacebook();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitLaunchGooglePlus();

    [DllImport("__Internal")]
    private static extern void _nativeToolkitLaunchLink(string link);

    /// <summary>
    /// Both flags are sent together in every call, so the caller must pass the current value of
    /// each, not just the one that changed.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _nativeToolkitSetSocialMediaPlugStatus(bool facebook, bool googlePlus);

    /// <summary>
    /// Initializes the mechanism for communicating with native code.
    /// Must be called before calling any native UI-related methods.
    /// </summary>
    public static void init()
    {
        // Only the macOS editor is excluded here, because no native library is linked into the
        // editor. Every wrapper below repeats this same check, so a new wrapper must copy it or it
        // will fail to resolve its entry point when run in the editor.
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            // This is meant to run once, before any UI call such as activateUIWithController, per
            // the summary above.
            _nativeToolkitInit();
        }
    }

    /// <summary>
    /// Activates the native user interface for the specified controller.
    /// </summary>
    /// <param name="controllerName">Controller name.</param>
    public static void activateUIWithController(string controllerName)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitActivateUIWithController(controllerName);
        }
    }

    /// <summary>
    /// Deactivates the native user interface for the specified controller.
    /// </summary>
    /// <param name="controllerName">Controller name.</param>
    public static void deactivateUIWithController(string controllerName)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitDeactivateUIWithController(controllerName);
        }
    }

    /// <summary>
    /// Preloads the native user interface for the specified controller.
    /// </summary>
    /// <param name="controllerName">Controller name.</param>
    public static void preloadUIWithController(string controllerName)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitPreloadUIWithController(controllerName);
        }
    }

    /// <summary>
    /// Signals to the native code that the text display should be shown for
    /// the specified world and level.
    /// </summary>
    /// <param name="world">World.</param>
    /// <param name="level">Level.</param>
    public static void showTextDisplay(int world, int level)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowTextDisplay(world, level);
        }
    }

    /// <summary>
    /// Signals to the native code that the item required dialog should be
    /// shown.
    /// </summary>
    /// <param name="requiredIdentifier">Required identifier.</param>
    public static void showItemRequiredDialog(string requiredIdentifier)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowItemRequiredDialog(requiredIdentifier);
        }
    }

    /// <summary>
    /// Signals to the native code that the special item dialog should be
    /// shown for the specified world.
    /// </summary>
    /// <param name="world">World.</param>
    public static void showSpecialItemDialog(int world)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowSpecialItemDialog(world);
        }
    }

    /// <summary>
    /// Signals to the native code that the website should be shown.
    /// </summary>
    public static void goToWebSite()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitGoToWebSite();
        }
    }

    /// <summary>
    /// Signals to the native code that the award item dialog should be shown
    /// with the specified identifier.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="showStoreButton">If set to <c>true</c> show store button.</param>
    public static void showAwardItemDialog(string item, bool showStoreButton)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowAwardItemDialog(item, showStoreButton);
        }
    }

    /// <summary>
    /// Signals to the native code that the code dialog should be shown.
    /// </summary>
    public static void showCodeDialog()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowCodeDialog();
        }
    }

    /// <summary>
    /// Signals to the native code that the code result dialog should be shown
    /// with the specified result.
    /// </summary>
    /// <param name="result">Result.</param>
    public static void showCodeResultDialog(string result)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowCodeResultDialog(result);
        }
    }

    /// <summary>
    /// Signals to the native code that tracked events should be dispatched.
    /// </summary>
    public static void dispatchTrackedEvents()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitDispatchTrackedEvents();
        }
    }

    /// <summary>
    /// Tracks the specified event with the specified category, action, label,
    /// and value.
    /// </summary>
    /// <param name="category">Category.</param>
    /// <param name="action">Action.</param>
    /// <param name="label">Label.</param>
    /// <param name="value">Value.</param>
    public static void trackEvent(string category, string action, string label, int value)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitTrackEvent(category, action, label, value);
        }
    }

    /// <summary>
    /// Tracks the view for the specified page.
    /// </summary>
    /// <param name="page">Page.</param>
    public static void trackPageView(string page)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitTrackPageView(page);
        }
    }

    /// <summary>
    /// Signals to the native code that the intro has reached the specified
    /// step.
    /// </summary>
    /// <param name="step">Step.</param>
    public static void setIntroStep(int step)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitSetIntroStep(step);
        }
    }

    /// <summary>
    /// Signals to the native code that the upsell dialog for the specified world
    /// should be shown.
    /// </summary>
    /// <param name="world">World.</param>
    /// <param name="previewUnlocked">Whether the preview is unlocked.</param>
    public static void showUpsell(int world, bool previewUnlocked)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowUpsell(world, previewUnlocked);
        }
    }

    /// <summary>
    /// Signals to the native code that the results should be displayed with the
    /// specified values.
    /// </summary>
    public static void showResults(
        int bonusPoints,
        int coinPoints,
        int coinCount,
        int totalCoins,
        int secretPoints,
        int scorePoints,
        int recordPoints,
        int walletPoints,
        int rank,
        int extraPoints)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            // The argument order must mirror the extern declaration one to one, because every
            // parameter is an int and the compiler cannot catch a transposition.
            _nativeToolkitShowResults(
                bonusPoints,
                coinPoints,
                coinCount,
                totalCoins,
                secretPoints,
                scorePoints,
                recordPoints,
                walletPoints,
                rank,
                extraPoints);
        }
    }

    /// <summary>
    /// Signals to the native code that the specified inventory should be
    /// saved.
    /// </summary>
    /// <param name="inventory">Inventory.</param>
    public static void writeInventory(string inventory)
    {
        // In the editor the write is dropped, and a later readInventory returns null rather than
        // this value.
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitWriteInventory(inventory);
        }
    }

    /// <summary>
    /// Signals to the native code that the inventory should be read.
    /// Returns the inventory.
    /// </summary>
    /// <returns>The inventory.</returns>
    public static string readInventory()
    {
        // On device this returns whatever the native layer stored through writeInventory or
        // updateInventory, without parsing or validation.
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            return _nativeToolkitReadInventory();
        }

        // In the editor no inventory is read, so callers get null and must treat it as "no saved
        // inventory" rather than as an empty string.
        return null;
    }

    /// <summary>
    /// Signals to the native code that it should load the store
    /// using the specified content.
    /// </summary>
    /// <param name="content">Content.</param>
    public static void setStoreContent(string content)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitSetStoreContent(content);
        }
    }

    /// <summary>
    /// Signals to the native code that it should update the specified
    /// inventory.
    /// </summary>
    /// <param name="inventory">Inventory.</param>
    public static void updateInventory(string inventory)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitUpdateInventory(inventory);
        }
    }

    /// <summary>
    /// Signals to the native code that the store is being exited.
    /// </summary>
    public static void exitStore()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitExitStore();
        }
    }

    /// <summary>
    /// Signals to the native code that it should update the wallet with the
    /// specified value.
    /// </summary>
    /// <param name="wallet">Wallet.</param>
    public static void updateWallet(int wallet)
    {
        // The wallet is sent as a plain int with no range check. The native display receives
        // whatever value is passed.
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitUpdateWallet(wallet);
        }
    }

    /// <summary>
    /// Signals to the native code that it should show the credits dialog.
    /// </summary>
    public static void showCredits()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowCreditsDialog();
        }
    }

    /// <summary>
    /// Gets the locale.
    /// </summary>
    /// <returns>The locale.</returns>
    public static string getLocale()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            return _nativeToolkitGetLocale();
        }

        // The editor always reports "en", so locale-dependent paths for other languages can only
        // be exercised on a device.
        return "en";
    }

    /// <summary>
    /// Sets the achievement progress with the specified name, progress, and
    /// silent.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="progress">Progress.</param>
    /// <param name="silent">If set to <c>true</c> silent.</param>
    public static void setAchievementProgress(string name, float progress, bool silent)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitSetAchievementProgress(name, progress, silent);
        }
    }

    /// <summary>
    /// Signals to the native code that it should load achievements.
    /// </summary>
    public static void loadAchievements()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitLoadAchievements();
        }
    }

    /// <summary>
    /// Signals to the native code that it should show the details for an
    /// achievement with the specified name, unlocked, and hidden values.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="unlocked">If set to <c>true</c> unlocked.</param>
    /// <param name="hidden">If set to <c>true</c> hidden.</param>
    public static void showAchievementDetails(string name, bool unlocked, bool hidden)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowAchievementDetails(name, unlocked, hidden);
        }
    }

    /// <summary>
    /// Signals to the native code that it should confirm the specified
    /// achievements.
    /// </summary>
    /// <param name="achievementsJson">Achievements json.</param>
    public static void confirmAchievements(string achievementsJson)
    {
        // In the editor no confirmation is sent, so any native-side bookkeeping of confirmed
        // achievements does not happen there.
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitConfirmAchievements(achievementsJson);
        }
    }

    /// <summary>
    /// Signals to the native code that cloud should be enabled or disabled.
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enabled.</param>
    public static void setCloudEnabled(bool enabled)
    {
        // In the editor this does nothing, so the enabled state is never recorded there, and
        // getCloudAvailable still returns false.
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitSetCloudEnabled(enabled);
        }
    }

    /// <summary>
    /// Signals to the native code that it should check cloud storage.
    /// </summary>
    public static void checkCloudStorage()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitCheckCloudStorage();
        }
    }

    /// <summary>
    /// Gets the cloud data availability.
    /// </summary>
    public static bool getCloudDataAvailable()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            return _nativeToolkitGetCloudDataAvailable();
        }

        // The editor always reports that no cloud data is available, so cloud restore paths never
        // run there.
        return false;
    }

    /// <summary>
    /// Gets the cloud availability.
    /// </summary>
    public static bool getCloudAvailable()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            return _nativeToolkitGetCloudAvailable();
        }

        // The editor always reports cloud storage as unavailable, which keeps cloud enable and
        // warning flows from being reached there.
        return false;
    }

    /// <summary>
    /// Signals to the native code that the cloud warning should be shown.
    /// </summary>
    public static void showCloudWarningDialog()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowCloudWarningDialog();
        }
    }

    /// <summary>
    /// Signals to the native code that the cloud enable dialog should be shown.
    /// </summary>
    public static void showCloudEnableDialog()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowCloudEnableDialog();
        }
    }

    /// <summary>
    /// Signals to the native code that the Knightmare locked dialog should be
    /// shown.
    /// </summary>
    public static void showKnightmareLockedDialog()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitShowKnightmareLockedDialog();
        }
    }

    /// <summary>
    /// Signals to the native code that the Twitter page should be opened.
    /// </summary>
    public static void launchTwitter()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitLaunchTwitter();
        }
    }

    /// <summary>
    /// Signals to the native code that the Facebook page should be opened.
    /// </summary>
    public static void launchFacebook()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitLaunchFacebook();
        }
    }

    /// <summary>
    /// Signals to the native code that the Google+ page should be opened.
    /// </summary>
    public static void launchGooglePlus()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitLaunchGooglePlus();
        }
    }

    /// <summary>
    /// Signals to the native code that the specified link should be opened.
    /// </summary>
    /// <param name="link">Link.</param>
    public static void launchLink(string link)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitLaunchLink(link);
        }
    }

    /// <summary>
    /// Sets the status of the Facebook and Google+ social media plugs.
    /// </summary>
    /// <param name="facebook">If set to <c>true</c> facebook.</param>
    /// <param name="googlePlus">If set to <c>true</c> google plus.</param>
    public static void setSocialMediaPlugStatus(bool facebook, bool googlePlus)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _nativeToolkitSetSocialMediaPlugStatus(facebook, googlePlus);
        }
    }
}
