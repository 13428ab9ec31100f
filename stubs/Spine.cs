// Stand-in for the Spine runtime (Spine, Spine.Unity): draws nothing; it keeps each skeleton's
// animation state, advances it every frame and fires the animations' timed events, so the game's
// logic (attacks on the "Attack" event, animations that end) runs as with the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
	public class EventData
	{
		public string Name { get; }
		public EventData(string name) { Name = name; }
	}

	public class Event
	{
		public EventData Data { get; }
		public float Time { get; }
		public Event(float time, EventData data) { Time = time; Data = data; }
	}

	public class Animation
	{
		public string Name { get; }
		public float Duration { get; }
		internal readonly List<(float time, EventData data)> events = new List<(float, EventData)>();
		public Animation(string name, float duration) { Name = name; Duration = duration; }
	}

	public class SkeletonData
	{
		internal readonly Dictionary<string, EventData> events = new Dictionary<string, EventData>();
		internal readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
		internal readonly List<string> skins = new List<string>();
		public EventData FindEvent(string name) => events.TryGetValue(name, out EventData e) ? e : null;
		public Animation FindAnimation(string name) => animations.TryGetValue(name, out Animation a) ? a : null;
	}

	public class Skin
	{
		public string Name { get; }
		public Skin(string name) { Name = name; }
	}

	public class Skeleton
	{
		public SkeletonData Data { get; }
		public Skin Skin { get; private set; }
		public float ScaleX = 1;
		public float R = 1, G = 1, B = 1, A = 1;
		public Skeleton(SkeletonData data) { Data = data; }
		public void SetSkin(string skinName)
		{
			if (!Data.skins.Contains(skinName))
				throw new ArgumentException("Skin not found: " + skinName);
			Skin = new Skin(skinName);
		}
	}

	public class TrackEntry
	{
		public Animation Animation { get; internal set; }
		public bool Loop { get; set; }
		public float TimeScale { get; set; } = 1;
		public float TrackTime { get; internal set; }
		/// <summary>
		/// Unlike the Spine runtime, where a looping entry counts as complete once its first loop
		/// ends, here a looping entry is never complete.
		/// </summary>
		public bool IsComplete => !Loop && TrackTime >= Animation.Duration;
	}

	public class AnimationState
	{
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
		public event TrackEntryEventDelegate Event;
		readonly SkeletonData data;
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
		public AnimationState(SkeletonData data) { this.data = data; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName);
			return tracks[trackIndex] = new TrackEntry { Animation = animation, Loop = loop };
		}

		public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out TrackEntry t) ? t : null;

		// Moves each track on and raises the events whose times it passes, wrapping loops.
		public void Update(float delta)
		{
			foreach (TrackEntry entry in tracks.Values.ToList())
			{
				float duration = entry.Animation.Duration, from = entry.TrackTime, to = from + delta * entry.TimeScale;
				entry.TrackTime = to;
				// Looping track time wraps back into the duration here, while the Spine runtime
				// keeps counting track time upward.
				if (entry.Loop && duration > 0 && to >= duration)
					entry.TrackTime = to % duration;
				foreach (var (time, eventData) in entry.Animation.events)
					for (float t = time; t <= to; t += duration)
					{
						if (t > from)
							Event?.Invoke(entry, new Event(time, eventData));
						if (!entry.Loop || duration <= 0)
							break;
					}
			}
		}
	}
}

namespace Spine.Unity
{
	// The placeholder art: animations with their lengths and timed events, event names and skins.
	public class SkeletonDataAsset : ScriptableObject
	{
		readonly SkeletonData data = new SkeletonData();

		public SkeletonDataAsset AddAnimation(string name, float duration, params (string name, float time)[] events)
		{
			var animation = new Animation(name, duration);
			foreach (var e in events)
			{
				if (!data.events.TryGetValue(e.name, out EventData eventData))
					data.events[e.name] = eventData = new EventData(e.name);
				animation.events.Add((e.time, eventData));
			}
			data.animations[name] = animation;
			return this;
		}

		public SkeletonDataAsset AddSkins(params string[] names)
		{
			data.skins.AddRange(names);
			return this;
		}

		public SkeletonData GetSkeletonData(bool quiet) => data;
	}

	public class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string AnimationName;
		public bool loop;
		public float timeScale = 1;
		public Skeleton Skeleton { get; private set; }
		public AnimationState AnimationState { get; private set; }

		void Awake() => Initialize(false);

		public void Initialize(bool overwrite)
		{
			if (Skeleton != null && !overwrite)
				return;
			SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
			Skeleton = new Skeleton(data);
			AnimationState = new AnimationState(data);
			if (!string.IsNullOrEmpty(AnimationName))
				AnimationState.SetAnimation(0, AnimationName, loop);
		}

		void Update() => AnimationState?.Update(Time.deltaTime * timeScale);
	}
}
