// Stand-in for the Audio Toolkit's AudioObject: the handle of one played sound, with no clip.
using UnityEngine;

public class AudioObject
{
	public readonly string audioID;
	readonly float startTime;

	internal AudioObject(string audioID, float startTime)
	{
		this.audioID = audioID;
		this.startTime = startTime;
	}

	/// <summary>Always 0: there are no clips.</summary>
	public float clipLength
	{
		get { return 0f; }
	}

	/// <summary>The clip time has passed.</summary>
	internal bool Ended
	{
		get { return Time.time > startTime + clipLength; }
	}
}
