/*
 * Repeats a held button's press action. OnPress, sent by NGUI, records the hold and sets the first
 * repeat one interval ahead. Update then fires the first onPress delegate of the UIEventTrigger
 * once every interval while the hold lasts.
 */
using UnityEngine;

public class RepeatButton : MonoBehaviour {

	public GameObject lock_button = null;

	public bool IsLockButtonActive{

		get{

			// Without a lock_button this reports false, so the button repeats; with one, Update
			// repeats only while it is hidden.
			bool is_lock_button_active = false;

			if(lock_button != null)
				is_lock_button_active = lock_button.activeSelf;

			return is_lock_button_active;
		}
	}


	public float interval = 0.25f;

	private UIEventTrigger event_action;



	private bool mIsPressed;
	private float mNextClick;

	
	void Awake(){

		event_action = GetComponent<UIEventTrigger>();

	}

	// Use this for initialization
	void Start () {

	}


	// Update is called once per frame
	void Update () {


		// realtimeSinceStartup ignores timeScale, so repeats keep their pace while the game is
		// paused.
		if(mIsPressed && Time.realtimeSinceStartup > mNextClick 
		   && !IsLockButtonActive) {
			mNextClick = Time.realtimeSinceStartup + interval;

			if(event_action != null)
				event_action.onPress[0].Execute();
		}
	}
	
	private void OnPress(bool isPressed) {
		
		mIsPressed = isPressed;
		mNextClick = Time.realtimeSinceStartup + interval;
	}

	void OnDragStart () { Debug.Log("I was drag start!"); }
	/// <summary>Called when the drag event ends.</summary>

	void OnDragEnd () { Debug.Log("I was drag end!"); }

	void OnDragOver () { Debug.Log("I was drag over!"); }
	
	void OnDragOut () { Debug.Log("I was drag out!"); }

}
