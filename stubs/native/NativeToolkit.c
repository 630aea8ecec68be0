/* Stands in for the iOS native toolkit behind NativeToolkitBinding (built into lib__Internal.so): every
 * _nativeToolkit* entry point prints its call on stdout ("ios: showResults(10, 45, ...)"), the inventory
 * written is kept and read back as a fresh malloc'ed copy (.NET frees returned strings) and saved to a file
 * once the example hands one on (standInSaveInventoryTo), the locale comes from LANG, the cloud is
 * unavailable. It unlocks and grants nothing. C bool parameters are int: .NET marshals bool as a 4-byte integer. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define S(s) (s) ? "\"" : "", (s) ? (s) : "null", (s) ? "\"" : ""
#define B(b) (b) ? "true" : "false"
#define SAY(...) (printf("ios: " __VA_ARGS__), printf("\n"), fflush(stdout))

static char *inventory;
static char *saveFile;

static char *copy(const char *s)
{
	return s ? strcpy(malloc(strlen(s) + 1), s) : NULL;
}

static void keep(const char *s)
{
	FILE *file;
	free(inventory);
	inventory = copy(s);
	if (saveFile && (file = fopen(saveFile, "w"))) {
		fputs(s ? s : "", file);
		fclose(file);
	}
}

/* Not a toolkit entry point: the example's --save FILE. The inventory saved in the file is read now (none if
 * the file is missing), and each one written from now on is saved there. */
void standInSaveInventoryTo(const char *path)
{
	FILE *file = fopen(path, "r");
	long length;
	saveFile = copy(path);
	free(inventory);
	inventory = NULL;
	if (file) {
		fseek(file, 0, SEEK_END);
		length = ftell(file);
		rewind(file);
		inventory = malloc(length + 1);
		inventory[fread(inventory, 1, length, file)] = 0;
		fclose(file);
	}
}

void _nativeToolkitInit(void) { SAY("init()"); }
void _nativeToolkitActivateUIWithController(const char *name) { SAY("activateUIWithController(%s%s%s)", S(name)); }
void _nativeToolkitDeactivateUIWithController(const char *name) { SAY("deactivateUIWithController(%s%s%s)", S(name)); }
void _nativeToolkitPreloadUIWithController(const char *name) { SAY("preloadUIWithController(%s%s%s)", S(name)); }
void _nativeToolkitShowTextDisplay(int world, int level) { SAY("showTextDisplay(%d, %d)", world, level); }
void _nativeToolkitShowItemRequiredDialog(const char *id) { SAY("showItemRequiredDialog(%s%s%s)", S(id)); }
void _nativeToolkitShowSpecialItemDialog(int world) { SAY("showSpecialItemDialog(%d)", world); }
void _nativeToolkitGoToWebSite(void) { SAY("goToWebSite()"); }
void _nativeToolkitShowAwardItemDialog(const char *item, int showStoreButton) { SAY("showAwardItemDialog(%s%s%s, %s)", S(item), B(showStoreButton)); }
void _nativeToolkitShowCodeDialog(void) { SAY("showCodeDialog()"); }
void _nativeToolkitShowCodeResultDialog(const char *result) { SAY("showCodeResultDialog(%s%s%s)", S(result)); }
void _nativeToolkitDispatchTrackedEvents(void) { SAY("dispatchTrackedEvents()"); }
void _nativeToolkitTrackEvent(const char *category, const char *action, const char *label, int value) { SAY("trackEvent(%s%s%s, %s%s%s, %s%s%s, %d)", S(category), S(action), S(label), value); }
void _nativeToolkitTrackPageView(const char *page) { SAY("trackPageView(%s%s%s)", S(page)); }
void _nativeToolkitSetIntroStep(int step) { SAY("setIntroStep(%d)", step); }
void _nativeToolkitShowUpsell(int world, int previewUnlocked) { SAY("showUpsell(%d, %s)", world, B(previewUnlocked)); }

void _nativeToolkitShowResults(int bonusPoints, int coinPoints, int coinCount, int totalCoins, int secretPoints,
	int scorePoints, int recordPoints, int walletPoints, int rank, int extraPoints)
{
	SAY("showResults(%d, %d, %d, %d, %d, %d, %d, %d, %d, %d)", bonusPoints, coinPoints, coinCount, totalCoins,
		secretPoints, scorePoints, recordPoints, walletPoints, rank, extraPoints);
}

void _nativeToolkitWriteInventory(const char *s) { SAY("writeInventory(%s%s%s)", S(s)); keep(s); }
char *_nativeToolkitReadInventory(void) { SAY("readInventory()"); return copy(inventory); }
void _nativeToolkitSetStoreContent(const char *content) { SAY("setStoreContent(%s%s%s)", S(content)); }
void _nativeToolkitUpdateInventory(const char *s) { SAY("updateInventory(%s%s%s)", S(s)); keep(s); }
void _nativeToolkitExitStore(void) { SAY("exitStore()"); }
void _nativeToolkitUpdateWallet(int wallet) { SAY("updateWallet(%d)", wallet); }
void _nativeToolkitShowCreditsDialog(void) { SAY("showCreditsDialog()"); }

char *_nativeToolkitGetLocale(void)
{
	const char *lang = getenv("LANG");
	size_t length = lang ? strcspn(lang, ".@") : 0;
	char *locale;
	SAY("getLocale()");
	if (length == 0 || strncmp(lang, "C", length) == 0 || strncmp(lang, "POSIX", length) == 0)
		return copy("en");
	locale = malloc(length + 1);
	memcpy(locale, lang, length);
	locale[length] = 0;
	return locale;
}

void _nativeToolkitSetAchievementProgress(const char *name, float progress, int silent) { SAY("setAchievementProgress(%s%s%s, %g, %s)", S(name), progress, B(silent)); }
void _nativeToolkitLoadAchievements(void) { SAY("loadAchievements()"); }
void _nativeToolkitShowAchievementDetails(const char *name, int unlocked, int hidden) { SAY("showAchievementDetails(%s%s%s, %s, %s)", S(name), B(unlocked), B(hidden)); }
void _nativeToolkitConfirmAchievements(const char *json) { SAY("confirmAchievements(%s%s%s)", S(json)); }
void _nativeToolkitSetCloudEnabled(int enabled) { SAY("setCloudEnabled(%s)", B(enabled)); }
void _nativeToolkitCheckCloudStorage(void) { SAY("checkCloudStorage()"); }
int _nativeToolkitGetCloudDataAvailable(void) { SAY("getCloudDataAvailable()"); return 0; }
int _nativeToolkitGetCloudAvailable(void) { SAY("getCloudAvailable()"); return 0; }
void _nativeToolkitShowCloudWarningDialog(void) { SAY("showCloudWarningDialog()"); }
void _nativeToolkitShowCloudEnableDialog(void) { SAY("showCloudEnableDialog()"); }
void _nativeToolkitShowKnightmareLockedDialog(void) { SAY("showKnightmareLockedDialog()"); }
void _nativeToolkitLaunchTwitter(void) { SAY("launchTwitter()"); }
void _nativeToolkitLaunchFacebook(void) { SAY("launchFacebook()"); }
void _nativeToolkitLaunchGooglePlus(void) { SAY("launchGooglePlus()"); }
void _nativeToolkitLaunchLink(const char *link) { SAY("launchLink(%s%s%s)", S(link)); }
void _nativeToolkitSetSocialMediaPlugStatus(int facebook, int googlePlus) { SAY("setSocialMediaPlugStatus(%s, %s)", B(facebook), B(googlePlus)); }
