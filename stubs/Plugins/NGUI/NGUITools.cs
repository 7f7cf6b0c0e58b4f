// Stand-in for NGUI's NGUITools: AddChild instantiates a prefab under a parent.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Clones prefab under parent with a reset local position, rotation and scale, on the
	/// parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
