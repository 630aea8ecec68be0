using UnityEngine;

/// <summary>
/// Only one controller is active at a time; during camera motion none is.
/// </summary>
public class AchievementsController : MonoBehaviour {
	public Transform questionMark;
	public GameObject rowOneController;
	public GameObject rowTwoController;
	public GameObject rowThreeController;
	public Transform[] achievementObjects;
	public Transform[] hiddenAchievements;
	public GameObject pickerController;	
	public Vector3 zoomOffset;
	public float zoomSpeed;
	public float doubleClickDelay;
	public GameObject firstAchievement;
	
	private GameObject currentController;
	private GameObject nextController;
	private GameObject mainCamera;
	private Vector3 initialCameraPosition;
	private Vector3 targetCameraPosition;
	private Vector3 startCameraPosition;
	private float cameraMotionStartTime;
	private bool zoomedIn;
	private float lastTouchTime;
	private Transform lastSelectedObject;
	
	private void Start() {
		// turn off all the controllers
		rowOneController.SetActive(false);	
		rowTwoController.SetActive(false);
		rowThreeController.SetActive(false);
		
		// hide the question mark object
		questionMark.gameObject.SetActive(false);
		
		currentController = pickerController;
		
		// get the list of unlocked objects
		InventoryManager im = InventoryManager.Instance;
		
		// replace any objects that aren't unlocked with a question mark
		for (int ii = 0; ii < achievementObjects.Length; ii++) {
			Transform t = achievementObjects[ii];
			
			// The object's name is the achievement id looked up in InventoryManager.
			string name = t.name;
			float status = im.GetAchievementStatus(name);
			
			// not unlocked
			if (status < 1.0f) {
				// Anything below 1.0 is locked: the real object is hidden and a question-mark copy
				// takes its place, pose and scale.
				Transform parent = t.parent;
				
				Transform newT = (Transform)GameObject.Instantiate(
					questionMark,
					t.position,
					t.rotation
				);
				
				newT.parent = parent;
				newT.localScale = t.localScale;
				
				t.gameObject.SetActive(false);
				
				newT.gameObject.SetActive(true);
			}
		}
		
		// store the camera for zooming
		mainCamera = GameObject.FindWithTag("MainCamera");
		initialCameraPosition = mainCamera.transform.position;
		targetCameraPosition = initialCameraPosition;
		zoomedIn = false;
	}
	
	public void ZoomIn(GameObject target, int row) {
		UISoundPlayer uiSoundPlayer = UISoundPlayer.GetPlayer();
		if (uiSoundPlayer) {
			uiSoundPlayer.PlayConfirm();
		}
		
		targetCameraPosition = target.transform.position + zoomOffset;
		cameraMotionStartTime = Time.time;
		startCameraPosition = mainCamera.transform.position;
		
		zoomedIn = true;
		
		// find the proper controller
		switch (row) {
		case 1:
			nextController = rowOneController;
			break;
		case 2:
			nextController = rowTwoController;
			break;
		case 3:
			nextController = rowThreeController;
			break;
		}
		
		// set the current achievement
		ElasticDragControl controller = nextController.GetComponent<ElasticDragControl>();
		
		// target must be one of the row's panes, or the row keeps its current pane.
		for (int ii = 0; ii < controller.panes.Length; ii++) {
			if (target.transform == controller.panes[ii]) {
				controller.SetCurrentPane(ii);
				break;
			}
		}
		
		// show off the large object information
		currentController.gameObject.SetActive(false);
	}
	
	public void ZoomOut() {
		targetCameraPosition = initialCameraPosition;
		cameraMotionStartTime = Time.time;
		startCameraPosition = mainCamera.transform.position;
		
		zoomedIn = false;
		
		nextController = pickerController;
		
		currentController.gameObject.SetActive(false);
		
		SelectionLost();
	}
	
	private void MoveVertically(bool up) {
		// check if this is at the lowest level and stop if so
		bool move = true;
		GameObject nextControllerObject = null;
		
		// Rows run 1 to 3 top to bottom; moving past the first or last row does nothing.
		if (currentController == rowOneController) {
			// move up
			if (up) {
				move = false;
				
			// move down
			} else {
				nextControllerObject = rowTwoController;
			}
		} else if (currentController == rowTwoController) {
			// move up
			if (up) {
				nextControllerObject = rowOneController;
				
			// move down
			} else {
				nextControllerObject = rowThreeController;
			}
		} else if (currentController == rowThreeController) {
			// move up
			if (up) {
				nextControllerObject = rowTwoController;
				
			// move down
			} else {
				move = false;
			}
		}
		
		// move to the other controller, if applicable
		if (move) {
			ElasticDragControl current = currentController.GetComponent<ElasticDragControl>();
			ElasticDragControl next = nextControllerObject.GetComponent<ElasticDragControl>();
			
			// Keeps the column where possible, e.g. pane 5 in a row of 4 panes clamps to pane 3.
			next.SetCurrentPane(Mathf.Min(current.GetCurrentPane(), next.panes.Length - 1));
			targetCameraPosition = next.GetCurrentPanePosition().position;
			// Keeps the camera's depth so the move is a pan between rows, not a zoom.
			targetCameraPosition.z = mainCamera.transform.position.z;
			startCameraPosition = mainCamera.transform.position;
			cameraMotionStartTime = Time.time;
			
			this.nextController = nextControllerObject;
			
			currentController.SetActive(false);
		}
	}
	
