// S01: the key under the pillow opens the door.
using EscapeSystem.ObjReferenceInterface;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class Stage01Tests : StageTest
	{
		[Fact]
		public void TheKeyUnderThePillowOpensTheDoor()
		{
			var rig = StageRig.Start<GameStage01>("Stage01", r =>
			{
				r.Bg("ベッド", "牢屋の鍵:OnGetKey");
				r.Up("牢屋の鍵(アイテム)", UpKind.Item);
				r.Item("item_st_1_key");
				r.Text("ステージ1", "鍵", "鍵だ");
			});

			// Refused: the door without the key only shakes; the key cannot be taken under the pillow.
			rig.TapBg("扉", "脱出ドア");
			Assert.True(StagePuzzles.DoorState(rig, "ドア揺れる(左右)"));
			Assert.False(rig.Manager.IsCleared);
			rig.TapBg("ベッド", "牢屋の鍵");
			Assert.Null(rig.Box("牢屋の鍵(アイテム)"));

			rig.TapBg("ベッド", "枕");
			Assert.True(rig.Ref<Bed>().IsPillowUp);
			EngineHost.Step(2);
			rig.TapBg("ベッド", "牢屋の鍵");
			Assert.NotNull(rig.Box("牢屋の鍵(アイテム)"));
			Assert.Equal("牢屋の鍵(アイテム)", rig.Manager.GetUpScreen.GetUpScreenName);
			Assert.Equal(new[] { "鍵だ" }, rig.ReadText());
			StagePuzzles.CloseUps(rig);

			StagePuzzles.UnlockWithKey(rig);
			StagePuzzles.OpenDoorAndClear(rig, 1);
		}
	}
}
