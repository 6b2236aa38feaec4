/*
 * Holds the scene-wide user data instance and fills it from a key/value dictionary. It derives a
 * one-day spin cooldown from the login and spin timestamps and counts it down every frame. Each
 * _UpdateinDB method sends one user field to FirebaseManager under its key.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager : MonoBehaviour {

	public static DataManager Instance;

	public UserData ud;

	public double spinTimeLeft = 0;

	void Awake (){
		
		Instance = this;

	}

	void Start () {

	}

	void Update () {

		// Clamped to zero so that a frame's overshoot never leaves the cooldown negative.
		if (spinTimeLeft > 0) {
		
			spinTimeLeft -= Time.deltaTime;

		} else {
		
			spinTimeLeft = 0;

		}

	}

	public void SetDataFirstTime(Dictionary<string, object> data){

		// Keys matching no constant are ignored, and every stored value is converted to a string.
		foreach (KeyValuePair<string, object> p in data) {


			if (p.Key == UserDataKeys.playerNameKey) {

				ud.playerName = p.Value.ToString ();

			} else if (p.Key == UserDataKeys.levelKey) {

				ud.level = p.Value.ToString ();

			} else if (p.Key == UserDataKeys.blueChipsKey) {

				ud.blueChips = p.Value.ToString ();

			} else if (p.Key == UserDataKeys.redChipsKey) {

				ud.redChips = p.Value.ToString ();

			} else if (p.Key == UserDataKeys.gamesPlayedKey) {

				ud.gamesPlayed = p.Value.ToString ();

			} else if (p.Key == UserDataKeys.gamesWonKey) {

				ud.gamesWon = p.Value.ToString ();

			} else if (p.Key == UserDataKeys.lastSpinTimeKey) {

				ud.lastSpinTime = p.Value.ToString ();

			} else if (p.Key == UserDataKeys.lastLoginTimeKey) {

				ud.lastLoginTime = p.Value.ToString ();

			} else if (p.Key == UserDataKeys.avatarIndexKey) {

				ud.avatarIndex = p.Value.ToString ();

			}

		}

		// Runs after the loop, so both timestamp fields must hold numeric strings by then or
		// Double.Parse throws.
		CalculateSpinTime ();

	}

	public void CalculateSpinTime(){

		double timeSinceLastSpin = System.Double.Parse(ud.lastLoginTime) - System.Double.Parse(ud.lastSpinTime);

		// Dividing by 1000 treats the timestamps as milliseconds: login 90,000,000 minus spin
		// 50,000,000 gives 40,000 seconds.
		timeSinceLastSpin /= 1000;

		Debug.Log ("spin time temp : " + timeSinceLastSpin);

		// 86400 seconds is one day; 40,000 seconds elapsed leaves 46,400, and more than a day
		// leaves none.
		if (timeSinceLastSpin > 86400) {
			
			spinTimeLeft = 0;

			Debug.Log ("spin time temp 1: " + timeSinceLastSpin);


		} else {

			spinTimeLeft = 86400 - timeSinceLastSpin;

			Debug.Log ("spin time temp 2: " + timeSinceLastSpin);


		}
			
	}

	public void BlueChips_UpdateinDB(){

		FirebaseManager.Instance.SaveUserData (UserDataKeys.blueChipsKey, ud.blueChips);

	}

	public void RedChips_UpdateinDB(){

		FirebaseManager.Instance.SaveUserData (UserDataKeys.redChipsKey, ud.redChips);

	}


	public void Avatar_UpdateinDB(){

		FirebaseManager.Instance.SaveUserData (UserDataKeys.avatarIndexKey, ud.avatarIndex);

	}

	public void GamesPlayed_UpdateinDB(){

		FirebaseManager.Instance.SaveUserData (UserDataKeys.gamesPlayedKey, ud.gamesPlayed);

	}

	public void GamesWon_UpdateinDB(){

		FirebaseManager.Instance.SaveUserData (UserDataKeys.gamesWonKey, ud.gamesWon);

	}

}