	public void SelectedObject(Transform theObject) {
		for (int ii = 0; ii < achievementObjects.Length; ii++) {
			Transform t = achievementObjects[ii];
			// check against the base object and the clone parent
			if (theObject == t || theObject == t.parent) {
				bool isHidden = false;
				
				// look for a hidden object
				for (int jj = 0; jj < hiddenAchievements.Length; jj++) {
					if (theObject == hiddenAchievements[jj] || theObject == hiddenAchievements[jj].parent) {
						isHidden = true;
						break;
					}
				}
				
				// copy the name
				PlatformTools.Instance.ShowAchievementDetails(t.name, isHidden);
				break;
			}
		}
		
		lastSelectedObject = theObject;
	}
	
	public void SelectionLost() {
		// reset the UI controller logic
		PlatformTools.Instance.HideAchievementDetails();
		
		lastSelectedObject = null;
	}
	
	private void Update() {
		// camera motion between the picker mode and the detail view
		if (cameraMotionStartTime > 0.0f) {
			Vector3 cameraPosition = Vector3.zero;
			
			// compute time denominator using zoomSpeed - time for the movement to occur
			// basically, divide the time passed by the speed and another time to limit
			// movement to the current time
			float denominator = (Time.time - cameraMotionStartTime) / zoomSpeed;
			if (denominator <= 1.0f) {
				cameraPosition.x = Mathfx.Hermite(startCameraPosition.x, targetCameraPosition.x, denominator);
				cameraPosition.y = Mathfx.Hermite(startCameraPosition.y, targetCameraPosition.y, denominator);
				cameraPosition.z = Mathfx.Hermite(startCameraPosition.z, targetCameraPosition.z, denominator);
				
				mainCamera.transform.position = cameraPosition;
				
			} else {
				// stop the camera motion, setting to a land of perfection
				mainCamera.transform.position = targetCameraPosition;
				cameraMotionStartTime = 0.0f;
				
				// activate the desired controller
				if (zoomedIn) {
					nextController.gameObject.SetActive(true);
					// Row controllers are reset on arrival; the picker is only reactivated.
					nextController.GetComponent<ElasticDragControl>().Reset();
				} else {
					nextController.gameObject.SetActive(true);
				}
				
				// keep track for later
				currentController = nextController;
			}
		
		// logic for the picker mode and if isn't moving the camera
		} else {		
			InputManager im = InputManager.Instance;
			
			if (currentController) {
				ElasticDragControl edc = currentController.GetComponent<ElasticDragControl>();
				
				// check if the current controller is an ElasticDragControl and if it is dragging,
				// stop selection changes
				if (edc) {
					// Details are hidden while dragging and shown once for the settled pane;
					// comparing with lastSelectedObject avoids resending every frame.
					if (edc.Dragging && lastSelectedObject != null) {
						SelectionLost();
						
					} else if (!edc.Dragging && edc.GetCurrentPanePosition() != lastSelectedObject) {
						SelectedObject(edc.GetCurrentPanePosition());
					}
				}
			}
			
			// capture keyboard hits
			if (im.GetTriggered(
				Constants.ActionToKey(Constants.ActionKeyMap.Menu_Back)
			)) {
				UISoundPlayer uiSoundPlayer = UISoundPlayer.GetPlayer();
				if (uiSoundPlayer) {
					uiSoundPlayer.PlayCancel();
				}
				
				if (zoomedIn) {
					ZoomOut();					
				} else {
					GameProgression.Instance.GoToPreviousLevel();
				}
			} else if (im.GetTriggered(
				Constants.ActionToKey(Constants.ActionKeyMap.Jump))
			) {
				if (!zoomedIn) {
					ZoomIn(firstAchievement, 1);
				}
			} else if (zoomedIn && im.GetTriggered(InputManager.KeyType.Up)) {
				// move the an achievement up an row if zoomed in
				MoveVertically(true);
				
			} else if (zoomedIn && im.GetTriggered(InputManager.KeyType.Down)) {
				// move the an achievement down an row if zoomed in
				MoveVertically(false);
			}
			
			// capture a double-click to see if we should zoom out
			if (zoomedIn && im.GetTouchTriggered(0)) {
				// A second touch within doubleClickDelay of the last zooms out; lastTouchTime of 0
				// means no earlier touch.
				if (lastTouchTime > 0.0f && Time.time - lastTouchTime < doubleClickDelay) {
					UISoundPlayer uiSoundPlayer = UISoundPlayer.GetPlayer();
					if (uiSoundPlayer) {
						uiSoundPlayer.PlayCancel();
					}
					
					ZoomOut();
				} else {
					lastTouchTime = Time.time;
				}
			}
		}
	}
}
