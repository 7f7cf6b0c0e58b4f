/*
 * Holds the item boxes found under the toolbar's item bar and keeps the held items packed in
 * order. After a change, the current items are cached, every box gets ItemUsed, and the cached
 * items are set back into boxes that report no item. Init must run first: it fills the box list,
 * takes the up-screen from the game manager and hooks the given event into each box. Pickups,
 * uses, swaps and combines all go through this cache and refill pair.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UI;

namespace EscapeSystem
{
	/// <summary>
	/// アイテム配置用、親オブジェクト
	/// </summary>
	public class ItemManager : MonoBehaviour
	{
		/// <summary>
		/// Picks whether ItemGet fills the first free box before the bar is cached (RIGHT) or after
		/// it (LEFT).
		/// </summary>
		private enum ItemGetType
		{
			LEFT,
			RIGHT,
		}
		[SerializeField]
		private ItemGetType itemget_type;

		[SerializeField]
		private bool ismakepixel;
		public bool IsMakePixel
		{
			get{ return ismakepixel; }
		}

		[SerializeField]
		private Vector2 itemsize;

		private enum UpItemPrevShow
		{
			OFF,
			ON
		}
		[SerializeField]
		private UpItemPrevShow prevshow;
		public bool IsPrevShow
		{
			get { return prevshow == UpItemPrevShow.ON; }
		}

		private BaseGameManager manager;

		/// <summary>
		/// Filled only by Init, in the order GetComponentsInChildren returns the boxes, and this
		/// order is the order the items are packed in.
		/// </summary>
		private List<ItemBox> itemboxs = new List<ItemBox>();

		private UIToolBar ui_toolbar;
		private UpScreenManager upscreen;

		public Vector2 GetItemSize
		{
			get{ return itemsize; }
		}

		/// <summary>
		/// セットされているアイテムの個数
		/// </summary>
		public int ItemCount
		{
			get { return itemboxs.Where(item => item.IsItem).ToList().Count; }
		}

		public void Init(BaseGameManager _manager, ItemBox.ItemUpDelegate _event){
			this.manager = _manager;

			this.upscreen = this.manager.GetUpScreen;

			this.ui_toolbar = this.manager.GetUIManager.ToolBar;
			if (this.ui_toolbar != null) {
				var item_bar_obj = this.ui_toolbar.Topbar.GetItemBoxObj;
				if (item_bar_obj != null) {
					// The true argument also collects boxes on inactive objects, so hidden slots
					// still join the bar.
					var itboxs = item_bar_obj.GetComponentsInChildren<ItemBox> (true).ToList ();
					// 各アイテムの初期化。
					itboxs.ForEach (itembox => {
						if (itembox != null) {
							itembox.Init (this, this.upscreen);
							itembox.SetUpEvent (_event);
							// アイテムバーにセット
							itemboxs.Add (itembox);
						}
					});
				}
			}
		}

		/// <summary>
		/// アイテムの当たり判定の有無
		/// </summary>
		public void IsItemColl(bool isactive){
			itemboxs.ForEach(item => item.IsColl2D = isactive);
		}

		/// <summary>
		/// アイテムゲット処理
		/// </summary>
		/// <param name="itemname">アイテム名</param>
		/// <param name="upobjtag">置いてある場所(タグ依存取得)</param>
		public void ItemGet(string itemname, string upobjtag, bool getsound=true){
			List<ItemInfo> cacheinfo = null;

			// These are the boxes that were free before any change. With a full bar this list is
			// empty and the new item is never set.
			var selectitem = itemboxs.Where(itembox => !itembox.IsItem).ToList();
			if(selectitem != null){
				if(this.itemget_type == ItemGetType.RIGHT){
					ItemBox item = selectitem.FirstOrDefault();
					if(item != null){
						item.SetItem(itemname, upobjtag, getsound);
					}
					cacheinfo = ItemCahce();
				}
				else{
					// The bar is cached before the new item goes into a box that was free before.
					// SetCacheItem then puts the old items into the other boxes that report no
					// item.
					cacheinfo = ItemCahce();
					if(selectitem.Count > 0){
						selectitem[0].SetItem(itemname, upobjtag, getsound);
					}
				}
			}

			SetCacheItem(cacheinfo);
		}

		/// <summary>
		/// アイテム追加
		/// </summary>
		/// <param name="iteminfo">アイテム情報</param>
		/// <param name="getsound">SE再生</param>
		public void ItemGet(ItemInfo iteminfo, bool getsound=true){
			this.ItemGet(iteminfo.ItemName, iteminfo.UpObjTag, getsound);
		}

		/// <summary>
		/// アイテム取得(複数)
		/// </summary>
		/// <param name="iteminfo">アイテム情報</param>
		/// <param name="getsound">SE再生</param>
		public void ItemGet(List<ItemInfo> iteminfo, bool getsound=true){
			// Caching first lets the given items take boxes from index 0 onward, and the old items
			// are put back after them. With three new items only the third plays the get sound,
			// and items beyond the box count are dropped.
			List<ItemInfo> cacheinfo = ItemCahce();

			for(int i=0; i < this.itemboxs.Count && i < iteminfo.Count; ++i){
				this.itemboxs[i].SetItem(iteminfo[i].ItemName, iteminfo[i].UpObjTag,
				                         getsound && i == iteminfo.Count - 1);
			}

			SetCacheItem(cacheinfo);
		}

		private List<ItemInfo> ItemCahce(){
			List<ItemInfo> cacheinfo = new List<ItemInfo>();

			// Records name and tag of every filled box in bar order, then calls ItemUsed on all
			// boxes, so the result must reach SetCacheItem or those items are lost.
			List<ItemBox> find_item = itemboxs.Where(itembox => itembox.IsItem).ToList();
			find_item.ForEach(item => cacheinfo.Add(new ItemInfo(item.ItemName, item.ItemUpobjTag)));
			itemboxs.ForEach(itembox => itembox.ItemUsed());

			return cacheinfo;
		}

		private void SetCacheItem(List<ItemInfo> cacheinfo){
			if(cacheinfo == null){ return; }

			// Fills the boxes that now report no item, in order. A null cache is ignored, and
			// cached items beyond the free boxes are dropped.
			var notfind_item = itemboxs.Where(itembox => !itembox.IsItem).ToList();
			for(int i=0; i < notfind_item.Count && i < cacheinfo.Count; ++i){
				notfind_item[i].SetItem(cacheinfo[i].ItemName, cacheinfo[i].UpObjTag, false);
			}
		}

		/// <summary>
		/// アイテムバー内でのあたり判定
		/// </summary>
		/// <param name="selectitem">選択アイテム</param>
		public void ItemBoxCheck(ItemBox selectitem){
			List<ItemBox> nonselect_item = itemboxs.Where(itembox => itembox != selectitem).ToList();
			nonselect_item.ForEach(nonselectbox => nonselectbox.ItemUsedToFrame());
		}

		/// <summary>
		/// アイテムバー内にあるアイテムのエフェクト使用不可
		/// </summary>
		public void AllItemDisableFrame(){
			itemboxs.ForEach(itembox => itembox.ItemUsedToFrame());
		}

		/// <summary>
		/// アイテムバー内のアイテムの画像を変更する
		/// </summary>
		public void ItemTexChange(string itemname, string upobjtag){
			// Only the first box whose tag matches is changed, even if several share that tag.
			for(int i=0; i < this.itemboxs.Count; ++i){
				if(this.itemboxs[i].ItemUpobjTag == upobjtag){
					this.itemboxs[i].ItemChange(itemname);
					break;
				}
			}
		}

		/// <summary>
		/// アイテムバー内にある指定アイテムの削除
		/// </summary>
		/// <param name="upobjtag">使用するアイテム</param>
		public void ItemUsed(params string[] upobjtag){
			// Every box whose tag matches any given tag gets ItemUsed, then the cache and refill
			// pair closes the gaps. For example, tag B on [A, B, C] ends as A and C in the first
			// two boxes.
			for(int i=0; i < this.itemboxs.Count; ++i){
				for(int j=0; j < upobjtag.Length; ++j){
					if(this.itemboxs[i].ItemUpobjTag == upobjtag[j]){
						this.itemboxs[i].ItemUsed();
					}
				}
			}

			SetCacheItem(ItemCahce());
		}

		public void ItemUsed(List<ItemInfo> cacheinfo){
			for(int i=0; i < this.itemboxs.Count; ++i){
				for(int j=0; j < cacheinfo.Count; ++j){
					if(this.itemboxs[i].ItemUpobjTag == cacheinfo[j].UpObjTag){
						this.itemboxs[i].ItemUsed();
					}
				}
			}

			SetCacheItem(ItemCahce());
		}

		/// <summary>
		/// Matches by tag, and it does not repack the bar.
		/// </summary>
		public void ItemUsedToFrame(params string[] upobjtag){
			for(int i=0; i < this.itemboxs.Count; ++i){
				for(int j=0; j < upobjtag.Length; ++j){
					if(this.itemboxs[i].ItemUpobjTag == upobjtag[j]){
						this.itemboxs[i].ItemUsedToFrame();
					}
				}
			}
		}

		/// <summary>
		/// アイテムの合成時に使用
		/// <para> 消すアイテム指定する。</para> 
		/// </summary>
		/// <param name="itemname">合成の種類</param>
		public void Synthesis(params string[] itemname){
			this.ItemUsed(itemname);
		}

		/// <summary>
		/// アイテムの変更処理
		/// </summary>
		/// <param name="itemname">Itemname.</param>
		/// <param name="upobjtag">Upobjtag.</param>
		public void ItemChange(string itemname, string upobjtag){
			// The old item is removed by tag before the new one is added under the same tag, so
			// the new item lands after the remaining items.
			this.ItemUsed(upobjtag);
			this.ItemGet(itemname, upobjtag);
		}
	}
}
