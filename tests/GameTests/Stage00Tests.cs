// S00: GameStage00 has no puzzle; its door only shakes and the stage never clears by its own code.
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class Stage00Tests : StageTest
	{
		[Fact]
		public void TheDoorOnlyShakesAndTheStageNeverClears()
		{
			var rig = StageRig.Start<GameStage00>("Stage00");

			for (int i = 0; i < 2; i++)
			{
				rig.TapBg("扉", "脱出ドア");
				Assert.True(StagePuzzles.DoorState(rig, "ドア揺れる(左右)"));
				Assert.False(rig.Door.IsColl2D);   // no new shake until the shake clip ends
				rig.Door.gameObject.SendMessage("TapAnimaFinish");
				Assert.True(rig.Door.IsColl2D);
			}
			Assert.False(rig.Manager.IsCleared);
			Assert.DoesNotContain("鉄格子", AudioController.Played);
			Assert.False(rig.StageClear.IsClearScreen);
			Assert.False(PlayerPrefs.HasKey("ステージ0_クリア"));
			Assert.False(PlayerPrefs.HasKey("ステージ1_解放"));
			Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
		}
	}
}
