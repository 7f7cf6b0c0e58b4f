// Shared building and playing code for the stage tests of GameStage20 to 25: keypads hung on a close-up's
// body, the stage's own text entries, taps that first read an open text, and the door from its last tap to
// the clear screen.
using System.Collections.Generic;
using System.Linq;
using Tenkey.Extention;
using Tenkey.Texture2D;
using UnityEngine;
using Xunit;

namespace GameTests
{
	internal static class StagePart4
	{
		static Transform Child(Transform parent, string name, Vector3 local = default)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = local;
			go.layer = parent.gameObject.layer;
			return go.transform;
		}

		public static List<Sprite> Sprites(int count) =>
			Enumerable.Range(0, count).Select(i => { var s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero); s.name = i.ToString(); return s; }).ToList();

		/// <summary>A keypad on a close-up's body, as its prefab holds it: "display" with n renderers, lamps [Err, Success] off, the named keys.</summary>
		public static StageSpec.Decl Keypad<T>(this StageSpec.Decl view, int displays, params string[] keys) where T : Tenkey2DBase =>
			view.Setup("", body =>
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
				if (pad is Tenkey2DSprite)
				{
					GameTest.Set(pad, "displaycount", displays);
					GameTest.Set(pad, "sprites", Sprites(10));
				}
				if (pad is Tenkey2DColor)
				{
					GameTest.Set(pad, "displays", renderers);
					GameTest.Set(pad, "colors", new List<Color> { Color.white, Color.red, Color.green, Color.black, Color.yellow, Color.gray, Color.clear });
				}
				if (pad is Tenkey2DFlick)
				{
					GameTest.Set(pad, "displays", renderers);
					GameTest.Set(pad, "sprites", Sprites(10));
				}
			});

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

		/// <summary>The signed z angle of an object's local rotation.</summary>
		public static float Angle(Component c)
		{
			float z = c.transform.localEulerAngles.z;
			return z > 180f ? z - 360f : z;
		}

		public static T Pad<T>(StageRig rig, string uptag) where T : Tenkey2DBase => rig.UpObj(uptag).GetComponent<T>();

		public static Tenkey2DButton Key(Component pad, string name) => pad.transform.Find(name).GetComponent<Tenkey2DButton>();

		public static bool Lamp(Tenkey2DBase pad, TenkeySystemInfo lamp) => GameTest.Get<List<GameObject>>(pad, "tenkeysysteminfo")[(int)lamp].activeSelf;

		/// <summary>Presses a key the way its button calls the pad (handler with the key) and lets its press animation end.</summary>
		public static void Push(StageRig rig, Tenkey2DBase pad, string handler, string key)
		{
			rig.Press(pad, handler, Key(pad, key));
			EngineHost.Step(10);
		}

		/// <summary>Types the digits on a number keypad and presses "Enter".</summary>
		public static void Enter(StageRig rig, Tenkey2DBase pad, params int[] digits)
		{
			foreach (int d in digits) Push(rig, pad, "OnTenKey", d.ToString());
			Push(rig, pad, "OnEnterKey", "Enter");
		}

		/// <summary>Presses "Clear" n times (each drops the newest key).</summary>
		public static void Clear(StageRig rig, Tenkey2DBase pad, int n)
		{
			for (int i = 0; i < n; i++) Push(rig, pad, "OnClearKey", "Clear");
		}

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

		public static List<string> Read(StageRig rig) => rig.TextWindow.IsActive ? rig.ReadText() : new List<string>();

		/// <summary>Reads every text that comes up until none has come for three seconds (an event's fades and waits included).</summary>
		public static List<string> ReadAll(StageRig rig)
		{
			var lines = new List<string>();
			while (EngineHost.RunUntil(() => rig.TextWindow.IsActive, 3f)) lines.AddRange(rig.ReadText());
			return lines;
		}

		/// <summary>Selects an item (its first tap in the tool bar), reading any text first.</summary>
		public static void Select(StageRig rig, string uptag)
		{
			Read(rig);
			rig.SelectItem(uptag);
			Assert.True(Session.GetBoolean(uptag));
		}

		/// <summary>Closes every close-up with the bottom bar's close button, reading any text first.</summary>
		public static void CloseUps(StageRig rig)
		{
			for (int i = 0; i < 10 && rig.Manager.GetUpScreen.IsUp; i++)
			{
				Read(rig);
				rig.Press(rig.ToolBar, "OnUpClose");
			}
			EngineHost.Step(2);
			Assert.False(rig.Manager.GetUpScreen.IsUp);
		}

		public static bool DoorState(StageRig rig, string state) =>
			rig.Door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

		/// <summary>The locked door: a tap shakes it (its collider off until the shake clip's end event).</summary>
		public static void AssertDoorShakes(StageRig rig)
		{
			Bg(rig, "扉", "脱出ドア");
			Assert.True(DoorState(rig, "ドア揺れる(左右)"));
			Assert.False(rig.Manager.IsCleared);
			rig.Door.gameObject.SendMessage("TapAnimaFinish");
		}

		/// <summary>The door, once the stage is cleared: a tap opens it, its open clip ends, and its clear collider leads to the clear screen.</summary>
		public static void OpenDoorAndClear(StageRig rig, int stage)
		{
			CloseUps(rig);
			Assert.True(rig.Manager.IsCleared);
			Assert.Equal(0, PlayerPrefs.GetInt("ステージ" + stage + "_クリア", 0));
			rig.TapBg("扉", "脱出ドア");
			Assert.True(DoorState(rig, "ドア開く(左)"));
			rig.Door.gameObject.SendMessage("AnimationEnd");   // the open clip's animation event
			EngineHost.Step(3);
			rig.TapBg("扉", "クリア");
			AssertCleared(rig, stage);
		}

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
