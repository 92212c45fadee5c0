using UnityEngine;

/// <summary>
/// Holds the music clips and where the playing and menu tracks were left off.
/// </summary>
public class MusicFiles : MonoBehaviour {

	public static MusicFiles Instance;

	public AudioClip musicMainMenu;
	public AudioClip musicPlaying;
	public AudioClip musicVictory;
	public AudioClip musicLose;

	public float musicPlayingTime;
	public float musicMenuTime;

	void Awake() {
		Instance = this;
	}
}
