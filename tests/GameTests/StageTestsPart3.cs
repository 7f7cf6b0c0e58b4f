// Shared playing code for the stage tests of GameStage13 to 19 (on top of StagePart1's keypads and door):
// the door keypad in its "テンキー" close-up, a wrong entry refused and cleared away, and drags through
// the close-up camera (the puzzles that read InputEventTrigger.UpTapPoint).
using System.Collections.Generic;
using System.Linq;
using Tenkey.Extention;
using Tenkey.Texture2D;
using UnityEngine;
using Xunit;

namespace GameTests
{
	internal static class StagePart3
	{
		public static List<Sprite> Sprites(int count) =>
			Enumerable.Range(0, count).Select(i => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero)).ToList();

		public static readonly string[] NumberKeys = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "Enter", "Clear" };

		/// <summary>Declares the door keypad: bg 扉/テンキー → OnUpTenkey, and the "テンキー" close-up holding the pad.</summary>
		public static void DoorKeypad<T>(StageSpec r, int displays, System.Action<T> setup = null, params string[] keys) where T : Tenkey2DBase
		{
			r.Bg("扉", "テンキー:OnUpTenkey");
			r.Up("テンキー").Setup("", body =>
			{
				var pad = StagePart1.Keypad<T>(body, displays, keys.Length > 0 ? keys : NumberKeys);
				setup?.Invoke(pad);
			});
		}

		/// <summary>Opens the door keypad from the background and returns its pad.</summary>
		public static T OpenKeypad<T>(StageRig rig) where T : Tenkey2DBase
		{
			rig.TapBg("扉", "テンキー");
			Assert.Equal("テンキー", rig.Manager.GetUpScreen.GetUpScreenName);
			return rig.UpObj("テンキー").GetComponent<T>();
		}

		/// <summary>The keypad's refusal: the error lamp and "不正解", the stage not cleared; then the error flash ends.</summary>
		public static void AssertRefused(StageRig rig, Tenkey2DBase pad)
		{
			Assert.True(StagePart1.Lamp(pad, TenkeySystemInfo.Err));
			Assert.Contains("不正解", AudioController.Played);
			Assert.False(rig.Manager.IsCleared);
			EngineHost.Run(0.6f);
			Assert.False(StagePart1.Lamp(pad, TenkeySystemInfo.Err));
		}

		/// <summary>A wrong number entry refused, then removed key by key with "Clear".</summary>
		public static void WrongEntry(StageRig rig, Tenkey2DBase pad, params int[] digits)
		{
			StagePart1.Enter(pad, digits);
			AssertRefused(rig, pad);
			foreach (int _ in digits) { pad.OnClearKey(StagePart1.Key(pad, "Clear")); EngineHost.Step(10); }
		}

		/// <summary>The right entry: success lamp, the stage cleared, the unlock sound once the close-ups shut.</summary>
		public static void AssertAccepted(StageRig rig, Tenkey2DBase pad)
		{
			Assert.True(StagePart1.Lamp(pad, TenkeySystemInfo.Success));
			Assert.True(rig.Manager.IsCleared);
			Assert.True(EngineHost.RunUntil(() => !rig.Manager.GetUpScreen.IsUp, 3f));
			Assert.Contains("扉の鍵開ける", AudioController.Played);
			EngineHost.Step(3);
		}

		/// <summary>Screen point of a close-up's local position (close-ups sit under the UpScreenManager).</summary>
		public static Vector2 UpScreen(StageRig rig, Vector3 local) =>
			rig.UpCam.GetCamera.WorldToScreenPoint(rig.Manager.GetUpScreen.transform.TransformPoint(local));

		/// <summary>A finger put down at the first point, moved through the others a frame each, then lifted.</summary>
		public static void Drag(StageRig rig, params Vector3[] localPath)
		{
			EngineHost.TouchBegin(UpScreen(rig, localPath[0]));
			EngineHost.Step();
			foreach (var p in localPath.Skip(1)) { EngineHost.TouchMove(UpScreen(rig, p)); EngineHost.Step(); }
			EngineHost.TouchEnd();
			EngineHost.Step(2);
		}
	}
}
