/*
 * Keeps the deck. ResetDeck refills the draw list from all 52 cards and stacks them at the deck,
 * and DrawRandomCard removes the card at an index the caller picks. The move methods animate card
 * transforms over about a quarter second through MoveOverTime, which ChipsManager also uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardsManager : MonoBehaviour {

	public static CardsManager Instance;

	public Card[] allCards;
	public List<Card> list_playingCards;

	void Awake () {

		Instance = this;

	}

	public void ResetDeck () {

		// Stops card moves this manager started, so none drags a card away from the deck after the
		// reset.
		StopAllCoroutines ();

		list_playingCards = new List<Card> (allCards);

		for (int i = 0; i < allCards.Length; i++) {

			allCards [i].transform.position = GameManager.Instance.transform_deck.position;

		}

	}

	/// <summary>
	/// The card leaves the list, so it cannot be drawn twice before the next ResetDeck. The index
	/// must be within the list.
	/// </summary>
	public Card DrawRandomCard (int index) {

		Card card = list_playingCards [index];
		list_playingCards.RemoveAt (index);
		return card;

	}

	public void StartMoveCardTowardsPlayerMotion (Card card, int playerIndex, int cardInHandIndex) {

		Vector3 cardPlace = PlayersManager.Instance.allPlayers [playerIndex].transform.position + new Vector3 (cardInHandIndex * 0.3f, 0, 0);
		StartCoroutine (MoveOverTime (card.transform, cardPlace));

	}

	public void MoveAllCardsOfPlayerBackToDeck (int playerIndex) {

		for (int i = 0; i < 3; i++) {

			if (PlayersManager.Instance.allPlayers [playerIndex].cardsInHand [i] != null)
				StartCoroutine (MoveOverTime (PlayersManager.Instance.allPlayers [playerIndex].cardsInHand [i].transform, GameManager.Instance.transform_deck.position));

		}

	}

	public void MoveCardsOfAllPlayersBackToDeck () {

		for (int i = 0; i < PlayersManager.Instance.allPlayers.Length; i++) {

			MoveAllCardsOfPlayerBackToDeck (i);

		}

	}

	public static IEnumerator MoveOverTime (Transform moved, Vector3 target) {

		Vector3 start = moved.position;

		// time advances by deltaTime / 0.25. At 60 frames a second each frame adds about 0.067, so
		// the move takes about 15 frames.
		for (float time = 0; time < 1f; time += Time.deltaTime / 0.25f) {

			moved.position = Vector3.Lerp (start, target, time);
			yield return null;

		}

		// The loop stops short of 1, so this lands the object exactly on the target.
		moved.position = target;

	}

}
