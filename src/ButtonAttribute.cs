/*
 * Draws an inspector button, labelled Name, that calls the component's method Function. It has
 * no effect while the game runs.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class ButtonAttribute : PropertyAttribute
{
	public readonly string Function;
	public readonly string Name;

	public ButtonAttribute(string function, string name)
	{
		this.Function = function;
		this.Name = name;
	}
}
