/*
 * A UI element that fades through a mask texture: Range is how far the cut-out has gone, and
 * UpdateMaskCutout redraws the mask for a new range. FadeImage and FadeUI implement it.
 */

public interface IFade
{
	float Range { get; }

	void UpdateMaskCutout(float range);
}
