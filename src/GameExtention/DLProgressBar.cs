using UnityEngine;
using System.Collections;

namespace GameExtention{

	public class DLProgressBar : MonoBehaviour {
		[SerializeField] GameObject body;
		[SerializeField] UILabel progresslabel;
		[SerializeField] UIBasicSprite progressbar;
		[SerializeField] [MyRange(0f,1f)] float waittime = 0.25f;

		public bool IsActive{
			get { return body.activeSelf; }
			set { body.SetActive(value); }
		}

		public void ProgressUpdate(int count,int maxcount){
			// Progress reaches 100% at count = maxcount - 1; for example, count 4 of 5 shows
			// 100.00%. With a maxcount of 1 the only item is the last, so it shows 100.00%.
			float progress = maxcount > 1 ? (float)count / (maxcount - 1) : 1f;
			if(progresslabel != null){
				progresslabel.text = progress.ToString("0.00%");
			}
			if(progressbar != null){
				progressbar.fillAmount = progress;
			}
		}

		public Coroutine ProgressEnd(){
			return StartCoroutine(IProgressEnd());
		}

		IEnumerator IProgressEnd(){
			// The bar stays visible for waittime seconds so the final value can be seen before it
			// hides.
			yield return new WaitForSeconds(waittime);
			IsActive = false;
		}
	}
}
