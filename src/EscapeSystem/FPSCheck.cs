using UnityEngine;
using UnityEngine.UI;

namespace EscapeSystem
{
	public class FPSCheck : MonoBehaviour
	{
		#region[フィールド]
		[SerializeField]
		private UILabel label;
		
		int farencount;                 // 経過したフレーム数
		float prevtime;	  				// 前回呼ばれたときの時間
		#endregion

		#region[メソッド]
		private void Start()
		{
			farencount = 0;
			// Timed from the frame before this one, as the first Update counts this frame.
			prevtime = Time.realtimeSinceStartup - Time.deltaTime;
		}
		
		private void Update()
		{
			farencount++;
			float time = Time.realtimeSinceStartup - prevtime;
			
			// The counter refreshes every half second or more, e.g. 30 frames in 0.5 s shows
			// 60.00.
			if(time >= 0.5f)
			{
                label.text = GetFPS(time).ToString(".00");
				farencount = 0;
				prevtime = Time.realtimeSinceStartup;
			}
		}
		
		public float GetFPS(float time)
		{
			return farencount / time;
		}
        #endregion
	}
}
