/*
 * Places a web page over the screen area that an NGUI sprite covers. Awake finds the sprite, its
 * 2D collider and the UI camera, so it must run before Init. Init is called by Start when autoshow
 * is ON, or called by hand. It turns the collider bounds into screen margins, then creates the web
 * view and loads a URL built from accessurl and query pairs. Show and Hide both go through
 * ViewStat.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameExtention{
	public class NGUIWebview : MonoBehaviour {

		/// <summary>
		/// Wraps one query pair for the access URL; the constructor starts every entry with
		/// isdelete false.
		/// </summary>
		[Serializable]
		public class GetDataObj{

			public ActTransmission.GetData data;
			public bool isdelete;
			public bool isfoldout;


			//コンストラクタ
			public GetDataObj(ActTransmission.GetData newdata){
				data = newdata;
				isdelete = false;
			}

		}

		public List<GetDataObj> getdatas = new List<GetDataObj>();

		public List<EventDelegate> errdelegate = new List<EventDelegate>();

		public enum ServerMode{
			OFF,ON
		}
		[SerializeField]
		private ServerMode servermode = ServerMode.OFF;
		public ServerMode IsServerMode {
			get {
				return servermode;
			}
			set {
				servermode = value;
			}
		}

		[SerializeField]
		private string accessurl = null;

		public enum AutoShow{
			OFF,ON
		}
		[SerializeField]
		private AutoShow autoshow = AutoShow.OFF;

		[SerializeField]
		private string reloadurl = null;


		/// <summary>
		/// The setter is ignored with a warning until WebViewCreate has started a load; once
		/// allowed, it shows or hides the page and the bgcoll object together.
		/// </summary>
		public bool ViewStat {
			get {
				return view_stat;
			}
			set {

				if(!isinit)
				{
					DebugEx.AdLogWarning("NGUIWebview--->Init Err!!");
					return;
				}

				view_stat = value;
				IsColl2D = view_stat;

				if(webviewobj != null)
				{
					webviewobj.SetVisibility(view_stat);
				}
			}

		}

		[SerializeField]
		private UIBasicSprite ngui_sprite = null;


		[SerializeField]
		private GameObject bgcoll = null;

		public bool IsColl2D{

			get{return bgcoll.activeSelf;}
			set{bgcoll.SetActive(value);}

		}

		private Collider2D spritecoll2d = null;

		private Camera ui_camera = null;

		private UniWebView uniwebview = null;
		private WebViewObject webviewobj = null;

		private AdSettings.WebView.AdWebViewSettings.Margin margin;


		private bool isinit = false;


		private bool view_stat = false;


		void Awake(){

			// The name carries the current time of day with the colons removed, so instances
			// created in different seconds get different names.
			var namecreate_key = DateTime.Now.ToLongTimeString().Replace(":",string.Empty);
			gameObject.name = PublicMethod.StringBuild("NGUIWebview_",namecreate_key);

			if(ngui_sprite == null){
				ngui_sprite = gameObject.GetComponentInChildren<UIBasicSprite>();
			}

			ui_camera = UICamera.mainCamera;

			spritecoll2d = ngui_sprite.GetComponent<Collider2D>();

			uniwebview = gameObject.GetComponent<UniWebView>();

		}

		void Start(){

			if(autoshow == AutoShow.ON)
			{
				Init();
			}
		}

		public void Init(){

			SetMargin();

			WebViewCreate();

		}


		/// <summary>
		/// Converts the collider bounds to screen pixels and measures each margin from its own
		/// screen edge: on a 1080x1920 screen with bounds from (40,300) to (1040,900), left is 40,
		/// bottom 300, right 40 and top 1020. A sprite without a Collider2D first gets a
		/// BoxCollider2D sized to it, and the collider is disabled once measured.
		/// </summary>
		private void SetMargin(){

			if(spritecoll2d == null)
			{
				spritecoll2d = ngui_sprite.gameObject.AddComponent<BoxCollider2D>();
				ngui_sprite.autoResizeBoxCollider = true;
				ngui_sprite.ResizeCollider();
			}

			Vector3 point1 = ui_camera.WorldToScreenPoint(spritecoll2d.bounds.min);
			Vector3 point2 = ui_camera.WorldToScreenPoint(spritecoll2d.bounds.max);

			int margin_left = (int)point1.x;
			int margin_bottom = (int)point1.y;
			int margin_right = Screen.width - (int)point2.x;
			int margin_top = Screen.height - (int)point2.y;

			margin = new AdSettings.WebView.AdWebViewSettings.Margin(margin_left,margin_top,margin_right,margin_bottom);

			spritecoll2d.enabled = false;

		}

		/// <summary>
		/// データ生成
		/// </summary>
		private string DataCreate(){


			if(string.IsNullOrEmpty(accessurl)){

				return string.Empty;
			}

			string aid = "YOUR_APP_ID";

			string data = PublicMethod.StringBuild("?os=","android","&aid=",aid);

			getdatas.ForEach((getdata)=>{

				if(!string.IsNullOrEmpty(getdata.data.Key) && !string.IsNullOrEmpty(getdata.data.Value))
				{
					data = PublicMethod.StringBuild(data,getdata.data.ToString());
				}
			});

			return data;
		}

		/// <summary>
		/// 取得URLの作成
		/// </summary>
		/// <returns>The UR.</returns>
		private string GetAccessURL(){

			string url = string.Empty;

			// In ON mode the base URL is prefixed, so even an empty accessurl gives a non-empty
			// URL and lets Init succeed; in OFF mode an empty accessurl gives an empty URL.
			if(servermode == ServerMode.ON)
			{
				url = PublicMethod.StringBuild(ServerExamination.BaseURL,accessurl,DataCreate());
			}
			else
			{
				url = PublicMethod.StringBuild(accessurl,DataCreate());
			}

			Debug.Log("NGUItoWebview----->URL："+url);


			return url;
		}

		private void WebViewCreate(){

			string url = GetAccessURL();


			// The web view is built only once; a later Init recomputes margin but neither applies
			// it nor reloads.
			if(webviewobj == null){
				webviewobj = gameObject.AddComponent<WebViewObject>();
				webviewobj.Init((msg) => {
					
					Debug.Log(string.Format("CallFromJS[{0}]", msg));
					
				});
				
				webviewobj.SetMargins(margin.Left,margin.Top,margin.Right,margin.Bottom);
				
				try{
					// isinit, which gates ViewStat, becomes true only when a non-empty URL was
					// passed to the load call without an exception.
					if(!string.IsNullOrEmpty(url)){

						webviewobj.LoadURLWithData(url);
						isinit = true;
					}else{
						isinit = false;
					}

				}catch(Exception e)
				{
					isinit = false;
				}
			}

		}



		//表示
		public void Show(){

			DebugEx.AdLog("NGUItoWebview--->Show");

			ViewStat = true;
		}

		//非表示	
		public void Hide(){

			DebugEx.AdLog("NGUItoWebview--->Hide");

			ViewStat = false;
		}

		public void UniWebViewReload(string url)
		{
		}

		public void UniWebViewReload()
		{
		}

	}
}
