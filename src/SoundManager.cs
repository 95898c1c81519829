/*
 * Holds the game's audio clips and plays them one-shot on this object's AudioSource.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	
	public AudioClip audioFailToyDrop;
	public AudioClip audioSuccessToyDrop;
	public AudioClip audioEndRound;
	public AudioClip audioGameOver;
	public AudioClip audioStartTheGame;
	public AudioClip audioLevelPerfect;
	public AudioClip audioButtonPressed;
	public AudioClip audioLaugh1;
	public AudioClip audioLaugh2;
	public AudioClip clockTickLastSeconds;
	
	public AudioSource audioSrc;

	// Use this for initialization
	public void Start () {
		audioSrc = GetComponent<AudioSource>();
	}
	
	public void play(AudioClip clip) {
		// Without a volume, clips play at 0.1, quieter than spoken words, which TTSManager plays
		// at 1.0.
		audioSrc.PlayOneShot(clip, 0.1f);
	}

	public void play(AudioClip clip, float volume) {
		audioSrc.PlayOneShot(clip, volume);
	}
}
