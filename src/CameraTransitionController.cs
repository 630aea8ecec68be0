using UnityEngine;
using AdventureTime;

/// <summary>
/// The iris between scenes and the play button shown before a level starts. It lives in the
/// startup scene and is kept across loads. Loads run with Time.timeScale at 0, so the iris runs
/// on real time.
/// </summary>
public class CameraTransitionController : MonoBehaviour {

	/// <summary>
	/// The iris opening: scaled from 0 (closed, screen covered) to openScale (open).
	/// </summary>
	public Transform iris;
	public float openScale = 1.0f;
	public float irisDuration = 0.5f;
	public GameObject playButton;

	private bool animating;
	private bool closing;
	private float animationStartTime;

	/// <summary>
	/// True while the iris is opening or closing.
	/// </summary>
	public bool Animating {
		get { return animating; }
	}

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	void Update () {
		if (animating) {
			float t = Mathf.Clamp01((Time.realtimeSinceStartup - animationStartTime) / irisDuration);
			SetIris(closing ? 1.0f - t : t);
			if (t >= 1.0f) {
				animating = false;
				if (!closing) {
					// Fully open: nothing left to draw.
					iris.gameObject.SetActive(false);
				}
			}
		}
	}

	void SetIris (float openAmount) {
		iris.gameObject.SetActive(true);
		iris.localScale = Vector3.one * (openScale * openAmount);
	}

	void Begin (bool close) {
		closing = close;
		animating = true;
		animationStartTime = Time.realtimeSinceStartup;
		SetIris(close ? 1.0f : 0.0f);
	}

	/// <summary>
	/// Closes the iris over the scene being left.
	/// </summary>
	public void IrisOut () {
		Logger.Log("Iris out");
		Begin(true);
	}

	/// <summary>
	/// Opens the iris on the loaded scene.
	/// </summary>
	public void IrisIn () {
		Logger.Log("Iris in");
		Begin(false);
	}

	public void ShowPlayButton () {
		Logger.Log("Play button shown");
		playButton.SetActive(true);
	}

	public void HidePlayButton () {
		Logger.Log("Play button hidden");
		playButton.SetActive(false);
	}
}
