/*
 * Marks a float or int field with the range its inspector slider allows, as Unity's Range does.
 * It has no effect while the game runs.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class MyRangeAttribute : PropertyAttribute
{
	public readonly float min;
	public readonly float max;

	public MyRangeAttribute(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}
