// Stand-in for NGUI's UIPanel: holds an alpha, a depth and a clipping size; the view size is the
// clipping size, or the screen when the panel does not clip.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected int mDepth = 0;
	/// <summary>Size of the clipping region; zero means no clipping.</summary>
	public Vector2 clipSize = new Vector2(0f, 0f);

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 GetViewSize()
	{
		if (clipSize.x > 0f && clipSize.y > 0f) return clipSize;
		return new Vector2(Screen.width, Screen.height);
	}
}
