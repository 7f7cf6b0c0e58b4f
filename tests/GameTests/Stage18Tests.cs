// S18: the ruler laid over the note and the soap and turned; the four dials of the door set to 0,1,2,4.
using System.Linq;
using Tenkey.Texture2D;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class Stage18Tests : StageTest
	{
		/// <summary>A view holding the ruler, whose tap part (回転) and drag part (移動) sit on it.</summary>
		static void RulerView(StageSpec r, string view, string tap, params string[] events)
		{
			string prefix = tap.Replace("Release", "");
			r.Up(view, UpKind.Item, events.Concat(new[] { "定規", $"回転:down={prefix}Down,move={prefix}Drag,up={tap}", "移動" }).ToArray())
				.Setup("", body =>
				{
					var ruler = body.transform.Find("定規");
					ruler.gameObject.SetActive(false);
					foreach (string part in new[] { "回転", "移動" })
					{
						var t = body.transform.Find(part);
						t.SetParent(ruler, false);
						t.localPosition = new Vector3(0, 0, -1);
					}
					ruler.Find("移動").gameObject.SetActive(false);
				});
		}

		[Fact]
		public void TheRulerOverTheNoteAndTheSoapGivesTheDials()
		{
			var rig = StageRig.Start<GameStage18>("Stage18", r =>
			{
				r.Bg("机", "ノート:OnGetBook");
				r.Up("机", "ノート:OnGetBook");
				r.Up("机の右の引き出し", "定規:OnGetRuler");
				r.Up("洗面台", "石鹸:OnGetSoap");
				r.Up("定規(アイテム)", UpKind.Item);
				RulerView(r, "ノート(アイテム)", "OnBookRulerRelease", "閉じる:OnBook", "開く:OnBook");
				r.Up("ノート(アイテム)").Setup("開く", go => go.SetActive(false));
				RulerView(r, "石鹸(アイテム)", "OnSoapRulerRelease", "石鹸:OnSoap");
				r.Item("item_st_18_ruler", "item_st_18_soap", "item_st_18_note_02");
				StagePuzzles.Texts(r, "ステージ18", "定規", "石鹸", "ノート", "ノート開く", "何かある");
				StagePuzzles.DoorKeypad<St18_Tenkey2D>(r, 4, pad =>
				{
					GameTest.Set(pad, "displays", pad.transform.Find("display").GetComponentsInChildren<SpriteRenderer>(true).ToList());
					for (int i = 1; i <= 4; i++) GameTest.Set(pad, "digits_" + i, StagePuzzles.Sprites(10));
				}, "Up_0", "Up_1", "Up_2", "Up_3", "Down_0", "Down_1", "Down_2", "Down_3", "Enter");
			});

			rig.TapBg("机", "机の右の引き出し");
			Assert.Equal(new[] { "何かある" }, rig.ReadText());
			rig.TapUp("机の右の引き出し", "定規");
			Assert.Equal(new[] { "定規" }, rig.ReadText());
			StagePuzzles.CloseUps(rig);
			rig.TapBg("机", "ノート");
			Assert.Equal(new[] { "ノート" }, rig.ReadText());
			rig.TapUp("ノート(アイテム)", "閉じる");
			Assert.Equal(new[] { "ノート開く" }, rig.ReadText());

			// The ruler laid on the open note, and a short tap turns it.
			rig.SelectItem("定規(アイテム)");
			rig.TapUp("ノート(アイテム)", "開く");
			var noteRuler = rig.Up("ノート(アイテム)", "定規");
			Assert.True(noteRuler.IsActive);
			Assert.Null(rig.Box("定規(アイテム)"));
			rig.TapUp("ノート(アイテム)", "回転");
			Assert.Equal(270f, noteRuler.transform.localEulerAngles.z, 1);
			// Closing the note gives the ruler back; laid on the soap, it turns there too.
			StagePuzzles.CloseUps(rig);
			Assert.False(noteRuler.IsActive);
			Assert.NotNull(rig.Box("定規(アイテム)"));
			rig.TapBg("トイレ", "洗面台");
			rig.ReadText();
			rig.TapUp("洗面台", "石鹸");
			Assert.Equal(new[] { "石鹸" }, rig.ReadText());
			rig.SelectItem("定規(アイテム)");
			rig.TapUp("石鹸(アイテム)", "石鹸");
			rig.TapUp("石鹸(アイテム)", "回転");
			Assert.Equal(270f, rig.Up("石鹸(アイテム)", "定規").transform.localEulerAngles.z, 1);
			StagePuzzles.CloseUps(rig);

			// The dials at 0,0,0,0 are refused; 0,1,2,4 open the door.
			var pad = StagePuzzles.OpenKeypad<St18_Tenkey2D>(rig);
			pad.OnEnter(StagePuzzles.Key(pad, "Enter"));
			EngineHost.Step(10);
			StagePuzzles.AssertRefused(rig, pad);
			foreach (var (dial, steps) in new[] { (1, 1), (2, 2), (3, 4) })
				for (int i = 0; i < steps; i++) { pad.OnDown(StagePuzzles.Key(pad, "Down_" + dial)); EngineHost.Step(10); }
			pad.OnEnter(StagePuzzles.Key(pad, "Enter"));
			EngineHost.Step(10);
			StagePuzzles.AssertAccepted(rig, pad);
			StagePuzzles.OpenDoorAndClear(rig, 18);
		}
	}
}
