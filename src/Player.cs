/*
 * Holds one seat's player state: packed, blind, all-in and bot flags, three hand cards that can be
 * sorted by weight, and a bot's own chip count. It also holds the display images that show the
 * hand.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Player : MonoBehaviour {

	public PlayerInfo info;

	public bool isPacked = true;
	public bool isBlind = true;
	public bool isAllIn;
	public bool isBot;

	public Card[] cardsInHand = new Card[3];
	public float weightInHand;
	public int turnIndex;

	public GameObject gameObject_displayCards;
	public Image[] image_displayCards;
	public Transform transform_sidePot;

	int lastPotIndexAtAllIn;
	int botMoney;

	// the last pot this player has a share in: the pot at going all in, else the last pot
	public int potIndexAtAllIn {
		get { return isAllIn ? lastPotIndexAtAllIn : GameManager.Instance.allPotsChips.Length - 1; }
		set { lastPotIndexAtAllIn = value; }
	}

	public void SetCardInHand (int index, Card card) {

		cardsInHand [index] = card;

	}

	public void NullifyAllCardsInHand () {

		for (int i = 0; i < cardsInHand.Length; i++) {

			cardsInHand [i] = null;

		}

	}

	public void SortCardsInAscendingOrder () {

		// Needs all three cards set, since a null card makes the weight lookup throw.
		cardsInHand = cardsInHand.OrderBy (card => card.card_weight).ToArray ();

	}

	public void SetSpritesOfDisplayCards () {

		for (int i = 0; i < image_displayCards.Length; i++) {

			// Walks the images and the hand by the same index, so the hand must hold a card for
			// each image.
			image_displayCards [i].sprite = cardsInHand [i].sprite_frontSide;

		}

	}

	public void SetBotMoney (int money) {

		botMoney = money;

	}

	public int GetBotMoney () {

		return botMoney;

	}

	public void ChangeBotMoney (int amountPutInPot) {

		botMoney -= amountPutInPot;

	}

}
