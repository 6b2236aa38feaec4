/*
 * Highlights one avatar at a time in red, starting from the stored index when the screen opens.
 * Save shows the chosen icon on the main menu, stores and persists the index, then hides the
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarSelectionScreen : MonoBehaviour {

	public Image[] avatarBg;
	public int selectedAvatarIndex = 0;

	public Image mainMenuAvatar;

	void OnEnable () {
		
		for (int i = 0; i < avatarBg.Length; i++) {
		
			avatarBg [i].color = Color.white;

		}

		selectedAvatarIndex = int.Parse (DataManager.Instance.ud.avatarIndex);

		avatarBg [selectedAvatarIndex].color = Color.red;

	}

	public void OnClickAvatarButton(int index){
	
		// Only the old entry is reset to white, so the red marker moves.
		avatarBg [selectedAvatarIndex].color = Color.white;

		selectedAvatarIndex = index;

		avatarBg [selectedAvatarIndex].color = Color.red;

	}

	public void OnClickSave(){

		mainMenuAvatar.sprite = StaticObjects.Instance.avatarIcons [selectedAvatarIndex];

		DataManager.Instance.ud.avatarIndex = selectedAvatarIndex.ToString ();
		DataManager.Instance.Avatar_UpdateinDB ();
		gameObject.SetActive (false);

	}

}
