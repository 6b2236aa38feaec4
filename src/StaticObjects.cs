/*
 * Holds the avatar sprites and picks one at random; the integer Random.Range excludes its upper
 * bound.
 */
using UnityEngine;

public class StaticObjects : MonoBehaviour {

	public static StaticObjects Instance;

	public Sprite[] avatarIcons;

	void Awake () {

		Instance = this;

	}

	public Sprite GetRandomAvatar () {

		return avatarIcons [Random.Range (0, avatarIcons.Length)];

	}

}
