// Shared building and playing code for the stage tests (GameStage00 to 25) and the keypad tests: keypads,
// knobs and flick locks hung on a close-up's body as its prefab holds them, codes entered and cleared through
// the handlers the keys call, drags through the touch input, taps that first read an open text, closing
// close-ups with the bottom bar's button, and the door from its last tap to the clear screen.
using System.Collections.Generic;
using System.Linq;
using Tenkey.Extention;
using Tenkey.Texture2D;
using UnityEngine;
using Xunit;

namespace GameTests
{
	internal static class StagePuzzles
	{
		static Transform Child(Transform parent, string name, Vector3 local = default)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = local;
			go.layer = parent.gameObject.layer;
			return go.transform;
		}

		public static Sprite NewSprite(float width = 0.04f, float height = 0.04f) =>
			Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f));

		/// <summary>count sprites named prefix + index.</summary>
		public static List<Sprite> Sprites(int count, string prefix = "") =>
			Enumerable.Range(0, count).Select(i => { var s = NewSprite(); s.name = prefix + i; return s; }).ToList();

		public static readonly string[] NumberKeys = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "Enter", "Clear" };

		/// <summary>Builds a keypad on a close-up's body: a "display" with n renderers, lamps [Err, Success] off, and the named keys
		/// (out of reach of taps); the sprite, colour and flick pads get their sprites, colours and displays.</summary>
		public static T Keypad<T>(GameObject body, int displays, params string[] keys) where T : Tenkey2DBase
		{
			var pad = body.AddComponent<T>();
			var display = Child(body.transform, "display");
			var renderers = Enumerable.Range(0, displays).Select(i => Child(display, i.ToString()).gameObject.AddComponent<SpriteRenderer>()).ToList();
			var lamps = new List<GameObject> { Child(body.transform, "err").gameObject, Child(body.transform, "success").gameObject };
			lamps.ForEach(lamp => lamp.SetActive(false));
			foreach (string name in keys)
			{
				var key = Child(body.transform, name, new Vector3(0, -20, 0));
				key.gameObject.AddComponent<BoxCollider2D>();
				var normal = Child(key, "normal");
				normal.gameObject.AddComponent<SpriteRenderer>();
				GameTest.Set(key.gameObject.AddComponent<Tenkey2DButton>(), "normal", normal);
			}
			GameTest.Set(pad, "displayobj", display);
			GameTest.Set(pad, "tenkeysysteminfo", lamps);
			GameTest.Set(pad, "displaycount", displays);
			if (pad is Tenkey2DSprite || pad is Tenkey2DFlick) GameTest.Set(pad, "sprites", Sprites(10));
			if (pad is Tenkey2DColor || pad is Tenkey2DFlick) GameTest.Set(pad, "displays", renderers);
			if (pad is Tenkey2DColor) GameTest.Set(pad, "colors", new List<Color> { Color.white, Color.red, Color.green, Color.black, Color.yellow, Color.gray, Color.clear });
			return pad;
		}

		/// <summary>The keypad on a declared close-up's body.</summary>
		public static StageSpec.Decl Keypad<T>(this StageSpec.Decl view, int displays, params string[] keys) where T : Tenkey2DBase =>
			view.Setup("", body => Keypad<T>(body, displays, keys));

		/// <summary>Declares the door keypad: bg 扉/テンキー → OnUpTenkey, and the "テンキー" close-up holding the pad.</summary>
		public static void DoorKeypad<T>(StageSpec r, int displays, System.Action<T> setup = null, params string[] keys) where T : Tenkey2DBase
		{
			r.Bg("扉", "テンキー:OnUpTenkey");
			r.Up("テンキー").Setup("", body =>
			{
				var pad = Keypad<T>(body, displays, keys.Length > 0 ? keys : NumberKeys);
				setup?.Invoke(pad);
			});
		}

		/// <summary>A hidden part of the scene (an object shown later by the stage).</summary>
		public static StageSpec.Decl Hidden(this StageSpec.Decl decl, params string[] eventtags)
		{
			foreach (string tag in eventtags) decl.Setup(tag, go => go.SetActive(false));
			return decl;
		}

		/// <summary>A part whose collider the scene leaves off until the stage turns it on.</summary>
		public static StageSpec.Decl NoColl(this StageSpec.Decl decl, params string[] eventtags)
		{
			foreach (string tag in eventtags) decl.Setup(tag, go => go.GetComponent<Collider2D>().enabled = false);
			return decl;
		}

		/// <summary>Text entries of one level; each shows its own call tag as its line.</summary>
		public static void Texts(StageSpec r, string level, params string[] calls)
		{
			foreach (string call in calls) r.Text(level, call, call);
		}

		/// <summary>Adds a tweener (disabled, as a scene holds it until played) with the given duration.</summary>
		public static void Tween<T>(GameObject go, float duration = 0.5f) where T : UITweener
		{
			var t = go.AddComponent<T>();
			t.enabled = false;
			t.duration = duration;
			if (t is TweenAlpha a) { a.from = 1f; a.to = 0f; }
		}

		/// <summary>The signed z angle of an object's local rotation.</summary>
		public static float Angle(Component c)
		{
			float z = c.transform.localEulerAngles.z;
			return z > 180f ? z - 360f : z;
		}

		public static T Pad<T>(StageRig rig, string uptag) where T : Tenkey2DBase => rig.UpObj(uptag).GetComponent<T>();

		/// <summary>Opens the door keypad from the background and returns its pad.</summary>
		public static T OpenKeypad<T>(StageRig rig) where T : Tenkey2DBase
		{
			rig.TapBg("扉", "テンキー");
			Assert.Equal("テンキー", rig.Manager.GetUpScreen.GetUpScreenName);
			return Pad<T>(rig, "テンキー");
		}

		public static Tenkey2DButton Key(Component pad, string name) => pad.transform.Find(name).GetComponent<Tenkey2DButton>();

		public static bool Lamp(Tenkey2DBase pad, TenkeySystemInfo lamp) => GameTest.Get<List<GameObject>>(pad, "tenkeysysteminfo")[(int)lamp].activeSelf;

		/// <summary>Presses the named keys one by one through the handler they call, letting each press animation end.</summary>
		public static void Press(System.Action<Tenkey2DButton> handler, Component pad, params string[] keys)
		{
			foreach (string name in keys) { handler(Key(pad, name)); EngineHost.Step(10); }
		}

		/// <summary>Presses a colour keypad's "Up_n" or "Down_n" key the given times through OnUp or OnDown.</summary>
		public static void Turn(Tenkey2DColor pad, string key, int times) =>
			Press(key.StartsWith("Up") ? pad.OnUp : (System.Action<Tenkey2DButton>)pad.OnDown, pad, Enumerable.Repeat(key, times).ToArray());

		/// <summary>Types the digits on a number keypad and presses "Enter".</summary>
		public static void Enter(Tenkey2DBase pad, params int[] digits)
		{
			Press(pad.OnTenKey, pad, digits.Select(d => d.ToString()).ToArray());
			Press(pad.OnEnterKey, pad, "Enter");
		}

		/// <summary>Presses "Clear" n times (each drops the newest key).</summary>
		public static void ClearKeys(Tenkey2DBase pad, int n) => Press(pad.OnClearKey, pad, Enumerable.Repeat("Clear", n).ToArray());

		/// <summary>A wrong entry: the error lamp and "不正解" for half a second, and no progress.</summary>
		public static void AssertRefused(StageRig rig, Tenkey2DBase pad)
		{
			Assert.True(Lamp(pad, TenkeySystemInfo.Err));
			Assert.Equal("不正解", AudioController.Played.Last());
			EngineHost.Run(0.6f);
			Assert.False(Lamp(pad, TenkeySystemInfo.Err));
			Assert.False(pad.IsAnswer);
			Assert.False(rig.Manager.IsCleared);
		}

		/// <summary>A wrong number entry refused, then removed key by key with "Clear".</summary>
		public static void WrongEntry(StageRig rig, Tenkey2DBase pad, params int[] digits)
		{
			Enter(pad, digits);
			AssertRefused(rig, pad);
			ClearKeys(pad, digits.Length);
		}

		/// <summary>The right entry: success lamp, the stage cleared, the unlock sound once the close-ups shut.</summary>
		public static void AssertAccepted(StageRig rig, Tenkey2DBase pad)
		{
			Assert.True(Lamp(pad, TenkeySystemInfo.Success));
			Assert.True(rig.Manager.IsCleared);
			Assert.True(EngineHost.RunUntil(() => !rig.Manager.GetUpScreen.IsUp, 3f));
			Assert.Contains("扉の鍵開ける", AudioController.Played);
			EngineHost.Step(3);
		}

		/// <summary>A drag through the touch input: down at one world point, moves in steps, release at the end.</summary>
		public static void Drag(Camera camera, Vector3 from, Vector3 to, int steps = 10) =>
			Path(camera, Enumerable.Range(0, steps + 1).Select(i => Vector3.Lerp(from, to, i / (float)steps)).ToArray());

		/// <summary>A drag through the close-up camera along points local to the close-ups (they sit under the UpScreenManager).</summary>
		public static void Drag(StageRig rig, params Vector3[] localPath) =>
			Path(rig.UpCam.GetCamera, localPath.Select(p => rig.Manager.GetUpScreen.transform.TransformPoint(p)).ToArray());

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

		/// <summary>Screen point of a close-up's local position.</summary>
		public static Vector2 UpScreen(StageRig rig, Vector3 local) =>
			rig.UpCam.GetCamera.WorldToScreenPoint(rig.Manager.GetUpScreen.transform.TransformPoint(local));

		/// <summary>Waits (up to a few seconds) for the stage's next text and reads it to its end.</summary>
		public static List<string> NextText(StageRig rig, float maxSeconds = 3f)
		{
			EngineHost.RunUntil(() => rig.TextWindow.IsActive, maxSeconds);
			return rig.ReadText();
		}

		public static List<string> Read(StageRig rig) => rig.TextWindow.IsActive ? rig.ReadText() : new List<string>();

		/// <summary>Reads every text that comes up until none has come for three seconds (an event's fades and waits included).</summary>
		public static List<string> ReadAll(StageRig rig)
		{
			var lines = new List<string>();
			while (EngineHost.RunUntil(() => rig.TextWindow.IsActive, 3f)) lines.AddRange(rig.ReadText());
			return lines;
		}

		/// <summary>Reads any text that is up, then taps the background object: shown, unlocked, its press and release lists run
		/// (as InputEventTrigger runs them; a touch would also reach the close-up it opens, whose parts sit at the same spots here).</summary>
		public static void Bg(StageRig rig, string group, string tag)
		{
			Read(rig);
			if (rig.CurrentGroup != group) rig.GoTo(group);
			var ev = rig.Bg(group, tag);
			Assert.False(rig.Manager.GetBgObj.IsColl);
			Assert.True(ev.gameObject.activeInHierarchy && ev.IsColl);
			ev.ButtonDown();
			ev.ButtonUp();
			EngineHost.Step();
		}

		/// <summary>Reads any text that is up, then taps the close-up object.</summary>
		public static void Up(StageRig rig, string view, string tag)
		{
			Read(rig);
			Assert.Equal(view, rig.Manager.GetUpScreen.GetUpScreenName);
			rig.TapUp(view, tag);
		}

		/// <summary>Selects an item (its first tap in the tool bar), reading any text first.</summary>
		public static void Select(StageRig rig, string uptag)
		{
			Read(rig);
			rig.SelectItem(uptag);
			Assert.True(Session.GetBoolean(uptag));
		}

		/// <summary>Opens an item's close-up (its second tap), selects another item and taps the close-up's part with it.</summary>
		public static void UseOn(StageRig rig, string item, string with, string tag)
		{
			rig.SelectItem(item);
			rig.SelectItem(item);
			Select(rig, with);
			Up(rig, item, tag);
		}

		/// <summary>Reads any open text, then closes every close-up with the bottom bar's close button.</summary>
		public static void CloseUps(StageRig rig)
		{
			for (int i = 0; i < 10 && rig.Manager.GetUpScreen.IsUp; i++)
			{
				Read(rig);
				rig.Press(rig.ToolBar, "OnUpClose");
			}
			Read(rig);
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

		/// <summary>The locked door: a tap shakes it (its collider off until the shake clip's end event).</summary>
		public static void AssertDoorShakes(StageRig rig)
		{
			Bg(rig, "扉", "脱出ドア");
			Assert.True(DoorState(rig, "ドア揺れる(左右)"));
			Assert.False(rig.Manager.IsCleared);
			rig.Door.gameObject.SendMessage("TapAnimaFinish");
		}

		/// <summary>The cell key used on the door: the stage cleared, the unlock sound, the key used up.</summary>
		public static void UnlockWithKey(StageRig rig)
		{
			rig.SelectItem("牢屋の鍵(アイテム)");
			rig.TapBg("扉", "脱出ドア");
			Assert.True(rig.Manager.IsCleared);
			Assert.Contains("扉の鍵開ける", AudioController.Played);
			Assert.Null(rig.Box("牢屋の鍵(アイテム)"));
		}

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

		/// <summary>The opened door: its open clip ends, and its clear collider leads to the clear screen.</summary>
		public static void Clear(StageRig rig, int stage)
		{
			Assert.Contains("鉄格子", AudioController.Played);
			rig.Door.gameObject.SendMessage("AnimationEnd");   // the open clip's animation event
			EngineHost.Step(3);
			rig.TapBg("扉", "クリア");
			AssertCleared(rig, stage);
		}

		/// <summary>The clear screen up, the stage marked cleared, the next one unlocked, and no errors on the way.</summary>
		public static void AssertCleared(StageRig rig, int stage)
		{
			EngineHost.Step(2);
			Assert.True(rig.StageClear.IsClearScreen);
			Assert.Equal(1, PlayerPrefs.GetInt("ステージ" + stage + "_クリア", 0));
			Assert.Equal(1, PlayerPrefs.GetInt("ステージ" + (stage + 1) + "_解放", 0));
			Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
		}
	}
}
