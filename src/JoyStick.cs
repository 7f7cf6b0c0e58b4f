/*
 * Drives an on-screen joystick. Show places the background at the pointer. Each JoysticUpdate call
 * from outside moves the knob to the pointer, clamps it to a circle and turns its offset into
 * Velocity. Hide clears Velocity, so readers see no input.
 */
using UnityEngine;

public class JoyStick : MonoBehaviour {


	[Button("Cache", "Cache")]
	public int cache_button = 0;

	[SerializeField]
	private UIBasicSprite stick = null;
	[SerializeField]
	private UIBasicSprite stickbg = null;

	[SerializeField]
	private Camera ui_camera;

	private float _maxRadius;

	private const float MAX_RADIUS_RATE = 0.55f;


	public bool IsActive
	{
		get { return stickbg.cachedGameObject.activeSelf; }
		private set { stickbg.SetActive(value); }
	}

	public Vector2 Velocity {
		get;
		private set;
	}

	public Vector3 StickPos
	{
		get{ return stick.cachedTransform.position; }
		private set { stick.cachedTransform.position = value; }
	}

	public Vector3 StickLocalPos
	{
		get { return stick.cachedTransform.localPosition; }
		private set { stick.cachedTransform.localPosition = value; }
	}

	public Vector3 StickBgPos
	{
		get { return stickbg.cachedTransform.position; }
		private set { stickbg.cachedTransform.position = value; }
	}

	/// <summary>
	/// Takes the first child as the background, that child's first child as the knob, and the
	/// camera from the UICamera under the enclosing UIRoot.
	/// </summary>
	private void Cache()
	{
		if(transform.childCount >= 1)
		{
			stickbg = transform.GetChild(0).GetComponent<UIBasicSprite>();
			if(stickbg.cachedTransform.childCount >= 1)
			{
				stick = stickbg.cachedTransform.GetChild(0).GetComponent<UIBasicSprite>();
			}
		}

		var uiRoot = transform.GetComponentInParent<UIRoot>();

		ui_camera = uiRoot.transform.GetComponentInChildren<UICamera>().cachedCamera;
	}


	void Awake(){

		if(stickbg == null || stick == null || ui_camera == null)
            Cache();

		if(stickbg == null || stick == null || ui_camera == null)
			enabled = false;
		

		Velocity = Vector2.zero;
		// With a background 200 high, the knob may travel 110 units from the centre.
		_maxRadius = stickbg.height * MAX_RADIUS_RATE;
	}

	public void Show(){
		IsActive = true;
		StickBgPos = ui_camera.ScreenToWorldPoint(Input.mousePosition);
		StickPos = Vector3.zero;

	}
	public void Hide(){
		IsActive = false;
		Velocity = Vector2.zero;
	}


	public void JoysticUpdate(){

		Move();
	}

	private void Move()
	{
		if(!IsActive)
			return;

		var pos = ui_camera.ScreenToWorldPoint(Input.mousePosition);
		StickPos = pos;

		// The local position is measured from the background centre; past _maxRadius it is pulled
		// back to the rim along the same angle.
		var distance = Vector3.Distance(Vector3.zero, StickLocalPos);
		if(distance > _maxRadius)
		{
			var rad = CalcRadian(Vector3.zero, StickLocalPos);
			var newPos = Vector3.zero;
			newPos.x = _maxRadius * Mathf.Cos(rad);
			newPos.y = _maxRadius * Mathf.Sin(rad);
			StickLocalPos = newPos;
		}

		// Each axis lands in -1..1: with a radius of 110, an offset of (220,0) is clamped to
		// (110,0) and gives (1,0), while (55,0) gives (0.5,0).
		Velocity = new Vector2(StickLocalPos.x/_maxRadius,StickLocalPos.y/_maxRadius);
	}

    private float CalcRadian(Vector3 from, Vector3 to)
    {
        float dx = to.x - from.x;
        float dy = to.y - from.y;

        return Mathf.Atan2(dy, dx);
    }


}
