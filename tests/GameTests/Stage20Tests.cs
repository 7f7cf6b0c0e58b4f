// S20: the compass draws three circles on the memo; the colour keypad opens the drawer with the pencil;
// the door keypad takes any entry holding 1, 2, 7 and 8.
using System.Collections.Generic;
using System.Linq;
using Tenkey.Texture2D;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class Stage20Tests : StageTest
	{
		[Fact]
		public void TheCompassDrawsTheCirclesAndTheDoorKeypadTakesTheirDigits()
		{
			var rig = StageRig.Start<GameStage20>("Stage20", r =>
			{
				r.Bg("机", "コンパス:OnGetCompass");
				r.Up("机", "コンパス:OnGetCompass");
				r.Up("机の真ん中の引き出し", "鉛筆:OnGetPencil");
				r.Up("コンパス(アイテム)", UpKind.Item, "鉛筆無し:OnCompass", "鉛筆有り:OnCompass", "左:OnCompass", "右:OnCompass").Hidden("鉛筆有り");
				r.Up("鉛筆(アイテム)", UpKind.Item, "鉛筆:onPencil");
				r.Up("記事", "メモ:OnUpMemo", "答え").Hidden("答え");
				var memo = r.Up("メモ", "紙:move=OnMemo", "円(小)", "円(中)", "円(大)");
				foreach (string circle in new[] { "円(小)", "円(中)", "円(大)" })
					memo.Add<SpriteGroupTweenAlpha>(circle, t => Set(t, "tween_groups", new List<SpriteRenderer> { t.GetComponent<SpriteRenderer>() })).Hidden(circle);
				r.Bg("扉", "テンキー:OnUpTenkey");
				r.Up("テンキー").Keypad<Tenkey2DSprite>(4, "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "Enter", "Clear");
				r.Up("テンキー(色)").Keypad<Tenkey2DColor>(3, "Up_0", "Up_1", "Up_2", "Down_0", "Down_1", "Down_2");
				r.Item("item_st_20_compass_a", "item_st_20_compass_b", "item_st_20_pencil");
				StagePuzzles.Texts(r, "ステージ20", "引き出し", "何かある", "コンパスと鉛筆", "コンパスのみ", "鉛筆", "コンパス_小_円", "コンパス_中_円", "コンパス_大_円");
			});
			var up = rig.Manager.GetUpScreen;

			StagePuzzles.Bg(rig, "机", "コンパス");
			Assert.Equal("item_st_20_compass_a", rig.Box("コンパス(アイテム)").ItemName);
			StagePuzzles.CloseUps(rig);

			// The centre drawer shows the colour keypad; a wrong colour code leaves it shut (no lamp: nothing happens).
			StagePuzzles.Bg(rig, "机", "机の真ん中の引き出し");
			Assert.Equal("テンキー(色)", up.GetUpScreenName);
			var colours = StagePuzzles.Pad<Tenkey2DColor>(rig, "テンキー(色)");
			StagePuzzles.Turn(colours, "Down_0", 4);
			StagePuzzles.Turn(colours, "Down_1", 2);
			StagePuzzles.Turn(colours, "Down_2", 4);
			Assert.False(colours.IsAnswer);
			Assert.Equal("テンキー(色)", up.GetUpScreenName);
			StagePuzzles.Turn(colours, "Down_2", 1);
			Assert.True(colours.IsAnswer);
			EngineHost.Run(0.6f);
			Assert.Contains("鍵開ける", AudioController.Played);
			Assert.Equal("机", up.GetUpScreenName);
			StagePuzzles.CloseUps(rig);
			StagePuzzles.Bg(rig, "机", "机の真ん中の引き出し");
			Assert.Equal(new[] { "何かある" }, StagePuzzles.Read(rig));
			StagePuzzles.Up(rig, "机の真ん中の引き出し", "鉛筆");
			Assert.NotNull(rig.Box("鉛筆(アイテム)"));
			StagePuzzles.CloseUps(rig);

			// The pencil goes into the compass; each tap on the compass then spreads its legs one step.
			rig.SelectItem("コンパス(アイテム)");
			rig.SelectItem("コンパス(アイテム)");
			Assert.Equal(new[] { "コンパスのみ" }, StagePuzzles.Read(rig));
			StagePuzzles.Select(rig, "鉛筆(アイテム)");
			StagePuzzles.Up(rig, "コンパス(アイテム)", "鉛筆無し");
			Assert.Equal("item_st_20_compass_b", rig.Box("コンパス(アイテム)").ItemName);
			Assert.Null(rig.Box("鉛筆(アイテム)"));
			Assert.True(rig.Up("コンパス(アイテム)", "鉛筆有り").IsActive);

			// Memo: the spread picks the circle drawn; all three swap the memo for its answer.
			var answer = rig.Up("記事", "答え");
			var circles = new[] { "円(小)", "円(中)", "円(大)" }.Select(c => rig.Up("メモ", c)).ToList();
			foreach (var (spread, text) in new[] { (1, "コンパス_小_円"), (2, "コンパス_中_円"), (3, "コンパス_大_円") })
			{
				StagePuzzles.CloseUps(rig);
				rig.SelectItem("コンパス(アイテム)");
				rig.SelectItem("コンパス(アイテム)");
				StagePuzzles.Read(rig);
				StagePuzzles.Up(rig, "コンパス(アイテム)", "左");
				Assert.Equal(-10f * spread, StagePuzzles.Angle(rig.Up("コンパス(アイテム)", "左")), 3);
				StagePuzzles.CloseUps(rig);
				StagePuzzles.Bg(rig, "机", "記事");
				StagePuzzles.Up(rig, "記事", "メモ");
				StagePuzzles.Select(rig, "コンパス(アイテム)");
				rig.Press(rig.Stage, "OnMemo");
				Assert.True(circles[spread - 1].gameObject.activeSelf);
				Assert.Equal(spread, circles.Count(c => c.gameObject.activeSelf));
				Assert.Equal(spread == 3, answer.gameObject.activeSelf);
				EngineHost.Run(1.5f);
				Assert.Equal(new[] { text }, StagePuzzles.Read(rig));
			}
			Assert.False(rig.Up("記事", "メモ").gameObject.activeSelf);
			Assert.Contains("st_20_21_書く", AudioController.Played);
			StagePuzzles.CloseUps(rig);

			// Door keypad: 1, 2, 7 without 8 is refused; all four in any order are taken.
			StagePuzzles.AssertDoorShakes(rig);
			StagePuzzles.Bg(rig, "扉", "テンキー");
			var door = StagePuzzles.Pad<Tenkey2DSprite>(rig, "テンキー");
			StagePuzzles.WrongEntry(rig, door, 7, 2, 1);
			StagePuzzles.Enter(door, 8, 1, 7, 2);
			Assert.True(rig.Manager.IsCleared);
			EngineHost.Run(0.6f);
			Assert.Equal(2, AudioController.Played.Count(a => a == "鍵開ける"));
			StagePuzzles.OpenDoorAndClear(rig, 20);
		}
	}
}
