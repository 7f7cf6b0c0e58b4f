// Shared building and playing code for the stage tests of GameStage07 to 12: the keypads, knobs and
// flick locks the stages hang in their close-ups, tweeners on the objects the stages fade, drags
// through the touch input, closing close-ups and the door from its last tap to the clear screen.
using System.Collections.Generic;
using System.Linq;
using Tenkey.Extention;
using Tenkey.Texture2D;
using UnityEngine;
using Xunit;

namespace GameTests
{
	internal static class StagePart2
	{
		static Transform Child(Transform parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.layer = parent.gameObject.layer;
			return go.transform;
		}

		public static Sprite NewSprite(float width = 0.04f, float height = 0.04f) =>
			Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f));

		/// <summary>Builds a keypad on a close-up's body: a "display" with n renderers, lamps [Err, Success] off, and the named keys (out of reach of taps).</summary>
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
			GameTest.Set(pad, "displaycount", displays);
			if (pad is Tenkey2DFlick)
			{
				GameTest.Set(pad, "displays", renderers);
				GameTest.Set(pad, "sprites", Enumerable.Range(0, 10).Select(i => NewSprite()).ToList());
			}
			return pad;
		}

		public static Tenkey2DButton Key(Component pad, string name) => pad.transform.Find(name).GetComponent<Tenkey2DButton>();

		public static bool Lamp(Tenkey2DBase pad, TenkeySystemInfo lamp) => GameTest.Get<List<GameObject>>(pad, "tenkeysysteminfo")[(int)lamp].activeSelf;

		/// <summary>Presses the named keys one by one through a key handler, letting each press animation end.</summary>
		public static void Press(System.Action<Tenkey2DButton> handler, Component pad, params string[] keys)
		{
			foreach (string name in keys) { handler(Key(pad, name)); EngineHost.Step(10); }
		}

		/// <summary>Adds a tweener (disabled, as a scene holds it until played) with the given duration.</summary>
		public static void Tween<T>(GameObject go, float duration = 0.5f) where T : UITweener
		{
			var t = go.AddComponent<T>();
			t.enabled = false;
			t.duration = duration;
			if (t is TweenAlpha a) { a.from = 1f; a.to = 0f; }
		}

		/// <summary>A drag through the touch input: down at one world point, moves in steps, release at the end.</summary>
		public static void Drag(Camera camera, Vector3 from, Vector3 to, int steps = 10) =>
			Path(camera, Enumerable.Range(0, steps + 1).Select(i => Vector3.Lerp(from, to, i / (float)steps)).ToArray());

		/// <summary>A touch down at the first world point, moved one frame to each next point, and lifted at the last.</summary>
		public static void Path(Camera camera, params Vector3[] points)
		{
			EngineHost.TouchBegin(camera.WorldToScreenPoint(points[0]));
			EngineHost.Step();
			foreach (var p in points.Skip(1))
			{
				EngineHost.TouchMove(camera.WorldToScreenPoint(p));
				EngineHost.Step();
			}
			EngineHost.TouchEnd();
			EngineHost.Step(2);
		}

		/// <summary>Waits (up to a few seconds) for the stage's next text and reads it to its end.</summary>
		public static System.Collections.Generic.List<string> NextText(StageRig rig, float maxSeconds = 3f)
		{
			EngineHost.RunUntil(() => rig.TextWindow.IsActive, maxSeconds);
			return rig.ReadText();
		}

		/// <summary>Reads any open text, then closes every close-up with the bottom bar's close button.</summary>
		public static void CloseUps(StageRig rig)
		{
			for (int i = 0; i < 10 && rig.Manager.GetUpScreen.IsUp; i++)
			{
				if (rig.TextWindow.IsActive) rig.ReadText();
				rig.Press(rig.ToolBar, "OnUpClose");
			}
			if (rig.TextWindow.IsActive) rig.ReadText();
			EngineHost.Step(2);
			Assert.False(rig.Manager.GetUpScreen.IsUp);
		}

		public static bool DoorState(StageRig rig, string state) =>
			rig.Door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

		/// <summary>Neither cleared nor unlocked yet.</summary>
		public static void AssertNotCleared(StageRig rig, int stage)
		{
			Assert.False(rig.Manager.IsCleared);
			Assert.False(PlayerPrefs.HasKey("ステージ" + stage + "_クリア"));
			Assert.False(PlayerPrefs.HasKey("ステージ" + (stage + 1) + "_解放"));
		}

		/// <summary>The door of a cleared stage: a tap opens it, its open clip ends, and its clear collider leads to the clear screen.</summary>
		public static void OpenDoorAndClear(StageRig rig, int stage)
		{
			CloseUps(rig);
			Assert.True(rig.Manager.IsCleared);
			rig.TapBg("扉", "脱出ドア");
			Assert.True(DoorState(rig, "ドア開く(左)"));
			Assert.Contains("鉄格子", AudioController.Played);
			rig.Door.gameObject.SendMessage("AnimationEnd");   // the open clip's animation event
			EngineHost.Step(3);
			rig.TapBg("扉", "クリア");
			AssertClearScreen(rig, stage);
		}

		public static void AssertClearScreen(StageRig rig, int stage)
		{
			EngineHost.Step(2);
			Assert.True(rig.StageClear.IsClearScreen);
			Assert.Equal(1, PlayerPrefs.GetInt("ステージ" + stage + "_クリア", 0));
			Assert.Equal(1, PlayerPrefs.GetInt("ステージ" + (stage + 1) + "_解放", 0));
			Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
		}
	}
}
