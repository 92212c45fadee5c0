// Stand-in for the SoundManager audio plug-in: no sound device, so it only keeps the music clip, its AudioSource, the mute flags and volumes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps music and effect state on AudioSources added to one SoundManager object, which is created
/// if the scene has none. Play puts the clip on one music source and restarts only a new clip.
/// PlaySFX ignores its arguments and returns one shared source. PlaySFXLoop keeps one looping
/// source per game object.
/// </summary>
public delegate void SongCallBack();
public enum SoundDuckingSetting { DoNotDuck }

public class SoundManager : MonoBehaviour
{
	static SoundManager instance;
	public bool mutedMusic, mutedSFX;
	public float volumeMusic = 1f, volumeSFX = 1f, crossDuration;
	AudioSource music, sfx;
	readonly Dictionary<GameObject, AudioSource> loops = new Dictionary<GameObject, AudioSource>();

	public static SoundManager Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<SoundManager>();
			if (instance == null) instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			return instance;
		}
	}

	AudioSource Music { get { if (music == null) music = gameObject.AddComponent<AudioSource>(); return music; } }

	// The music source: its clip is the current music, and its time is kept.
	public static AudioSource GetCurrentAudioSource() { return Instance.Music; }

	public static void Play(AudioClip clip2play, bool loop = false, SongCallBack runOnEndFunction = null)
	{
		AudioSource music = Instance.Music;
		// A new clip starts from the beginning; the one already playing goes on.
		if (music.clip != clip2play) music.time = 0f;
		music.clip = clip2play;
		music.loop = loop;
		music.Play();
	}

	public static void StopMusic() { Instance.Music.Stop(); }
	public static void SetCrossDuration(float duration) { Instance.crossDuration = duration; }
	public static void MuteSFX() { Instance.mutedSFX = true; }

	public static AudioSource PlaySFX(string clipName, bool looping = false, float delay = 0f, float volume = float.MaxValue,
		float pitch = float.MaxValue, Vector3 location = default(Vector3), SongCallBack runOnEndFunction = null,
		SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck, float duckVolume = 0f, float duckPitch = 1f)
	{
		SoundManager sm = Instance;
		if (sm.sfx == null) sm.sfx = sm.gameObject.AddComponent<AudioSource>();
		return sm.sfx;
	}

	public static AudioSource PlaySFXLoop(GameObject gO, string clipName, bool tillDestroy = true, float volume = float.MaxValue,
		float pitch = float.MaxValue, float maxDuration = 0f, SongCallBack runOnEndFunction = null,
		SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck, float duckVolume = 0f, float duckPitch = 1f)
	{
		SoundManager sm = Instance;
		AudioSource source;
		if (!sm.loops.TryGetValue(gO, out source)) sm.loops[gO] = source = sm.gameObject.AddComponent<AudioSource>();
		source.loop = true;
		source.Play();
		return source;
	}

	public static void StopSFXObject(GameObject gO)
	{
		AudioSource source;
		if (Instance.loops.TryGetValue(gO, out source)) source.Stop();
	}
}
