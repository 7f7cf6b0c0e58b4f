/*
 * Keeps game progress as keyed values in a static dictionary, which is loaded from a text file
 * under the persistent data path the first time the class is used. Every setter goes through
 * DataUpdate, which stores the value and then writes the whole dictionary back as one key→value
 * line per entry, in UTF-8 without a byte order mark. Getters turn the stored value into text and
 * parse it, and they fall back to the default only when the key is missing. Vectors and transforms
 * are stored as their ToString text and split apart again when read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Text;
using System.IO;

namespace EscapeSystem
{
	/// <summary>
	/// プレイヤー用のDataUtilityクラス
	/// </summary>
	public class SaveDataUtility
	{
		/// <summary>
		/// DataObj is a struct, so an entry taken from the dictionary is a copy. DataUpdate writes
		/// the copy back after Set, or the change would be lost.
		/// </summary>
		public struct DataObj
		{
			public object value;
			public bool isupdate;

			/// <summary>
			/// New entries start marked as updated so that the next write includes them.
			/// </summary>
			public DataObj(string _value){
				this.value = _value;
				this.isupdate = true;
			}

			public void Set(object _value){
				if(this.value != _value){
					this.value = _value;
					this.isupdate = true;
				}
			}

			public void UpdateInit(){
				this.isupdate = false;
			}
		}

		private static Dictionary<string, DataObj> gamedatas = new Dictionary<string, DataObj>();

		private static Encoding enc_utf8 = new UTF8Encoding(false);

		#region SaveDataControl

		/// <summary>
		/// Runs once, before the first static member is used, so the file is read before any getter
		/// or setter runs.
		/// </summary>
		static SaveDataUtility(){
			ReadData();
		}

		public static void SetBool(string key, bool value){
			DataUpdate(key, value);
		}

		public static void SetString(string key, string value){
			DataUpdate(key, value);
		}

		public static void SetInt(string key, int value){
			DataUpdate(key, value);
		}

		public static void SetFloat(string key, float value){
			DataUpdate(key, value);
		}

		public static void SetVector3(string key, Vector3 value){
			DataUpdate(key, value.ToString());
		}

		/// <summary>
		/// Stores position, scale and Euler rotation as three Vector3 strings joined by +, for
		/// example (0.0, 1.0, 0.0)+(1.0, 1.0, 1.0)+(0.0, 90.0, 0.0). GetTransformData reads them
		/// back by index 0, 1 or 2.
		/// </summary>
		public static void SetTransform(string key, Transform value){
			string local_pos = value.localPosition.ToString();
			string local_scale = value.localScale.ToString();
			string local_rote = value.localRotation.eulerAngles.ToString();

			var sb = new System.Text.StringBuilder();
			sb.Append(local_pos).Append("+");
			sb.Append(local_scale).Append("+");
			sb.Append(local_rote);
			DataUpdate(key, sb.ToString());
		}

		public static bool HasKey(string key){
			return gamedatas.ContainsKey(key);
		}

		public static bool GetBool(string key, bool defaultvalue=false){
			if(!gamedatas.ContainsKey(key)){ return defaultvalue; }
			// bool.ToString gives True or False, so any other stored text reads as false.
			return gamedatas[key].value.ToString() == "True";
		}

		public static string GetString(string key, string defaultvalue=""){
			if(!gamedatas.ContainsKey(key)){ return defaultvalue; }
			return gamedatas[key].value.ToString();
		}

		public static int GetInt(string key, int defaultvalue=0){
			if(!gamedatas.ContainsKey(key)){ return defaultvalue; }
			int output = 0;
			// A key that exists but does not parse gives 0, not defaultvalue, and GetFloat does
			// the same.
			int.TryParse(gamedatas[key].value.ToString(), out output);
			return output;
		}

		public static float GetFloat(string key, float defaultvalue=0.0f){
			if(!gamedatas.ContainsKey(key)){ return defaultvalue; }
			float output = 0.0f;
			float.TryParse(gamedatas[key].value.ToString(), out output);
			return output;
		}

		public static Vector3 GetLocalPos(string key, Vector3 defaultvalue){
			return GetTransformData(key, 0, defaultvalue);
		}

		public static Vector3 GetLocalScale(string key, Vector3 defaultvalue){
			return GetTransformData(key, 1, defaultvalue);
		}

		public static Vector3 GetLocalRote(string key, Vector3 defaultvalue){
			return GetTransformData(key, 2, defaultvalue);
		}

		private static Vector3 GetTransformData(string key, int index, Vector3 defaultvalue){
			Vector3 output = defaultvalue;
			if(gamedatas.ContainsKey(key) && index < 3 && index >= 0){
				// Splitting the example above on + gives three parts. Index 2 picks (0.0, 90.0,
				// 0.0), which goes through MultipleReplace and is split on commas into x, y and z.
				string[] value = gamedatas[key].value.ToString().Split('+');
				if(!string.IsNullOrEmpty(value[index])){
					var xyz = value[index].MultipleReplace(string.Empty, "(", ")", " ")
						.Split(',');
					float.TryParse(xyz[0], out output.x);
					float.TryParse(xyz[1], out output.y);
					float.TryParse(xyz[2], out output.z);
				}
			}
			return output;
		}

		/// <summary>
		/// Vector3指定、括弧だけついたデータに使用
		/// </summary>
		/// <param name="key">データ名</param>
		public static Vector3 GetVector3(string key){
			Vector3 output = Vector3.zero;
			if(gamedatas.ContainsKey(key)){
				var xyz = gamedatas[key].value.ToString().MultipleReplace(string.Empty, "(", ")", " ")
					.Split(',');

				float.TryParse(xyz[0], out output.x);
				float.TryParse(xyz[1], out output.y);
				float.TryParse(xyz[2], out output.z);
			}

			return output;
		}

		private static void DataUpdate(string key, object value){
			// A new key stores the value's text, while an existing key stores the object itself
			// through Set. Every getter reads the value back through ToString, so both forms work.
			if(!gamedatas.ContainsKey(key)){
				gamedatas.Add(key, new DataObj(value.ToString()));
			}
			else{
				var data = gamedatas[key];
				data.Set(value);
				gamedatas[key] = data;
			}
			// Each setter call writes the save file at once.
			Flush();
		}

		#endregion

		#region Share

		public static void Flush(){
			WriteData();
			Debug.Log("書き込み完了");
		}

		public static void Load(){
			ReadData();
			Debug.Log ("読み込み完了");
		}

		private static void WriteData(){
			WriteFile(Application.persistentDataPath);
		}

		private static void ReadData(){
			ReadFile(Application.persistentDataPath);
		}

		private const string savefile_path = "/savedata/savedata.sav";

		private static void WriteFile(string path){
			var filepath = PublicMethod.StringBuild(path, savefile_path);
			var dir = Path.GetDirectoryName (filepath);
			if (!Directory.Exists (dir)) {
				Directory.CreateDirectory (dir);
			}
			//セーブデータが更新されていたらセーブ
			int update_count = gamedatas.Where(gamedata => gamedata.Value.isupdate).Count();
			// The file is rewritten only when at least one entry is marked as updated, and then
			// every entry is written, not just the changed ones.
			if(update_count >= 1){
				Debug.Log("データ書き込み開始");
				List<KeyValuePair<string, DataObj>> datalist = gamedatas.ToList();
				StringBuilder keyval = new StringBuilder();
				for(int i=0; i < datalist.Count; ++i){
					keyval.Append(datalist[i].Key).Append("→")
						.AppendLine(datalist[i].Value.value.ToString());
					var data = datalist[i].Value;
					data.UpdateInit();
					gamedatas[datalist[i].Key] = data;
				}
				File.WriteAllText(filepath, keyval.ToString(), enc_utf8);
			}

		}

		private static void ReadFile(string path)
		{
			var filepath = PublicMethod.StringBuild(path, savefile_path);
			var dir = Path.GetDirectoryName (filepath);
			if (!Directory.Exists (dir)) {
				Directory.CreateDirectory (dir);
			}

			// A missing file leaves the dictionary as it is, which on a first run means empty.
			if(!File.Exists(filepath)){ return; }
			string[] loadtxts = File.ReadAllLines(filepath, enc_utf8);
			Debug.Log ("データ読み込み開始");
			for(int i=0; i< loadtxts.Length; ++i){
				// Each entry is split on the arrow that WriteFile writes, giving the key first and
				// the value second. A value that held a line break goes on over the following
				// lines that have no arrow.
				string line = loadtxts [i];
				while (i + 1 < loadtxts.Length && loadtxts [i + 1].IndexOf ('→') < 0) {
					line += "\n" + loadtxts [++i];
				}
				string[] splstrs = line.Split ('→');

				Debug.Log(splstrs[0] + "----->" + splstrs[1]);
				string key = splstrs [0];
				DataObj val = new DataObj(splstrs [1]);
				val.isupdate = false;
				// Keys already in memory keep their current values, so Load only adds keys the
				// dictionary lacks.
				if (!gamedatas.ContainsKey (key)) {
					gamedatas.Add (key, val);
				}
			}
		}
		#endregion
	}
}
