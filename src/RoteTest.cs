using UnityEngine;

/// <summary>
/// タイルマップ間違い探しギミック回転
/// </summary>
public class RoteTest : MonoBehaviour 
{
	[SerializeField] private Transform dummypointer;
	[SerializeField] private Transform disc;

	private float dummyoffset;
	private float discoffset;

	private bool mouseisup = true;

	private void Update()
	{
		if(Input.GetMouseButton(0))
		{
			Vector3 worldpoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			Collider2D coll = Physics2D.OverlapPoint(worldpoint);

			if (coll == null) return;

			RaycastHit2D hit2d = Physics2D.Raycast(worldpoint, Vector2.up, Mathf.Infinity);
			
			if (hit2d.transform.name == "disc")
			{
				// dummypointer is turned to face the hit point; its z angle gives the drag angle.
				dummypointer.LookAt(hit2d.point, Vector3.forward);

				// The first frame of a press records the start angles; later frames apply the
				// change until the button is released.
				if (mouseisup)
				{
					dummyoffset = dummypointer.eulerAngles.z;
					discoffset = disc.eulerAngles.z;
					mouseisup = false;
				}
				else
				{
					// The disc turns by the pointer's change in angle, with the sign inverted. For
					// example, with disc 30 and pointer moving from 10 to 40, the disc goes to 0.
					var euler = discoffset + (dummyoffset - dummypointer.eulerAngles.z);

					var v = disc.eulerAngles;
					v.z = euler;

					disc.eulerAngles = v;
				}

			}
		}
		else
		{
			mouseisup = true;
		}
	}
}
