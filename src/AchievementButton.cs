/*
 * Forwards a triggered touch to the scene's achievements controller, which zooms onto this
 * button's object within its given row.
 */
using UnityEngine;

public class AchievementButton : MonoBehaviour {
	public string achievementIdentifier;
	public int row;
	private AchievementsController achievementController;
	
	// Use this for initialization
	void Start () {
		GameObject go = GameObject.Find("Achievements Controller");
		if (go) {
			achievementController = go.GetComponent<AchievementsController>();
		}
	}
	
	public void Touch(bool triggered) {
		if (triggered) {
			achievementController.ZoomIn(gameObject, row);
		}
	}
}
