/*
 * The non-generic form of MyExtention.GetAllChildren<T>, for callers that want every descendant
 * Transform.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtention
{
	/// <summary>
	/// Every descendant Transform, sorted by name, without the root itself; the same as
	/// GetAllChildren&lt;Transform&gt;.
	/// </summary>
	public static List<Transform> GetAllChildren(this Transform _this, bool includeInactive = true)
	{
		return _this.GetAllChildren<Transform>(includeInactive);
	}
}
