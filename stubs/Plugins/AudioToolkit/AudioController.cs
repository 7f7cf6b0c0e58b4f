// Stand-in for the Audio Toolkit's AudioController: there are no clips, so a sound lasts no time
// (it counts as playing only in the frame it was started) and what plays is recorded for the host.
// The record starts afresh after each EngineHost.Reset().
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
	static readonly List<string> played = new List<string>();
	static readonly List<AudioObject> playing = new List<AudioObject>();
	static int resetCount;

	/// <summary>Every audio ID played since the last EngineHost.Reset(), in order.</summary>
	public static List<string> Played
	{
		get { Sync(); return played; }
	}

	static void Sync()
	{
		if (resetCount == EngineHost.ResetCount)
			return;
		resetCount = EngineHost.ResetCount;
		played.Clear();
		playing.Clear();
	}

	public static AudioObject Play(string audioID)
	{
		Sync();
		var audio = new AudioObject(audioID, Time.time);
		played.Add(audioID);
		playing.Add(audio);
		return audio;
	}

	/// <summary>True while a sound of this ID started and not yet stopped still has clip time left.</summary>
	public static bool IsPlaying(string audioID)
	{
		Sync();
		playing.RemoveAll(a => a.Ended);
		return playing.Exists(a => a.audioID == audioID);
	}

	public static bool Stop(string audioID)
	{
		return Stop(audioID, 0f);
	}

	/// <summary>Stops every sound of this ID at once (there is nothing to fade); true if one was playing.</summary>
	public static bool Stop(string audioID, float fadeOutLength)
	{
		Sync();
		playing.RemoveAll(a => a.Ended);
		return playing.RemoveAll(a => a.audioID == audioID) > 0;
	}
}
