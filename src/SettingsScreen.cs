/*
 * Starts the background music on SoundManager's bgMusic source when called.
 */
using UnityEngine;

public class SettingsScreen : MonoBehaviour {

	public void SetSettingsOnAwake () {

		SoundManager.Instance.bgMusic.Play ();

	}

}
