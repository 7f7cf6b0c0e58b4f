// S03: the ladder from the bin reaches the vent, the key in the vent unlocks the door, and an upward
// swipe after a door tap opens it.
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class Stage03Tests : StageTest
	{
		[Fact]
		public void TheLadderReachesTheVentKeyAndAnUpwardSwipeOpensTheDoor()
		{
			var rig = StageRig.Start<GameStage03>("Stage03", r =>
			{
				r.Up("ゴミ箱", "ハシゴ:OnGetLadder");
				r.Bg("トイレ", "ハシゴ:OnSetLadder").Setup("ハシゴ", go =>
				{
					var placed = new GameObject("置いたハシゴ");
					placed.transform.SetParent(go.transform, false);
					placed.SetActive(false);
				});
				r.Up("空気口", "牢屋の鍵:OnGetKey").Setup("牢屋の鍵", go => go.GetComponent<BoxCollider2D>().enabled = false);
				r.Up("ハシゴ(アイテム)", UpKind.Item);
				r.Up("牢屋の鍵(アイテム)", UpKind.Item);
				r.Item("item_st_3_ladder_01", "item_st_1_key");
				r.Text("ステージ3", "ゴミ箱_鉄パイプ", "パイプがある");
				r.Text("ステージ3", "曲がった鉄パイプ", "曲がった鉄パイプ");
				r.Text("ステージ3", "空気口_届かない", "届かない");
				r.Text("ステージ3", "鍵", "鍵だ");
			});

			rig.TapBg("机", "ゴミ箱");
			Assert.Equal(new[] { "パイプがある" }, rig.ReadText());
			rig.TapUp("ゴミ箱", "ハシゴ");
			Assert.Equal(new[] { "曲がった鉄パイプ" }, rig.ReadText());
			StagePuzzles.CloseUps(rig);

			// Refused: the vent is out of reach before the ladder stands under it.
			rig.TapBg("トイレ", "空気口");
			Assert.Equal(new[] { "届かない" }, rig.ReadText());
			Assert.False(rig.Manager.GetUpScreen.IsUp);

			rig.SelectItem("ハシゴ(アイテム)");
			rig.TapBg("トイレ", "ハシゴ");
			Assert.Null(rig.Box("ハシゴ(アイテム)"));
			Assert.True(rig.Bg("トイレ", "ハシゴ").transform.GetChild(0).gameObject.activeSelf);
			rig.TapBg("トイレ", "空気口");
			Assert.Equal("空気口", rig.Manager.GetUpScreen.GetUpScreenName);
			rig.TapUp("空気口", "牢屋の鍵");   // behind the closed lid: nothing
			Assert.Null(rig.Box("牢屋の鍵(アイテム)"));
			rig.TapUp("空気口", "蓋");
			rig.TapUp("空気口", "牢屋の鍵");
			Assert.Equal(new[] { "鍵だ" }, rig.ReadText());
			StagePuzzles.CloseUps(rig);

			StagePuzzles.UnlockWithKey(rig);

			// After the key, a door tap only shakes it; an upward swipe within 3 s opens it.
			Vector2 door = StageRig.ScreenOf(rig.Bg("扉", "脱出ドア"), rig.BgCam.GetCamera);
			void Swipe(float dy)
			{
				EngineHost.TouchBegin(door);
				EngineHost.Step();
				EngineHost.TouchMove(door + new Vector2(0, dy));
				EngineHost.Step();
				EngineHost.TouchEnd();
				EngineHost.Step();
			}
			rig.Tap(door);
			Assert.True(StagePuzzles.DoorState(rig, "ドア揺れる(上下)"));
			Swipe(-120);   // refused: downward
			Assert.False(StagePuzzles.DoorState(rig, "ドア開く(上)"));
			Swipe(120);
			Assert.True(StagePuzzles.DoorState(rig, "ドア開く(上)"));
			StagePuzzles.Clear(rig, 3);
		}
	}
}
