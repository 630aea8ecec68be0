using UnityEngine;

/// <summary>
/// Menu confirm and cancel sounds, played through the Audio Director. It lives on the object
/// named "UI Sound Player" in the startup scene and is kept across loads.
/// </summary>
public class UISoundPlayer : MonoBehaviour {

	public AudioClip confirmSound;
	public AudioClip cancelSound;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Gets the player if it exists, looked up by name like AudioDirector.GetDirector.
	/// </summary>
	public static UISoundPlayer GetPlayer () {
		UISoundPlayer player = null;
		GameObject obj = GameObject.Find("UI Sound Player");
		if (obj) {
			player = obj.GetComponent<UISoundPlayer>();
		}
		return player;
	}

	public void PlayConfirm () {
		Play(confirmSound);
	}

	public void PlayCancel () {
		Play(cancelSound);
	}

	void Play (AudioClip clip) {
		AudioDirector director = AudioDirector.GetDirector();
		if (director && clip) {
			director.PlayOneShot(clip);
		}
	}
}
