/*
 * Marks a public handler that is wired up in the editor (an NGUI event list on a button), so
 * that it is not taken for unused code. It has no effect while the game runs.
 */
using System;

namespace GameExtention
{
	[AttributeUsage(AttributeTargets.Method)]
	public class EditorCallAttribute : Attribute
	{
	}
}
