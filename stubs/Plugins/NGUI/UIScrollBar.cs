// Stand-in for NGUI's UIScrollBar: holds its value and bar size (0 to 1).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public float value = 0f;
	public float barSize = 1f;
}
