// Shared building and playing code for the stage tests of GameStage00 to 06: the door keypads the
// stages hang in their "テンキー" close-ups, closing close-ups with the bottom bar's button, and the
// door from its last tap to the clear screen.
using System.Collections.Generic;
using System.Linq;
using Tenkey.Extention;
using Tenkey.Texture2D;
using UnityEngine;
using Xunit;

namespace GameTests
{
	internal static class StagePart1
	{
		static Transform Child(Transform parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.layer = parent.gameObject.layer;
			return go.transform;
		}

		/// <summary>Builds a keypad on a close-up's body: a "display" with n renderers, lamps [Err, Success] off, and the named keys.</summary>
		public static T Keypad<T>(GameObject body, int displays, params string[] keys) where T : Tenkey2DBase
		{
			var pad = body.AddComponent<T>();
			var display = Child(body.transform, "display");
			var renderers = new List<SpriteRenderer>();
			for (int i = 0; i < displays; i++) renderers.Add(Child(display, i.ToString()).gameObject.AddComponent<SpriteRenderer>());
			var lamps = new List<GameObject> { Child(body.transform, "err").gameObject, Child(body.transform, "success").gameObject };
			lamps.ForEach(lamp => lamp.SetActive(false));
			foreach (string name in keys)
			{
				var key = Child(body.transform, name);
				key.localPosition = new Vector3(0, -20, 0);
				key.gameObject.AddComponent<BoxCollider2D>();
				var normal = Child(key, "normal");
				normal.gameObject.AddComponent<SpriteRenderer>();
				GameTest.Set(key.gameObject.AddComponent<Tenkey2DButton>(), "normal", normal);
			}
			GameTest.Set(pad, "displayobj", display);
			GameTest.Set(pad, "tenkeysysteminfo", lamps);
			if (pad is Tenkey2DSprite)
			{
				GameTest.Set(pad, "displaycount", displays);
				GameTest.Set(pad, "sprites", Enumerable.Range(0, 10).Select(i => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero)).ToList());
			}
			if (pad is Tenkey2DColor)
			{
				GameTest.Set(pad, "displays", renderers);
				GameTest.Set(pad, "colors", new List<Color> { Color.white, Color.red, Color.green, Color.black, Color.yellow });
			}
			return pad;
		}

		public static Tenkey2DButton Key(Component pad, string name) => pad.transform.Find(name).GetComponent<Tenkey2DButton>();

		public static bool Lamp(Tenkey2DBase pad, TenkeySystemInfo lamp) => GameTest.Get<List<GameObject>>(pad, "tenkeysysteminfo")[(int)lamp].activeSelf;

		/// <summary>Types the digits on a number keypad and presses "Enter", each key the way its button calls the pad.</summary>
		public static void Enter(Tenkey2DBase pad, params int[] digits)
		{
			foreach (int d in digits) { pad.OnTenKey(Key(pad, d.ToString())); EngineHost.Step(10); }
			pad.OnEnterKey(Key(pad, "Enter"));
			EngineHost.Step(10);
		}

		/// <summary>Closes every close-up with the bottom bar's close button, reading any text first.</summary>
		public static void CloseUps(StageRig rig)
		{
			for (int i = 0; i < 10 && rig.Manager.GetUpScreen.IsUp; i++)
			{
				if (rig.TextWindow.IsActive) rig.ReadText();
				rig.Press(rig.ToolBar, "OnUpClose");
			}
			EngineHost.Step(2);
			Assert.False(rig.Manager.GetUpScreen.IsUp);
		}

		public static bool DoorState(StageRig rig, string state) =>
			rig.Door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

		/// <summary>The door, once the stage is cleared: a tap opens it, its open clip ends, and its clear collider leads to the clear screen.</summary>
		public static void OpenDoorAndClear(StageRig rig, int stage)
		{
			CloseUps(rig);
			Assert.True(rig.Manager.IsCleared);
			Assert.Equal(0, PlayerPrefs.GetInt("ステージ" + stage + "_クリア", 0));
			rig.TapBg("扉", "脱出ドア");
			Assert.True(DoorState(rig, "ドア開く(左)"));
			Clear(rig, stage);
		}

		/// <summary>The opened door: its open clip ends, and its clear collider leads to the clear screen (the stage marked cleared, the next one unlocked).</summary>
		public static void Clear(StageRig rig, int stage)
		{
			Assert.Contains("鉄格子", AudioController.Played);
			rig.Door.gameObject.SendMessage("AnimationEnd");   // the open clip's animation event
			EngineHost.Step(3);
			rig.TapBg("扉", "クリア");
			EngineHost.Step(2);
			Assert.True(rig.StageClear.IsClearScreen);
			Assert.Equal(1, PlayerPrefs.GetInt("ステージ" + stage + "_クリア", 0));
			Assert.Equal(1, PlayerPrefs.GetInt("ステージ" + (stage + 1) + "_解放", 0));
			Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
		}
	}
}
