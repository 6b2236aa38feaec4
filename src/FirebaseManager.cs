/*
 * Links one user's record in the Realtime Database to the game. Start writes the login time and
 * starts loading users/userId. Update then hands a loaded record to DataManager once, on the frame
 * loop.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.Database;

public class FirebaseManager : MonoBehaviour {

	public static FirebaseManager Instance;

	public string userId;

	DatabaseReference reference;
	Dictionary<string, object> loadedUserData;

	void Awake () {

		Instance = this;

	}

	void Start () {

		// SaveUserData needs this reference, so it cannot be called before Start has run.
		reference = FirebaseDatabase.DefaultInstance.RootReference;

		SaveUserData (UserDataKeys.lastLoginTimeKey, System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ().ToString ());

		// The continuation may run on another thread, so it only stores the result for Update. A
		// record that is not a dictionary, as when none exists, leaves it null.
		reference.Child ("users").Child (userId).GetValueAsync ().ContinueWith (task => {

			if (task.IsFaulted || task.IsCanceled)
				Debug.Log ("Loading the user data failed: " + task.Exception);
			else
				loadedUserData = task.Result.Value as Dictionary<string, object>;

		}, TaskContinuationOptions.ExecuteSynchronously);

	}

	void Update () {

		if (loadedUserData != null) {

			Dictionary<string, object> data = loadedUserData;
			loadedUserData = null;
			DataManager.Instance.SetDataFirstTime (data);

		}

	}

	public void SaveUserData (string key, string value) {

		reference.Child ("users").Child (userId).Child (key).SetValueAsync (value);

	}

}
