using UnityEngine;
using Xunit;

/// <summary>
/// Sounds in a test level: the player at x = 0 under the main camera, whose audio listener carries
/// the ambience player; a "Cave" ambience area around x = 0 and a "Wind" one around x = 20.
/// </summary>
public class SoundTests : GameTest
{
	static GameObject Player { get { return GameObject.FindWithTag("Player"); } }

	static PlayerSettings Settings { get { return gameManager.playerProfile.settings; } }

	static SoundMixer Mixer { get { return gameManager.soundMixer; } }

	static LevelScriptBase Script { get { return (LevelScriptBase)Object.FindObjectOfType(typeof(LevelScript_Empty)); } }

	static AmbiencePlayer Ambience { get { return (AmbiencePlayer)Object.FindObjectOfType(typeof(AmbiencePlayer)); } }

	static void LoadLevel(System.Action extra = null)
	{
		LevelSceneBuilder level = LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		level.m_numCheckPoints = 1;
		level.m_nextLevel = null;
		level.m_extra = () => {
			PawnPrefabs.BuildFloor(-20.0f, 40.0f, -1.0f);

			GameObject cameraObject = NewMainCamera();
			cameraObject.AddComponent<SideviewCamera>();
			GameObject listener = new GameObject("AudioListener");
			listener.tag = "AudioListener";
			listener.transform.parent = cameraObject.transform;
			listener.AddComponent<AudioListener>();
			listener.AddComponent<AmbiencePlayer>();

			GameObject cameraArea = new GameObject("CameraArea");
			cameraArea.tag = "CameraArea";
			cameraArea.transform.position = new Vector3(10.0f, 0.0f, 0.0f);
			BoxCameraArea box = cameraArea.AddComponent<BoxCameraArea>();
			box.m_areaVolume.m_left = box.m_areaVolume.m_right = 30.0f;
			box.m_constrainVolume.m_left = box.m_constrainVolume.m_right = 30.0f;

			NewAmbienceArea("Cave", 0.0f);
			NewAmbienceArea("Wind", 20.0f);
			if (extra != null)
				extra();
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
	}

	static AmbienceArea NewAmbienceArea(string name, float x)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0.0f, 0.0f);
		AmbienceArea area = go.AddComponent<AmbienceArea>();
		area.m_audioClip = new AudioClip(name, 10.0f);
		area.m_areaLeft = area.m_areaRight = 8.0f;
		return area;
	}

	static SoundSet NewSound(SoundGroup group, params AudioClip[] clips)
	{
		SoundSet sound = new SoundSet();
		sound.m_soundGroup = group;
		sound.m_audioClips = clips;
		sound.m_pitchRange = new Range(1.0f, 1.0f);
		return sound;
	}

	static SingleSound NewSingle(SoundGroup group, float length, string clip = "Loop")
	{
		SingleSound single = ScriptableObject.CreateInstance<SingleSound>();
		single.m_sound = NewSound(group, new AudioClip(clip, length));
		return single;
	}

	/// <summary>
	/// The ambience source that plays, or null.
	/// </summary>
	static AudioSource Heard()
	{
		foreach (AudioSource source in Ambience.GetComponents<AudioSource>())
			if (source.isPlaying && source.volume > 0.0f)
				return source;
		return null;
	}

	/// <summary>
	/// The volume a sound set of the group plays at on the player.
	/// </summary>
	static float Volume(SoundGroup group)
	{
		return NewSound(group, new AudioClip("Shot", 1.0f)).Play(Player).volume;
	}

	/// <summary>
	/// The ambience source holding the clip, or null.
	/// </summary>
	static AudioSource Source(string clip)
	{
		foreach (AudioSource source in Ambience.GetComponents<AudioSource>())
			if (source.clip != null && source.clip.name == clip)
				return source;
		return null;
	}

	/// <summary>
	/// Holds the camera, and so its audio listener, at x.
	/// </summary>
	static void Listen(float x)
	{
		Camera.main.GetComponent<SideviewCamera>().enabled = false;
		Camera.main.transform.position = new Vector3(x, 0.0f, -10.0f);
	}

	/// <summary>
	/// The clips playing on go and its children, by name in order.
	/// </summary>
	static string Playing(GameObject go)
	{
		System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
		foreach (AudioSource source in go.GetComponentsInChildren<AudioSource>())
			if (source.isPlaying)
				names.Add(source.clip.name);
		names.Sort(System.StringComparer.Ordinal);
		return string.Join(" ", names);
	}

	[Fact]
	public void SoundsPlayOnObjectsLoopsFadeOutAndTheAmbienceFollowsThePlayer()
	{
		LoadLevel();
		Settings.m_sfxVolume = 5;

		// A sound set played on the player: a source of its own under the player, at half the
		// group's volume, gone once its clip has played.
		AudioSource shot = NewSound(SoundGroup.Weapons, new AudioClip("Shot", 0.5f)).Play(Player);
		Assert.True(shot.isPlaying);
		Assert.Same(Player.transform, shot.transform.parent);
		Assert.Equal(0.5f, shot.volume, 3);
		EngineHost.RunSeconds(0.4f);
		Assert.True(shot.isPlaying);
		EngineHost.RunSeconds(0.2f);
		Assert.False(shot);

		// A loop keeps playing past its clip's length until it is faded out, and then it stops.
		LoopSoundControl loop = Script.StartLoopSound(NewSingle(SoundGroup.Foley, 2.0f), 0.0f, 2.0f, 0.0f, 0.5f);
		EngineHost.RunSeconds(3.0f);
		Assert.Equal(0.5f, Mathf.Max(loop.m_loopSoundSources[0].volume, loop.m_loopSoundSources[1].volume), 2);
		loop.Stop(1.0f);
		EngineHost.RunSeconds(0.5f);
		Assert.True(loop.m_loopSoundSources[0].isPlaying || loop.m_loopSoundSources[1].isPlaying);
		EngineHost.RunSeconds(0.6f);
		Assert.False(loop.m_loopSoundSources[0].isPlaying || loop.m_loopSoundSources[1].isPlaying);
		Assert.False(loop.enabled);

		// The ambience is the cave's where the player starts, and the wind's once the player is over
		// there.
		Assert.Equal("Cave", Heard().clip.name);
		Player.transform.position = new Vector3(20.0f, 0.0f, 0.0f);
		EngineHost.RunSeconds(3.0f);
		Assert.Equal("Wind", Heard().clip.name);
		Assert.Equal(1.0f, Heard().volume, 3);
	}

	[Fact]
	public void EachGroupTakesItsVolumeFromTheProfileAndItsMixSettings()
	{
		LoadLevel();
		Settings.m_musicVolume = 8;
		Settings.m_ambientVolume = 6;
		Settings.m_sfxVolume = 4;
		Mixer.m_settings.GetSettings(SoundGroup.Music).m_volume = 50.0f;

		// Music and ambience have a volume of their own in the profile, every other group takes the
		// effects volume; the group's mix volume scales it, and a sound set its random volume.
		Assert.Equal(0.4f, Volume(SoundGroup.Music), 3);
		Assert.Equal(0.6f, Volume(SoundGroup.Ambience), 3);
		Assert.Equal(0.4f, Volume(SoundGroup.UI), 3);
		SoundSet quiet = NewSound(SoundGroup.UI, new AudioClip("Click", 1.0f));
		quiet.m_volumeRange = new Range(0.5f, 0.5f);
		Assert.Equal(0.2f, quiet.Play(Player).volume, 3);

		// A muted group is silent; once any group is soloed, only the soloed groups are heard,
		// muted or not.
		Mixer.m_settings.GetSettings(SoundGroup.UI).m_mute = true;
		Assert.Equal(0.0f, Volume(SoundGroup.UI));
		Mixer.m_settings.GetSettings(SoundGroup.UI).m_solo = true;
		Mixer.m_settings.GetSettings(SoundGroup.Weapons).m_solo = true;
		Assert.Equal(0.4f, Volume(SoundGroup.UI), 3);
		Assert.Equal(0.4f, Volume(SoundGroup.Weapons), 3);
		Assert.Equal(0.0f, Volume(SoundGroup.Music));
	}

	[Fact]
	public void AChangedProfileReachesMusicAmbienceAndLoopsButNotShortSounds()
	{
		LoadLevel();
		SoundVolumeControl music = Mixer.RegisterAudioSource(NewSingle(SoundGroup.Music, 60.0f), 0.5f);
		music.audioSource.Play();
		GameObject engine = new GameObject("Engine");
		engine.SetActive(false);
		engine.AddComponent<ObjectSound>().m_loopSound = NewSingle(SoundGroup.Foley, 1.0f);
		engine.SetActive(true);
		AudioSource loop = engine.audio;
		AudioSource shot = NewSound(SoundGroup.Weapons, new AudioClip("Shot", 5.0f)).Play(Player);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(0.5f, music.audioSource.volume, 3);
		Assert.True(loop.isPlaying);

		Settings.m_musicVolume = 4;
		Settings.m_ambientVolume = 2;
		Settings.m_sfxVolume = 6;
		gameManager.ApplyPlayerSettings();
		Assert.Equal(0.2f, music.audioSource.volume, 3);
		Assert.Equal(0.6f, loop.volume, 3);
		Assert.Equal(1.0f, shot.volume, 3);
		Assert.Equal(0.2f, Heard().volume, 3);
	}

	[Fact]
	public void MusicFadesUnderVoiceLinesAndCrossFadesToTheNextTrack()
	{
		LoadLevel();
		Settings.m_musicVolume = 5;
		SoundVolumeControl intro = Mixer.RegisterAudioSource(NewSingle(SoundGroup.Music, 60.0f), 1.0f);
		SoundVolumeControl action = Mixer.RegisterAudioSource(NewSingle(SoundGroup.Music, 60.0f), 0.8f);
		intro.audioSource.Play();
		Assert.Equal(0.5f, intro.audioSource.volume, 3);

		// Under a voice line the music fades evenly to the dialogue level, keeping its group volume.
		Script.StartFadeAudio(intro, 0.3f, 2.0f);
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(0.325f, intro.audioSource.volume, 1);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(0.15f, intro.audioSource.volume, 3);

		// The action track comes in 10 s into its clip while the intro fades out.
		Script.StartFadeAudio(intro, 0.0f, 2.0f);
		action.audioSource.time = 10.0f;
		action.audioSource.Play();
		EngineHost.RunSeconds(2.1f);
		Assert.Equal(0.0f, intro.audioSource.volume);
		Assert.Equal(0.4f, action.audioSource.volume, 3);
		Assert.Equal(12.1f, action.audioSource.time, 1);

		// A fade of no length sets the volume at once.
		Script.StartFadeAudio(action.audioSource, 0.2f, 0.0f);
		Assert.Equal(0.2f, action.audioSource.volume);
	}

	[Fact]
	public void ALoopPlaysItsSectionOverCrossFadingAtItsEndAndHoldsWhileTheGameIsPaused()
	{
		LoadLevel();
		// A 4 s clip entered at 0.5 s, looping 1..3 s with half-second cross-fades.
		LoopSoundControl loop = Script.StartLoopSound(NewSingle(SoundGroup.Foley, 4.0f), 1.0f, 3.0f, 0.5f, 0.5f);
		AudioSource first = loop.m_loopSoundSources[0];
		AudioSource second = loop.m_loopSoundSources[1];
		Assert.True(first.isPlaying);
		Assert.Equal(0.5f, first.time);
		Assert.False(second.isPlaying);

		// At 2.5 s the second source comes in at 1 s and has taken over half a second later; the
		// first is rewound to 1 s for its next turn.
		EngineHost.RunSeconds(2.2f);
		Assert.True(first.isPlaying && second.isPlaying);
		Assert.Equal(1.2f, second.time, 1);
		Assert.InRange(second.volume, 0.1f, 0.9f);
		EngineHost.RunSeconds(0.5f);
		Assert.False(first.isPlaying);
		Assert.Equal(1.0f, first.time);
		Assert.Equal(1.0f, second.volume, 3);
		EngineHost.RunSeconds(1.2f);
		Assert.True(first.isPlaying);
		Assert.InRange(first.time, 1.0f, 1.5f);

		// Paused, neither the loop nor its fades move on.
		float time = first.time;
		gameManager.SetPause(true);
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(time, first.time);
		gameManager.SetPause(false);
		EngineHost.RunSeconds(0.1f);
		Assert.True(first.time > time);
	}

	[Fact]
	public void TheAmbienceTurnsBackHalfwayPrefersTheMoreImportantAreaAndSetsTheReverb()
	{
		EnvironmentSound drips = null;
		LoadLevel(() => {
			Camera.main.gameObject.AddComponent<AudioReverbFilter>();
			AmbienceArea hall = NewAmbienceArea("Hall", 20.0f);
			hall.m_importance = 1;
			hall.m_areaLeft = hall.m_areaRight = 2.0f;
			hall.m_reverbSettings = ScriptableObject.CreateInstance<ReverbSettings>();
			hall.m_reverbSettings.m_reverbPreset = AudioReverbPreset.Hangar;
			drips = new GameObject("Drips").AddComponent<EnvironmentSound>();
			drips.m_sound = NewSound(SoundGroup.Ambience, new AudioClip("Drips", 3.0f));
			drips.m_ambienceArea = hall;
		});
		Listen(0.0f);
		EngineHost.Frame();
		AudioSource cave = Source("Cave");
		Assert.Same(cave, Heard());
		Assert.False(drips.audio.isPlaying);

		// Leaving the cave for the wind, the cave fades out; turning back after 0.3 s, the cave's
		// source fades back in from where it had got to, and the wind's fades out again.
		Listen(12.0f);
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(0.7f, cave.volume, 1);
		Listen(0.0f);
		EngineHost.Frame();
		Assert.True(cave.isPlaying);
		Assert.Equal(0.7f, cave.volume, 1);
		EngineHost.RunSeconds(0.4f);
		Assert.Equal(1.0f, cave.volume, 3);
		Assert.False(Source("Wind").isPlaying);

		// Outside every area the ambience stays; inside the hall, which lies within the wind's
		// area and matters more, the hall's plays, with its reverb and its dripping water.
		Listen(-15.0f);
		EngineHost.RunSeconds(1.0f);
		Assert.Same(cave, Heard());
		Listen(20.0f);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal("Hall", Heard().clip.name);
		AudioReverbFilter reverb = Camera.main.GetComponent<AudioReverbFilter>();
		Assert.Equal(AudioReverbPreset.Hangar, reverb.reverbPreset);
		Assert.True(reverb.enabled);
		Assert.True(drips.audio.isPlaying);
		Listen(25.0f);
		EngineHost.Frame();
		Assert.False(drips.audio.isPlaying);

		// Where the camera cuts to its next area, the ambience changes within 0.2 s.
		EngineHost.RunSeconds(1.0f);
		gameManager.cameraManager.areaTransition = CameraManager.AreaTransition.Snap;
		Listen(0.0f);
		EngineHost.RunSeconds(0.25f);
		Assert.Equal("Cave", Heard().clip.name);
		Assert.Equal(1.0f, Heard().volume, 3);
	}

	[Fact]
	public void ObjectsSoundWhenThePlayerBumpsThemAndWhileTheyMoveFast()
	{
		LoadLevel();
		// A crate the player bumps into rattles.
		GameObject crate = new GameObject("Crate");
		crate.transform.position = new Vector3(0.8f, 0.0f, 0.0f);
		crate.AddComponent<BoxCollider>();
		PlaySoundsOnCharacterCollision rattle = crate.AddComponent<PlaySoundsOnCharacterCollision>();
		rattle.m_CollisionSounds = NewSound(SoundGroup.Foley, new AudioClip("Rattle", 0.5f));
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("Rattle", Playing(crate));

		// A cart sounds while it moves faster than 2: its start sound, then its loop until it
		// slows down, and then its stop sound.
		GameObject cart = new GameObject("Cart");
		cart.transform.position = new Vector3(-10.0f, 5.0f, 0.0f);
		cart.AddComponent<Rigidbody>().useGravity = false;
		VelocitySound velocity = cart.AddComponent<VelocitySound>();
		velocity.m_velocityThreshold = 2.0f;
		velocity.m_startSound = NewSingle(SoundGroup.Foley, 1.0f, "Start");
		velocity.m_stopSound = NewSingle(SoundGroup.Foley, 1.0f, "Stop");
		velocity.m_loopSound = ScriptableObject.CreateInstance<LoopSounds>();
		velocity.m_loopSound.m_loopSound = NewSound(SoundGroup.Foley, new AudioClip("Rolling", 1.0f));
		cart.rigidbody.velocity = new Vector3(1.0f, 0.0f, 0.0f);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("", Playing(cart));
		cart.rigidbody.velocity = new Vector3(5.0f, 0.0f, 0.0f);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Rolling Start", Playing(cart));
		cart.rigidbody.velocity = Vector3.zero;
		EngineHost.Frame();
		Assert.Equal("Start Stop", Playing(cart));

		// A sound with a low-pass is muffled the further it is from the listener.
		SoundSet far = NewSound(SoundGroup.Foley, new AudioClip("Thunder", 2.0f));
		far.m_lowPassEnabled = true;
		Vector3 listener = Camera.main.GetComponentInChildren<AudioListener>().transform.position;
		AudioLowPassFilter near = far.Play(listener).GetComponent<AudioLowPassFilter>();
		AudioLowPassFilter away = far.Play(listener + new Vector3(11.0f, 0.0f, 0.0f)).GetComponent<AudioLowPassFilter>();
		EngineHost.Frame();
		Assert.Equal(22000.0f, near.cutoffFrequency);
		Assert.Equal(10947.0f, away.cutoffFrequency, 0);
	}
}
