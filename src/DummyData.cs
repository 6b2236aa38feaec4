/*
 * Exposes a chip count and name through a static instance set in Awake.
 */
using UnityEngine;

public class DummyData : MonoBehaviour {

	public static DummyData Instance;

	public int chips = 0;
	public string pname = string.Empty;

	void Awake(){

		Instance = this;

	}

}
