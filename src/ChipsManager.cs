/*
 * Animates the eight chip objects from a player to the current pot and a pot to a player, using
 * CardsManager's quarter-second move. It also hides the chips and recentres them for a new round.
 */
using UnityEngine;

public class ChipsManager : MonoBehaviour {

	public static ChipsManager Instance;

	public Transform[] transform_chips;

	void Awake () {

		Instance = this;

	}

	public void SendChipFromPlayerToPot (int playerIndex, int amount) {

		transform_chips [playerIndex].position = PlayersManager.Instance.allPlayers [playerIndex].transform.position;
		transform_chips [playerIndex].gameObject.SetActive (true);
		// The target is the pot at GameManager.currentPotIndex at the time of the call.
		StartCoroutine (CardsManager.MoveOverTime (transform_chips [playerIndex], GameManager.Instance.transform_allPots [GameManager.Instance.currentPotIndex].position));

	}

	public void SendPotToPlayer (int potIndex, int playerIndex) {

		StartCoroutine (CardsManager.MoveOverTime (GameManager.Instance.transform_allPots [potIndex], PlayersManager.Instance.allPlayers [playerIndex].transform.position));

	}

	public void ResetChipPositions () {

		// Stopping first keeps an unfinished move from repositioning a chip after the reset.
		StopAllCoroutines ();

		for (int i = 0; i < transform_chips.Length; i++) {

			transform_chips [i].localPosition = Vector3.zero;
			transform_chips [i].gameObject.SetActive (false);

		}

	}

}
