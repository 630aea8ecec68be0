/*
 * Receives its level index from LevelBook and, on a triggered touch, sends it by name to GoToLevel
 * on the object named Level Select Controller.
 */
using UnityEngine;

public class LevelSelectButton : MonoBehaviour {
	
	public int index;
	
	private LevelSelectController levelSelectController;
	
	public int Index {
		set {
			index = value;
		}
	}
	
	void Start () {
		GameObject controller = GameObject.Find("Level Select Controller");
		if (controller) {
			levelSelectController = controller.GetComponent<LevelSelectController>();
		}
	}
	
	public void Touch (bool triggered) {
		if (triggered) {
			levelSelectController.SendMessage("GoToLevel", index);
		}
	}
}
