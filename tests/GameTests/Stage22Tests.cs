// S22: the valve turns L,L,L,R,R,L drain the tank and give the coin; the coin unscrews the reset button's cover;
// a 3 s hold puts the door keypad into registration mode, and the code entered then opens the door.
using System.Linq;
using Tenkey.Texture2D;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class Stage22Tests : StageTest
	{
		[Fact]
		public void TheValveGivesTheCoinTheResetButtonReRegistersTheDoorCode()
		{
			var rig = StageRig.Start<GameStage22>("Stage22", r =>
			{
				r.Bg("机", "時計:OnGetClock");
				r.Up("机", "時計:OnGetClock");
				r.Up("時計(アイテム)", UpKind.Item, "表:OnClock", "裏:OnClock", "蓋:OnClock").Hidden("裏")
					.Add<TweenAlpha>("蓋", t => { t.from = 1f; t.to = 0f; t.duration = 0.3f; });
				r.Up("配管", "左回転:OnValveLeftTrun", "右回転:OnValveRightTrun");
				r.Up("トイレタンク", "コイン:OnGetCoin", "汚水").NoColl("コイン")
					.Add<TweenAlpha>("汚水", t => { t.from = 1f; t.to = 0f; t.duration = 0.3f; });
				r.Up("コイン(アイテム)", UpKind.Item, "コイン");
				var button = r.Up("リセットボタン", "ネジ左:OnLeftScrew", "ネジ右:OnRightScrew", "カバー:OnResetButtonCover",
					"ボタン:down=OnResetButtonDown,move=OnResetButtonDrag,up=OnResetButtonRelease", "失敗", "成功").Hidden("ボタン", "失敗", "成功").NoColl("ボタン");
				foreach (string screw in new[] { "ネジ左", "ネジ右" })
					button.Add<TweenRotation>(screw, t => { t.to = new Vector3(0, 0, 360); t.duration = 0.3f; }).Add<TweenScale>(screw, t => { t.to = Vector3.zero; t.duration = 0.3f; });
				r.Bg("扉", "テンキー:OnUpTenkey");
				r.Up("テンキー", "カバー:OnUpResetbutton", "リセットボタン:OnUpResetbutton", "登録完了").Hidden("リセットボタン", "登録完了")
					.Keypad<Tenkey2DSprite>(4, "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "Enter", "Clear");
				r.Item("item_st_22_clock", "item_st_9_coin");
				StagePuzzles.Texts(r, "ステージ22", "時計_表", "時計_裏", "時計_蓋無", "濁った水タンクの水", "コイン", "登録完了", "間違えた",
					"汚水排出", "ネジ外す", "入力_下_蓋無", "入力_下_蓋有", "リセット完了");
			});
			var up = rig.Manager.GetUpScreen;

			// The clock: turned over, then its lid comes off.
			StagePuzzles.Bg(rig, "机", "時計");
			Assert.Equal(new[] { "時計_表" }, StagePuzzles.Read(rig));
			StagePuzzles.Up(rig, "時計(アイテム)", "表");
			Assert.Equal(new[] { "時計_裏" }, StagePuzzles.Read(rig));
			StagePuzzles.Up(rig, "時計(アイテム)", "蓋");
			Assert.Equal(new[] { "時計_蓋無" }, StagePuzzles.ReadAll(rig));
			Assert.False(rig.Up("時計(アイテム)", "蓋").IsActive);
			StagePuzzles.CloseUps(rig);

			// The valve: a wrong full sequence is refused ("間違えた") and forgotten; L,L,L,R,R,L drains the tank.
			void Turns(string sequence)
			{
				foreach (char c in sequence)
				{
					StagePuzzles.Up(rig, "配管", c == 'L' ? "左回転" : "右回転");
					EngineHost.Run(0.7f);
				}
			}
			StagePuzzles.Bg(rig, "トイレ", "配管");
			StagePuzzles.Read(rig);
			Turns("LLLRRR");
			Assert.Equal(new[] { "間違えた" }, StagePuzzles.Read(rig));
			Assert.False(Session.GetBoolean("バルブ正解"));
			Turns("LLLRRL");
			Assert.True(Session.GetBoolean("バルブ正解"));
			Assert.Equal(new[] { "汚水排出" }, StagePuzzles.ReadAll(rig));
			Assert.Equal("トイレタンク", up.GetUpScreenName);
			Assert.True(rig.Ref<EscapeSystem.ObjReferenceInterface.UrinalTank>().IsLidOpen);
			Assert.Equal(0f, rig.Up("トイレタンク", "汚水").GetComponent<SpriteRenderer>().color.a, 3);
			StagePuzzles.Up(rig, "トイレタンク", "コイン");
			Assert.Equal(new[] { "コイン" }, StagePuzzles.Read(rig));
			StagePuzzles.CloseUps(rig);

			// The coin takes out both screws of the reset button's cover.
			StagePuzzles.Bg(rig, "扉", "テンキー");
			StagePuzzles.Up(rig, "テンキー", "カバー");
			Assert.Equal(new[] { "入力_下_蓋有" }, StagePuzzles.Read(rig));
			StagePuzzles.Select(rig, "コイン(アイテム)");
			StagePuzzles.Up(rig, "リセットボタン", "ネジ左");
			EngineHost.Run(0.5f);
			StagePuzzles.Up(rig, "リセットボタン", "ネジ右");
			Assert.Equal(new[] { "ネジ外す" }, StagePuzzles.ReadAll(rig));
			Assert.Null(rig.Box("コイン(アイテム)"));
			StagePuzzles.Up(rig, "リセットボタン", "カバー");
			EngineHost.Step(2);
			Assert.False(rig.Up("リセットボタン", "カバー").IsActive);
			var hold = rig.Up("リセットボタン", "ボタン");
			Assert.True(hold.IsActive && hold.IsColl);

			// A short press of the reset button fails; a 3 s hold turns registration mode on.
			var failed = rig.Up("リセットボタン", "失敗").gameObject;
			var finger = StageRig.ScreenOf(hold, rig.UpCam.GetCamera);
			EngineHost.TouchBegin(finger);
			EngineHost.Run(1f);
			EngineHost.TouchEnd();
			EngineHost.Step();
			Assert.True(failed.activeSelf);
			Assert.False(Session.GetBoolean("登録モード"));
			EngineHost.Run(0.3f);
			Assert.False(failed.activeSelf);
			EngineHost.TouchBegin(finger);
			Assert.True(EngineHost.RunUntil(() => Session.GetBoolean("登録モード"), 4f));
			EngineHost.TouchEnd();
			EngineHost.Step();
			Assert.True(rig.Up("リセットボタン", "成功").IsActive);
			Assert.False(failed.activeSelf);
			Assert.Equal(new[] { "リセット完了" }, StagePuzzles.ReadAll(rig));
			Assert.Equal("テンキー", up.GetUpScreenName);

			// Registration: the entry becomes the code; the first code is then refused and the new one opens the door.
			var pad = StagePuzzles.Pad<Tenkey2DSprite>(rig, "テンキー");
			StagePuzzles.Enter(pad, 5, 3, 5);
			Assert.True(EngineHost.RunUntil(() => rig.Up("テンキー", "登録完了").IsActive, 2f));
			Assert.Equal(new[] { "登録完了" }, StagePuzzles.ReadAll(rig));
			Assert.False(Session.GetBoolean("登録モード"));
			Assert.False(rig.Manager.IsCleared);
			StagePuzzles.WrongEntry(rig, pad, 9, 1, 4, 2);
			StagePuzzles.Enter(pad, 5, 3, 5);
			Assert.True(rig.Manager.IsCleared);
			EngineHost.Run(0.6f);
			Assert.Contains("扉の鍵開ける", AudioController.Played);
			StagePuzzles.OpenDoorAndClear(rig, 22);
		}
	}
}
