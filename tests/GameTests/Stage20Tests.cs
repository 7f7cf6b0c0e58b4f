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
				StagePart4.Texts(r, "ステージ20", "引き出し", "何かある", "コンパスと鉛筆", "コンパスのみ", "鉛筆", "コンパス_小_円", "コンパス_中_円", "コンパス_大_円");
			});
			var up = rig.Manager.GetUpScreen;

			StagePart4.Bg(rig, "机", "コンパス");
			Assert.Equal("item_st_20_compass_a", rig.Box("コンパス(アイテム)").ItemName);
			StagePart4.CloseUps(rig);

			// The centre drawer shows the colour keypad; a wrong colour code leaves it shut (no lamp: nothing happens).
			StagePart4.Bg(rig, "机", "机の真ん中の引き出し");
			Assert.Equal("テンキー(色)", up.GetUpScreenName);
			var colours = StagePart4.Pad<Tenkey2DColor>(rig, "テンキー(色)");
			void Step(string key, int times) { for (int i = 0; i < times; i++) StagePart4.Push(rig, colours, "OnDown", key); }
			Step("Down_0", 4);
			Step("Down_1", 2);
			Step("Down_2", 4);
			Assert.False(colours.IsAnswer);
			Assert.Equal("テンキー(色)", up.GetUpScreenName);
			Step("Down_2", 1);
			Assert.True(colours.IsAnswer);
			EngineHost.Run(0.6f);
			Assert.Contains("鍵開ける", AudioController.Played);
			Assert.Equal("机", up.GetUpScreenName);
			StagePart4.CloseUps(rig);
			StagePart4.Bg(rig, "机", "机の真ん中の引き出し");
			Assert.Equal(new[] { "何かある" }, StagePart4.Read(rig));
			StagePart4.Up(rig, "机の真ん中の引き出し", "鉛筆");
			Assert.NotNull(rig.Box("鉛筆(アイテム)"));
			StagePart4.CloseUps(rig);

			// The pencil goes into the compass; each tap on the compass then spreads its legs one step.
			rig.SelectItem("コンパス(アイテム)");
			rig.SelectItem("コンパス(アイテム)");
			Assert.Equal(new[] { "コンパスのみ" }, StagePart4.Read(rig));
			StagePart4.Select(rig, "鉛筆(アイテム)");
			StagePart4.Up(rig, "コンパス(アイテム)", "鉛筆無し");
			Assert.Equal("item_st_20_compass_b", rig.Box("コンパス(アイテム)").ItemName);
			Assert.Null(rig.Box("鉛筆(アイテム)"));
			Assert.True(rig.Up("コンパス(アイテム)", "鉛筆有り").IsActive);

			// Memo: the spread picks the circle drawn; all three swap the memo for its answer.
			var answer = rig.Up("記事", "答え");
			var circles = new[] { "円(小)", "円(中)", "円(大)" }.Select(c => rig.Up("メモ", c)).ToList();
			foreach (var (spread, text) in new[] { (1, "コンパス_小_円"), (2, "コンパス_中_円"), (3, "コンパス_大_円") })
			{
				StagePart4.CloseUps(rig);
				rig.SelectItem("コンパス(アイテム)");
				rig.SelectItem("コンパス(アイテム)");
				StagePart4.Read(rig);
				StagePart4.Up(rig, "コンパス(アイテム)", "左");
				Assert.Equal(-10f * spread, StagePart4.Angle(rig.Up("コンパス(アイテム)", "左")), 3);
				StagePart4.CloseUps(rig);
				StagePart4.Bg(rig, "机", "記事");
				StagePart4.Up(rig, "記事", "メモ");
				StagePart4.Select(rig, "コンパス(アイテム)");
				rig.Press(rig.Stage, "OnMemo");
				Assert.True(circles[spread - 1].gameObject.activeSelf);
				Assert.Equal(spread, circles.Count(c => c.gameObject.activeSelf));
				Assert.Equal(spread == 3, answer.gameObject.activeSelf);
				EngineHost.Run(1.5f);
				Assert.Equal(new[] { text }, StagePart4.Read(rig));
			}
			Assert.False(rig.Up("記事", "メモ").gameObject.activeSelf);
			Assert.Contains("st_20_21_書く", AudioController.Played);
			StagePart4.CloseUps(rig);

			// Door keypad: 1, 2, 7 without 8 is refused; all four in any order are taken.
			StagePart4.AssertDoorShakes(rig);
			StagePart4.Bg(rig, "扉", "テンキー");
			var door = StagePart4.Pad<Tenkey2DSprite>(rig, "テンキー");
			StagePart4.Enter(rig, door, 7, 2, 1);
			StagePart4.AssertRefused(rig, door);
			StagePart4.Clear(rig, door, 3);
			StagePart4.Enter(rig, door, 8, 1, 7, 2);
			Assert.True(rig.Manager.IsCleared);
			EngineHost.Run(0.6f);
			Assert.Equal(2, AudioController.Played.Count(a => a == "鍵開ける"));
			StagePart4.OpenDoorAndClear(rig, 20);
		}
	}
}
