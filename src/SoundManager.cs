/*
 * Plays clips[index] once on the effects source; bgMusic is played from SettingsScreen.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;

	public AudioSource bgMusic;
	public AudioSource soundEffects;
	public AudioClip[] clips;

	void Awake () {

		Instance = this;

	}

	public void PlaySound (int index) {

		soundEffects.PlayOneShot (clips [index]);

	}

}
