// Stand-in for Eazy Sound Manager (EazyTools.SoundManager): sound output is a device, so nothing is
// heard; it keeps what is playing, each clip ending after its length in game time unless it loops.
using System.Collections.Generic;
using UnityEngine;

namespace EazyTools.SoundManager
{
	public static class SoundManager
	{
		class Playing { public AudioClip clip; public float end; public bool music; }
		static readonly List<Playing> playing = new List<Playing>();

		static bool IsPlaying(AudioClip clip, bool music)
		{
			playing.RemoveAll(p => p.end <= Time.time);
			return playing.Exists(p => p.clip == clip && p.music == music);
		}

		static int Play(AudioClip clip, bool loop, bool music)
		{
			playing.Add(new Playing { clip = clip, end = loop ? float.MaxValue : Time.time + clip.length, music = music });
			return playing.Count;
		}

		public static int PlaySound(AudioClip clip) => Play(clip, false, false);
		public static int PlaySound(AudioClip clip, float volume, bool ignoreDuplicates) =>
			ignoreDuplicates && IsPlaying(clip, false) ? 0 : Play(clip, false, false);
		public static int PlayMusic(AudioClip clip, float volume, bool loop, bool persist) => Play(clip, loop, true);
		public static void StopAllMusic() => playing.RemoveAll(p => p.music);
		public static bool isMusicPlaying(AudioClip clip) => IsPlaying(clip, true);
		public static bool isSoundPlaying(AudioClip clip) => IsPlaying(clip, false);
	}
}
