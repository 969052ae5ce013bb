// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	/// <summary>A reference to an engine-owned item (AnimationState); compares by identity, false when null.</summary>
	public class TrackedReference
	{
		public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
		public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
		public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
		public AnimationState animationState;
		public AnimationEvent() { }
		internal AnimationEvent Copy() { return (AnimationEvent)MemberwiseClone(); }
	}

	public class AnimationClip : Object
	{
		List<AnimationEvent> m_events = new List<AnimationEvent>();
		public AnimationClip() { }
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public void AddEvent(AnimationEvent evt)
		{
			m_events.Add(evt.Copy());
			m_events.Sort((a, b) => a.time.CompareTo(b.time));
		}
		internal List<AnimationEvent> Internal_Events { get { return m_events; } }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_owner;
		internal float m_targetWeight = 1f, m_fadeSpeed;
		internal bool m_fading, m_stopWhenFaded;
		internal readonly List<Transform> m_mixing = new List<Transform>();
		bool m_enabled;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_owner = owner; this.clip = clip; this.name = name;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}
		public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }
		public void AddMixingTransform(Transform mix, bool recursive) { if (!m_mixing.Contains(mix)) m_mixing.Add(mix); }

		internal WrapMode EffectiveWrap
		{
			get
			{
				WrapMode w = wrapMode != WrapMode.Default ? wrapMode : m_owner != null ? m_owner.wrapMode : WrapMode.Default;
				return w == WrapMode.Default ? WrapMode.Once : w;
			}
		}

		internal void Internal_Stop() { m_enabled = false; time = 0f; weight = 0f; m_fading = false; m_stopWhenFaded = false; }

		internal void FadeTo(float target, float fadeLength, bool stopWhenFaded)
		{
			m_targetWeight = target; m_stopWhenFaded = stopWhenFaded;
			if (fadeLength <= 0f) { weight = target; m_fading = false; if (stopWhenFaded && target <= 0f) Internal_Stop(); return; }
			m_fadeSpeed = 1f / fadeLength; m_fading = true;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;
		WrapMode m_wrapMode;
		bool m_wasLive;

		public bool playAutomatically { get; set; } = true;

		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}

		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set { m_wrapMode = value; foreach (AnimationState s in m_states) s.wrapMode = value; }
		}

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in m_states) if (s.name == name) return s; return null; }
		}

		public bool isPlaying { get { foreach (AnimationState s in m_states) if (s.enabled) return true; return false; } }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states).GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = this[newName];
			if (old != null) m_states.Remove(old);
			AnimationState s = new AnimationState(this, clip, newName);
			if (s.wrapMode == WrapMode.Default) s.wrapMode = m_wrapMode;
			m_states.Add(s);
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return m_clip != null && Play(m_clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			m_wasLive = true;
			StopOthers(s, mode);
			s.enabled = true; s.weight = 1f; s.m_fading = false; s.m_stopWhenFaded = false;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return;
			m_wasLive = true;
			foreach (AnimationState o in m_states)
				if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) o.FadeTo(0f, fadeLength, true);
			if (!s.enabled) { s.enabled = true; s.weight = 0f; }
			s.FadeTo(1f, fadeLength, false);
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = this[animation];
			if (s == null) return;
			m_wasLive = true;
			if (!s.enabled) { s.enabled = true; s.weight = 0f; }
			s.FadeTo(targetWeight, fadeLength, false);
		}

		public void Stop() { foreach (AnimationState s in m_states) s.Internal_Stop(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Internal_Stop(); }
		public void Rewind() { foreach (AnimationState s in m_states) s.time = 0f; }
		public void Sample() { }

		void StopOthers(AnimationState keep, PlayMode mode)
		{
			foreach (AnimationState o in m_states)
				if (o != keep && (mode == PlayMode.StopAll || o.layer == keep.layer)) o.Internal_Stop();
		}

		// As AudioSource: one built into a loading scene plays its clip automatically in its first frame.
		internal override void Internal_OnAdded() { m_wasLive = isActiveAndEnabled && !Application.isLoadingLevel; }

		internal override void Internal_AfterClone(Component source)
		{
			Animation src = (Animation)source;
			m_states = new List<AnimationState>();
			foreach (AnimationState o in src.m_states)
			{
				AnimationState s = new AnimationState(this, o.clip, o.name);
				s.wrapMode = o.wrapMode; s.speed = o.speed; s.layer = o.layer; s.blendMode = o.blendMode;
				s.weight = o.weight; s.time = o.time; s.enabled = o.enabled;
				s.m_mixing.AddRange(o.m_mixing);
				m_states.Add(s);
			}
			m_wasLive = false;
		}

		/// <summary>Advances every playing state of every active Animation by dt (called once a frame).</summary>
		internal static void Internal_AdvanceAll(float dt)
		{
			foreach (Animation a in new List<Animation>(Object.Live<Animation>()))
			{
				if (!a) continue;
				bool live = a.isActiveAndEnabled;
				if (live && !a.m_wasLive && a.playAutomatically && a.m_clip != null) a.Play();
				a.m_wasLive = live;
				if (live) a.Advance(dt);
			}
		}

		void Advance(float dt)
		{
			List<KeyValuePair<AnimationState, AnimationEvent>> fired = null;
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.enabled) continue;
				if (s.m_fading)
				{
					float step = s.m_fadeSpeed * dt;
					s.weight = Mathf.MoveTowards(s.weight, s.m_targetWeight, step);
					if (Mathf.Approximately(s.weight, s.m_targetWeight))
					{
						s.weight = s.m_targetWeight; s.m_fading = false;
						if (s.m_stopWhenFaded && s.weight <= 0f) { s.Internal_Stop(); continue; }
					}
				}
				float t0 = s.time, t1 = t0 + dt * s.speed, len = s.length;
				s.time = t1;
				WrapMode wrap = s.EffectiveWrap;
				if (s.clip != null && s.clip.Internal_Events.Count > 0 && t1 != t0)
				{
					foreach (AnimationEvent e in s.clip.Internal_Events)
						foreach (AnimationEvent hit in Crossed(e, t0, t1, len, wrap))
						{
							if (fired == null) fired = new List<KeyValuePair<AnimationState, AnimationEvent>>();
							fired.Add(new KeyValuePair<AnimationState, AnimationEvent>(s, hit));
						}
				}
				bool ended = s.speed >= 0f ? t1 >= len : t1 <= 0f;
				if (ended && wrap == WrapMode.Once)
				{
					s.Internal_Stop();
				}
			}
			if (fired != null)
				foreach (KeyValuePair<AnimationState, AnimationEvent> f in fired)
				{
					if (!this) return;
					FireEvent(f.Key, f.Value);
				}
		}

		static IEnumerable<AnimationEvent> Crossed(AnimationEvent e, float t0, float t1, float len, WrapMode wrap)
		{
			float lo = Math.Min(t0, t1), hi = Math.Max(t0, t1);
			bool repeats = (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) && len > 0f;
			if (!repeats)
			{
				if ((e.time > lo && e.time <= hi) || (e.time == lo && lo == 0f && t0 == 0f)) yield return e;
				yield break;
			}
			if (wrap == WrapMode.PingPong)
			{
				// Even passes run forward, odd passes backward over the clip.
				int first = (int)Math.Floor(lo / len), last = (int)Math.Floor(hi / len);
				for (int k = first; k <= last && k - first < 1000; k++)
				{
					float at = (k % 2 == 0) ? k * len + e.time : (k + 1) * len - e.time;
					if ((at > lo && at <= hi) || (at == 0f && t0 == 0f)) yield return e;
				}
				yield break;
			}
			int kFirst = (int)Math.Floor((lo - e.time) / len), kLast = (int)Math.Floor((hi - e.time) / len);
			for (int k = kFirst; k <= kLast && k - kFirst < 1000; k++)
			{
				float at = e.time + k * len;
				if ((at > lo && at <= hi) || (at == 0f && t0 == 0f)) yield return e;
			}
		}

		void FireEvent(AnimationState state, AnimationEvent e)
		{
			AnimationEvent evt = e.Copy();
			evt.animationState = state;
			object arg = null;
			bool found = false;
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
			{
				for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && !found; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != evt.functionName) continue;
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length > 1) continue;
						found = true;
						if (ps.Length == 1)
						{
							Type p = ps[0].ParameterType;
							if (p == typeof(AnimationEvent)) arg = evt;
							else if (p == typeof(string)) arg = evt.stringParameter;
							else if (p == typeof(float)) arg = evt.floatParameter;
							else if (p == typeof(int)) arg = evt.intParameter;
							else if (typeof(Object).IsAssignableFrom(p)) arg = evt.objectReferenceParameter;
						}
						break;
					}
				if (found) break;
			}
			if (!found)
			{
				if (evt.messageOptions == SendMessageOptions.RequireReceiver)
					Debug.LogError("AnimationEvent '" + evt.functionName + "' on animation '" + state.name + "' has no receiver!");
				return;
			}
			gameObject.SendMessage(evt.functionName, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
