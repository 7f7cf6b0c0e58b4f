// Shared test base: every test starts on a fresh engine with a fresh data folder; tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid().ToString("N"));

		// The game's static flags and values as they stand at launch (e.g. CameraFade.IsFadeLock),
		// put back before every test so that each test is a new run of the game.
		static readonly List<(FieldInfo field, object value)> launchStatics = typeof(SceneMerge).Assembly.GetTypes()
			.Where(type => !type.ContainsGenericParameters)
			.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(field => !field.IsLiteral && !field.IsInitOnly && (field.FieldType.IsValueType || field.FieldType == typeof(string)))
			.Select(field => (field, field.GetValue(null))).ToList();

		protected GameTest()
		{
			EngineHost.Reset();
			EngineHost.DataPath = DataDir;
			foreach (var (field, value) in launchStatics) field.SetValue(null, value);
			Session.AllDelete();
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
			if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
		}

		static FieldInfo Field(Type type, string name)
		{
			for (; type != null; type = type.BaseType)
			{
				var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (field != null) return field;
			}
			throw new MissingFieldException(name);
		}

		/// <summary>Sets a field the way a scene would have set it (private and inherited ones too).</summary>
		public static void Set(object target, string name, object value) => Field(target.GetType(), name).SetValue(target, value);

		public static T Get<T>(object target, string name) => (T)Field(target.GetType(), name).GetValue(target);

		/// <summary>Loads a scene by name and lets the load take effect.</summary>
		public static void LoadScene(string name)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(name);
			EngineHost.Step();
		}
	}
}
