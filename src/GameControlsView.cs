/*
 * Drives the local player's betting controls: minus and plus buttons choose a blind or chaal
 * stake, then the play, pack, show and side-show buttons deduct chips locally and send the action
 * to all clients through Photon RPCs. Stakes live in GameManager's blindValue and chaalValue,
 * which the play handlers read, so adjusting must happen before playing to change the amount sent.
 * When the player's chips fall below a base value, the stake becomes all remaining chips and its
 * adjust buttons are locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameControlsView : MonoBehaviour
{

	public Button button_pack;
	public Button button_sideShow;
	public Button button_show;

	public Button button_minusBlind;
	public Button button_playBlind;
	public Button button_plusBlind;
	public Text text_blindValue;

	public Button button_minusChaal;
	public Button button_playChaal;
	public Button button_plusChaal;
	public Text text_chaalValue;

	public GameObject gameObject_blindControls;
	public GameObject gameObject_chaalControls;

	/// <summary>
	/// Each time the panel appears the adjust buttons are reset, and SetControlsViewForAllIn runs
	/// last so its lock can override the plus buttons enabled here.
	/// </summary>
	void OnEnable(){

		button_minusBlind.interactable = false;
		button_minusChaal.interactable = false;

		button_plusBlind.interactable = true;
		button_plusChaal.interactable = true;
		SetControlsViewForAllIn ();

	}

	public void SetBlindValueText(){

		text_blindValue.text = GameManager.Instance.blindValue.ToString ();

	}

	public void SetChaalValueText(){

		text_chaalValue.text = GameManager.Instance.chaalValue.ToString ();

	}

	public void ShowChaalControls(){

		gameObject_blindControls.SetActive (false);
		gameObject_chaalControls.SetActive (true);

	}

	public void ShowBlindControls(){

		gameObject_blindControls.SetActive (true);
		gameObject_chaalControls.SetActive (false);

	}

	public void Show_SideShowButton(){

		button_sideShow.gameObject.SetActive (true);
		button_show.gameObject.SetActive (false);

	}

	public void Show_ShowButton(){

		button_show.gameObject.SetActive (true);
		button_sideShow.gameObject.SetActive (false);

	}

	/// <summary>
	/// Example: 5 chips against a base chaal of 10 sends Packed for this seat and hides the panel.
	/// </summary>
	public void PackPlayerIfDontHaveEnoughChips(){

		if (MyManager.Instance.TotalChips1 < GameManager.Instance.baseChaalValue) {

			OnPackClicked ();
			gameObject.SetActive (false);

		}

	}

	public void SetControlsViewForAllIn ()
	{

		// Example: 7 chips with a base blind of 10 sets blindValue to 7 and disables both blind
		// adjust buttons; the cast drops any fraction of the chip total.
		if (MyManager.Instance.TotalChips1 < GameManager.Instance.baseBlindValue) {

			GameManager.Instance.blindValue = (int)MyManager.Instance.TotalChips1;
			button_minusBlind.interactable = false;
			button_plusBlind.interactable = false;

			SetBlindValueText ();

		}

		if (MyManager.Instance.TotalChips1 < GameManager.Instance.baseChaalValue) {

			GameManager.Instance.chaalValue = (int)MyManager.Instance.TotalChips1;
			button_minusChaal.interactable = false;
			button_plusChaal.interactable = false;

			SetChaalValueText ();

		}

	}

    public void OnPackClicked(){

        NetworkManager.Instance.photonView.RPC("Packed", PhotonTargets.AllViaServer, MyManager.Instance.turnIndex);

    }

	public void OnSideShowClicked(){

		// The chaal is deducted and added to the current pot before the side-show target is
		// chosen.
		MyManager.Instance.ReduceMyChips (-GameManager.Instance.chaalValue);

		NetworkManager.Instance.photonView.RPC ("SetChipsInPot", PhotonTargets.AllBufferedViaServer, 
			GameManager.Instance.currentPotIndex, GameManager.Instance.chaalValue);
		
		int myTurnIndex = MyManager.Instance.turnIndex;
		int prevTurnIndex = myTurnIndex - 1;

		// Walks backward from the seat before this one, wrapping from index -1 to 7, until an
		// unpacked player is found; for seat 0 it checks 7, then 6, and so on.
		while (true) {
		
			if (prevTurnIndex == -1)
				prevTurnIndex = 7;

			if (!PlayersManager.Instance.allPlayers [prevTurnIndex].isPacked) {
				
				// The last argument is 1 only when this bet left exactly zero chips, marking the
				// player as all in.
				if (MyManager.Instance.TotalChips1 == 0f)
					NetworkManager.Instance.photonView.RPC ("SideShow", PhotonTargets.AllViaServer, myTurnIndex, prevTurnIndex, 1);
				else
					NetworkManager.Instance.photonView.RPC ("SideShow", PhotonTargets.AllViaServer, myTurnIndex, prevTurnIndex, 0);

				break;

			}

			prevTurnIndex--;

		}

	}

	public void OnShowClicked(){

		MyManager.Instance.ReduceMyChips (-GameManager.Instance.chaalValue);

		NetworkManager.Instance.photonView.RPC ("SetChipsInPot", PhotonTargets.AllBufferedViaServer, 
			GameManager.Instance.currentPotIndex, GameManager.Instance.chaalValue);

		NetworkManager.Instance.photonView.RPC ("Show", PhotonTargets.AllViaServer);

	}

	public void OnMinusBlindClicked(){

		GameManager.Instance.blindValue = GameManager.Instance.baseBlindValue;

		if (MyManager.Instance.TotalChips1 > GameManager.Instance.baseBlindValue)
			GameManager.Instance.blindValue = GameManager.Instance.baseBlindValue;

		SetBlindValueText ();
		button_minusBlind.interactable = false;
		button_plusBlind.interactable = true;

	}

	public void OnBlindClicked(){

		MyManager.Instance.ReduceMyChips (-GameManager.Instance.blindValue);

		// The flag is true only when the deduction left exactly zero chips.
		if (MyManager.Instance.TotalChips1 == 0f)
			NetworkManager.Instance.photonView.RPC ("Blind", PhotonTargets.AllViaServer, GameManager.Instance.blindValue, true);
		else
			NetworkManager.Instance.photonView.RPC ("Blind", PhotonTargets.AllViaServer, GameManager.Instance.blindValue, false);

	}

	public void OnPlusBlindClicked(){

		// Example: a base blind of 10 gives 20, but with 15 chips the stake is capped at 15.
		GameManager.Instance.blindValue = GameManager.Instance.baseBlindValue * 2;

		if (MyManager.Instance.TotalChips1 < GameManager.Instance.blindValue)
			GameManager.Instance.blindValue = (int)MyManager.Instance.TotalChips1;

		SetBlindValueText ();
		button_plusBlind.interactable = false;
		button_minusBlind.interactable = true;

	}

	public void OnMinusChaalClicked(){

		GameManager.Instance.chaalValue = GameManager.Instance.baseChaalValue;

		if (MyManager.Instance.TotalChips1 > GameManager.Instance.baseChaalValue)
			GameManager.Instance.chaalValue = GameManager.Instance.baseChaalValue;

		SetChaalValueText ();
		button_minusChaal.interactable = false;
		button_plusChaal.interactable = true;

	}

	public void OnChaalClicked(){

		Debug.Log ("All In Value ====="+GameManager.Instance.chaalValue);

		MyManager.Instance.ReduceMyChips (-GameManager.Instance.chaalValue);

		if (MyManager.Instance.TotalChips1 == 0f)
			NetworkManager.Instance.photonView.RPC ("Chaal", PhotonTargets.AllViaServer, GameManager.Instance.chaalValue, true);
		else
			NetworkManager.Instance.photonView.RPC ("Chaal", PhotonTargets.AllViaServer, GameManager.Instance.chaalValue, false);

	}

	public void OnPlusChaalClicked(){

		// Same capping as the blind: a base chaal of 10 gives 20, or the whole chip total if that
		// is smaller.
		GameManager.Instance.chaalValue = GameManager.Instance.baseChaalValue * 2;

		if (MyManager.Instance.TotalChips1 < GameManager.Instance.chaalValue)
			GameManager.Instance.chaalValue = (int)MyManager.Instance.TotalChips1;

		SetChaalValueText ();
		button_plusChaal.interactable = false;
		button_minusChaal.interactable = true;

	}


}
