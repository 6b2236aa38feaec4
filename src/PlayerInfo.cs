/*
 * Writes one player's name, chip count, last move and blind status into their labels.
 * InitializePlayerInfoTexts takes the name and chips from the Photon player with the given ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour {

	public Image sprite_Avatar;
	public Text text_playerName;
	public Text text_playerChips;
	public Text text_previousMove;
	public Text text_blindStatus;

	public void InitializePlayerInfoTexts (int photonId) {

		PhotonPlayer photonPlayer = PhotonPlayer.Find (photonId);
		SetPlayerNameText (photonPlayer.NickName);
		// Chips1 must be present and boxed as a float, or the cast throws. An unknown ID leaves
		// photonPlayer null.
		SetPlayerChipsText ((float)photonPlayer.CustomProperties ["Chips1"]);

	}

	public void SetPlayerNameText (string playerName) {

		text_playerName.text = playerName;

	}

	public string GetPlayerName () {

		return text_playerName.text;

	}

	public void SetPlayerChipsText (float chips) {

		text_playerChips.text = chips.ToString ();

	}

	public void SetPreviousMoveText (string move) {

		text_previousMove.text = move;

	}

	public void SetBlindStatusText (string status) {

		text_blindStatus.text = status;

	}

}
