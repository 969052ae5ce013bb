// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
	public enum AudioReverbPreset
	{
		Off = 0, Generic = 1, PaddedCell = 2, Room = 3, Bathroom = 4, Livingroom = 5, Stoneroom = 6, Auditorium = 7,
		Concerthall = 8, Cave = 9, Arena = 10, Hangar = 11, CarpetedHallway = 12, Hallway = 13, StoneCorridor = 14,
		Alley = 15, Forest = 16, City = 17, Mountains = 18, Quarry = 19, Plain = 20, ParkingLot = 21, SewerPipe = 22,
		Underwater = 23, Drugged = 24, Dizzy = 25, Psychotic = 26, User = 27
	}

	/// <summary>A sound with a length; no samples are held.</summary>
	public sealed class AudioClip : Object
	{
		public AudioClip() { frequency = 44100; channels = 1; }
		public AudioClip(string name, float length) : this() { this.name = name; this.length = length; }
		public float length { get; set; }
		public int frequency { get; set; }
		public int channels { get; set; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
		internal static void Internal_Reset() { volume = 1f; pause = false; }
	}

	/// <summary>Plays clips without making sound: time advances by dt * pitch, and a clip that does not loop stops at its length.</summary>
	public sealed class AudioSource : Behaviour
	{
		AudioClip m_clip;
		bool m_playing, m_wasLive;
		float m_time, m_delay;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerPause { get; set; }
		public bool bypassEffects { get; set; }
		public int priority { get; set; } = 128;
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }

		/// <summary>True while the main clip plays (one-shots do not count, as in Unity).</summary>
		public bool isPlaying { get { return m_playing; } }
		public float time
		{
			get { return m_time; }
			set { m_time = m_clip != null ? Mathf.Clamp(value, 0f, m_clip.length) : value; }
		}

		public void Play() { Play(0UL); }
		/// <summary>Delay in samples at 44.1 kHz, as Unity 4 counts it. A stopped source starts from the time it was given (0 after Stop or its end), a playing one starts over.</summary>
		public void Play(ulong delay)
		{
			m_wasLive = true;
			if (m_clip == null) return;
			if (m_playing) m_time = 0f;
			m_playing = true; m_delay = delay / 44100f;
		}
		/// <summary>Rewinds a playing source; a stopped one keeps the time it was given.</summary>
		public void Stop() { m_wasLive = true; if (m_playing) m_time = 0f; m_playing = false; m_delay = 0f; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		// Added at run time the source wakes at once (its clip is not set yet); one built into a loading
		// scene wakes in its first frame, with the clip the scene gave it, as a scene object does.
		internal override void Internal_OnAdded()
		{
			m_wasLive = isActiveAndEnabled && !Application.isLoadingLevel;
			if (m_wasLive && playOnAwake && m_clip != null) Play();
		}

		internal override void Internal_AfterClone(Component source)
		{
			m_playing = false; m_time = 0f; m_delay = 0f;
			m_wasLive = false;
			if (isActiveAndEnabled) { m_wasLive = true; if (playOnAwake && m_clip != null) Play(); }
		}

		/// <summary>Advances every source by dt (called once a frame); playOnAwake sources start when they first become active.</summary>
		internal static void Internal_AdvanceAll(float dt)
		{
			foreach (AudioSource s in new List<AudioSource>(Object.Live<AudioSource>()))
			{
				if (!s) continue;
				bool live = s.isActiveAndEnabled;
				if (live && !s.m_wasLive && s.playOnAwake && s.m_clip != null) s.Play();
				s.m_wasLive = live;
				if (live && !(AudioListener.pause && !s.ignoreListenerPause)) s.Advance(dt);
			}
		}

		void Advance(float dt)
		{
			float step = dt * Mathf.Abs(pitch);
			if (!m_playing) return;
			if (m_delay > 0f) { m_delay -= dt; if (m_delay > 0f) return; step = -m_delay * Mathf.Abs(pitch); m_delay = 0f; }
			if (m_clip == null) { m_playing = false; m_time = 0f; return; }
			m_time += step;
			float len = m_clip.length;
			if (m_time >= len)
			{
				if (loop && len > 0f) m_time %= len;
				else { m_playing = false; m_time = 0f; }
			}
		}
	}

	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
	}

	/// <summary>Holds its settings; setting any single value switches the preset to User, as in Unity.</summary>
	public sealed class AudioReverbFilter : Behaviour
	{
		float m_room, m_roomHF, m_roomLF, m_decayTime = 1f, m_decayHFRatio = 0.5f, m_reflectionsLevel = -10000f,
			m_reflectionsDelay, m_reverbLevel, m_reverbDelay = 0.04f, m_diffusion = 100f, m_density = 100f, m_hfReference = 5000f,
			m_lFReference = 250f;
		float Set(float v) { reverbPreset = AudioReverbPreset.User; return v; }
		public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
		public float room { get { return m_room; } set { m_room = Set(value); } }
		public float roomHF { get { return m_roomHF; } set { m_roomHF = Set(value); } }
		public float roomLF { get { return m_roomLF; } set { m_roomLF = Set(value); } }
		public float decayTime { get { return m_decayTime; } set { m_decayTime = Set(value); } }
		public float decayHFRatio { get { return m_decayHFRatio; } set { m_decayHFRatio = Set(value); } }
		public float reflectionsLevel { get { return m_reflectionsLevel; } set { m_reflectionsLevel = Set(value); } }
		public float reflectionsDelay { get { return m_reflectionsDelay; } set { m_reflectionsDelay = Set(value); } }
		public float reverbLevel { get { return m_reverbLevel; } set { m_reverbLevel = Set(value); } }
		public float reverbDelay { get { return m_reverbDelay; } set { m_reverbDelay = Set(value); } }
		public float diffusion { get { return m_diffusion; } set { m_diffusion = Set(value); } }
		public float density { get { return m_density; } set { m_density = Set(value); } }
		public float hfReference { get { return m_hfReference; } set { m_hfReference = Set(value); } }
		public float lFReference { get { return m_lFReference; } set { m_lFReference = Set(value); } }
	}
}
