/*
 * One playing card's suit, weight from 2 to 14, and face sprite.
 */
using UnityEngine;

public class Card : MonoBehaviour {

	public int card_weight;
	public string card_type;
	public Sprite sprite_frontSide;

}
