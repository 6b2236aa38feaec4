/*
 * Tracks the table's player objects and their round state (packed, blind, all-in, bot), counts
 * them, shows their cards, and scores each three-card hand as one number for ranking. Scoring runs
 * through SetWeightInHand. It marks which cards are jokers, then tries hand categories from
 * strongest to weakest. The first check that succeeds writes its chosen low, middle and high
 * values into shared private fields, and CalculateHandWeight combines them with that category's
 * multiplier. CalculateWeightOfAllNonPackedPlayers scores every eligible player and sorts the
 * ranked list that the display methods read. Seat occupancy comes from SeatsManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayersManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so other components can reach the instance placed in the scene; if several
	/// exist, the last Awake to run wins.
	/// </summary>
	public static PlayersManager Instance;
	/// <summary>
	/// Fixed in Awake from the length of allPlayers, so it counts slots, not seated or active
	/// players.
	/// </summary>
	public int totalPlayers;
	/// <summary>
	/// Seat indices from SeatsManager and each player's turnIndex are used directly as positions in
	/// this array, so the two numberings must line up.
	/// </summary>
	public Player[] allPlayers;
	/// <summary>
	/// Filled by CalculateWeightOfAllNonPackedPlayers with non-packed players holding three cards,
	/// highest weightInHand first.
	/// </summary>
	public List<Player> list_descendingOrderOfWeightInHand;
	/// <summary>
	/// Read by DisplayCardsOfAllSideShowInvolvedPlayers; this class never fills it.
	/// </summary>
	public List<Player> list_playersInvolvedInSideShow;

	// variables to calculate hand weight : starts
	private int card0_weight;
	private int card1_weight;
	private int card2_weight;
	/// <summary>
	/// IsCardJoker reads entries 0 to 2, so this array needs at least three entries; a card whose
	/// card_weight equals any of them counts as a joker.
	/// </summary>
	public int[] jokerWeights;
	/// <summary>
	/// Set at the start of each SetWeightInHand call and read by every WithJoker check.
	/// </summary>
	private bool isCard0Joker;
	private bool isCard1Joker;
	private bool isCard2Joker;
	// variables to calculate hand weight : ends

	private void Awake()
	{
		Instance = this;
		totalPlayers = allPlayers.Length;
	}

    public void ActivatePlayer(int playerIndex, int photonId)
    {
        // Finds the Photon player by id and uses its "AvatarIndex" custom property, unboxed to
        // int, as an index into avatarIcons. The property must exist and be in range for that
        // array.
        allPlayers[playerIndex].info.sprite_Avatar.sprite = StaticObjects.Instance.avatarIcons[(int)PhotonPlayer.Find(photonId).CustomProperties["AvatarIndex"]];
        allPlayers[playerIndex].info.InitializePlayerInfoTexts(photonId);
		allPlayers[playerIndex].gameObject.SetActive(true);
    }

    public void ActivateBot(int botIndex)
    {
        // Bots take no Photon id, so the avatar comes from GetRandomAvatar instead of custom
        // properties.
        allPlayers[botIndex].info.sprite_Avatar.sprite = StaticObjects.Instance.GetRandomAvatar();
		allPlayers[botIndex].gameObject.SetActive(true);
    }
    
	public void SortCardsForAllPlayers()
	{
		for (int i = 0; i < allPlayers.Length; i++)
		{
			// Packed players are skipped, so their card order stays as it is.
			if (!allPlayers[i].isPacked)
			{
				SortPlayerCardsInAscendingOrder(i);
			}
		}
	}

	public void SortPlayerCardsInAscendingOrder(int playerIndex)
	{
		allPlayers[playerIndex].SortCardsInAscendingOrder();
	}

	public void PackPlayer(int playerIndex)
	{
		allPlayers[playerIndex].isPacked = true;
	}

	public void SetDisplayCardsSpritesOfPlayer(int playerIndex)
	{
		allPlayers[playerIndex].SetSpritesOfDisplayCards();
	}

	public void DisplayCardsOfPlayer(int playerIndex)
	{
		allPlayers[playerIndex].gameObject_displayCards.SetActive(true);
		SetDisplayCardsSpritesOfPlayer(playerIndex);
	}

	public void DisplayCardsOfAllNonPackedPlayers()
	{
		// Reads the ranked list, so CalculateWeightOfAllNonPackedPlayers must run first. Players
		// with fewer than three cards were never added and stay hidden.
		for (int i = 0; i < list_descendingOrderOfWeightInHand.Count; i++)
		{
			DisplayCardsOfPlayer(list_descendingOrderOfWeightInHand[i].turnIndex);
		}
	}

	public void DisplayCardsOfAllSideShowInvolvedPlayers()
	{
		for (int i = 0; i < list_playersInvolvedInSideShow.Count; i++)
		{
			DisplayCardsOfPlayer(list_playersInvolvedInSideShow[i].turnIndex);
		}
	}

	public void DeactivateAllDisplaySprites()
	{
		for (int i = 0; i < allPlayers.Length; i++)
		{
			allPlayers[i].gameObject_displayCards.SetActive(false);
		}
	}

	public int TotalPlayersSeated()
	{
		int totalPlayersInSeat = 0;
		// Counts from SeatsManager's seat flags, not from allPlayers, so bots and humans count
		// alike once their seat is marked taken.
		for (int i = 0; i < SeatsManager.Instance.AllSeats.Length; i++)
		{
			if (SeatsManager.Instance.IsSeatTaken(i))
			{
				totalPlayersInSeat++;
			}
		}

		Debug.Log("Total player ------ " + totalPlayersInSeat);
		return totalPlayersInSeat;
	}

	public bool IsPlayerBlind(int playerIndex)
	{
		return allPlayers[playerIndex].isBlind;
	}

	/// <summary>
	/// Packed players count too, since only isBlind is checked.
	/// </summary>
	public int TotalPlayerNotBlind()
	{
		int totalPlayersNotBlind = 0;
		for (int i = 0; i < allPlayers.Length; i++)
		{
			if (!allPlayers[i].isBlind)
			{
				totalPlayersNotBlind++;
			}
		}
		return totalPlayersNotBlind;
	}

	public bool HasAllNonPackedPlayerSeenCards()
	{
		// Starts true, so it returns true when every player is packed. The first non-packed player
		// who is still blind ends the scan with false.
		bool hasAllSeenCards = true;
		for (int i = 0; i < allPlayers.Length; i++)
		{
			if (!allPlayers[i].isPacked && allPlayers[i].isBlind)
			{
				hasAllSeenCards = false;
				break;
			}
		}
		return hasAllSeenCards;
	}

	public int PlayersNotPacked()
	{
		int totalPlayersNotPacked = 0;
		for (int i = 0; i < allPlayers.Length; i++)
		{
			if (!allPlayers[i].isPacked)
			{
				totalPlayersNotPacked++;
			}
		}

		return totalPlayersNotPacked;
	}

	public int GetLastPlayerIndex()
	{
		// Returns the lowest index of a non-packed player and stops at the first one found. With
		// every player packed it returns 0, which is also a valid index.
		int lastPlayerIndex = 0;
		for (int i = 0; i < allPlayers.Length; i++)
		{
			if (!allPlayers[i].isPacked)
			{
				lastPlayerIndex = i;
				break;
			}
		}
		return lastPlayerIndex;
	}

	/// <summary>
	/// Counts players who are neither packed nor all-in.
	/// </summary>
	public int TotalPlayersNotPackedAndNotAllIn()
	{
		int totalPlayersNotPackedAndNotAllIn = 0;
		for (int i = 0; i < allPlayers.Length; i++)
		{
			if (!allPlayers[i].isPacked && !allPlayers[i].isAllIn)
			{
				totalPlayersNotPackedAndNotAllIn++;
			}
		}
		return totalPlayersNotPackedAndNotAllIn;
	}

	public void ResetAllPlayers()
	{
		Debug.Log("Reset all players");
		// Loops over the seat count but indexes allPlayers, so allPlayers needs at least as many
		// entries as AllSeats. Every player is first packed, made blind, not all-in, and given no
		// cards and zero weight. UnPackPlayersPlayingThisRound then unpacks only seated players,
		// so empty seats stay out of the round.
		for (int i = 0; i < SeatsManager.Instance.AllSeats.Length; i++)
		{
			allPlayers[i].isPacked = true;
			allPlayers[i].isBlind = true;
			allPlayers[i].isAllIn = false;
			allPlayers[i].NullifyAllCardsInHand();
			allPlayers[i].weightInHand = 0;
		}

		UnPackPlayersPlayingThisRound();
        // Runs after the reset so the local player is flagged for the new round.
        ActivateMyPlayer();
	}

	public void UnPackPlayersPlayingThisRound()
	{
		for (int i = 0; i < SeatsManager.Instance.AllSeats.Length; i++)
		{
			if (SeatsManager.Instance.IsSeatTaken(i))
			{
				allPlayers[i].isPacked = false;
			}
		}
	}

    public void ActivateMyPlayer()
    {
        Debug.Log("Activate my plaayer : " + MyManager.Instance.turnIndex);
        for (int i = 0; i < SeatsManager.Instance.AllSeats.Length; i++)
        {
            // Sets isActive only when the local turnIndex names a taken, non-bot seat. It never
            // clears the flag, so a false value must come from elsewhere.
            if (SeatsManager.Instance.IsSeatTaken(i) && !allPlayers[i].isBot)
            {
                if (MyManager.Instance.turnIndex == i)
                {
                    MyManager.Instance.isActive = true;
                }
            }
        }
    }

	public void CalculateWeightOfAllNonPackedPlayers()
	{
		list_descendingOrderOfWeightInHand.Clear();
		for (int i = 0; i < allPlayers.Length; i++)
		{
			if (!allPlayers[i].isPacked)
			{
				// Skipping hands with any null card keeps the hand checks from reading a null
				// card.
				if (allPlayers[i].cardsInHand[0] != null && allPlayers[i].cardsInHand[1] != null && allPlayers[i].cardsInHand[2] != null)
				{
					SetWeightInHand(i);
					list_descendingOrderOfWeightInHand.Add(allPlayers[i]);
				}
			}
		}

		ArrangeListInDescendingOrder();
	}

	public void ArrangeListInDescendingOrder()
	{
		// OrderBy sorts by ascending weight and is stable, so after Reverse the highest weight
		// comes first and tied players appear in reverse index order. Example: weights 1836, 13799
		// and 1836 for players 0, 1 and 2 give the order 1, 2, 0.
		list_descendingOrderOfWeightInHand = list_descendingOrderOfWeightInHand.OrderBy(player => player.weightInHand).ToList();
		list_descendingOrderOfWeightInHand.Reverse();
	}

	public bool IsPlayerBot(int index)
	{
		if(allPlayers[index].isBot)
		{
			return true;
		}
		return false;
	}

	public int NumberOfBotsPlaying()
	{
		int totalBotsPlaying = 0;
		for (int i = 0; i < allPlayers.Length; i++)
		{
			if (allPlayers[i].isBot)
			{
				totalBotsPlaying++;
			}
		}
		return totalBotsPlaying;
	}

	private bool IsCardJoker(Card card)
	{
        // Compares against the first three jokerWeights entries; a null card never matches and
        // yields false.
        for (int i = 0; i < 3; i++)
        {
            if(card != null)
            {
                if(card.card_weight == jokerWeights[i])
                {
                    return true;
                }
            }
        }
        return false;
	}

    /// <summary>
    /// All three cardsInHand entries must be non-null. The checks compare neighbouring positions,
    /// so runs and plain pairs are found only when card_weight rises from index 0 to 2. Categories
    /// are tried strongest first, the first true check sets the multiplier, and later checks don't
    /// run.
    /// </summary>
    public void SetWeightInHand(int playerIndex)
    {
        isCard0Joker = IsCardJoker(allPlayers[playerIndex].cardsInHand[0]);
        isCard1Joker = IsCardJoker(allPlayers[playerIndex].cardsInHand[1]);
        isCard2Joker = IsCardJoker(allPlayers[playerIndex].cardsInHand[2]);

        // Score is high*factor + middle*14 + low. Example: a pair of 5s with kicker 9 is passed as
        // 9,5,5 and scores 5*2744 + 5*14 + 9 = 13799. The high-card hand 2,5,9 scores 9*196 + 5*14
        // + 2 = 1836.
        if (IsTrio(playerIndex))
            allPlayers[playerIndex].weightInHand = CalculateHandWeight(card0_weight, card1_weight, card2_weight, 105413500);
        else if (IsStraightFlush(playerIndex))
            allPlayers[playerIndex].weightInHand = CalculateHandWeight(card0_weight, card1_weight, card2_weight, 7529536);
        else if (IsStraight(playerIndex))
            allPlayers[playerIndex].weightInHand = CalculateHandWeight(card0_weight, card1_weight, card2_weight, 537824);
        else if (IsFlush(playerIndex))
            allPlayers[playerIndex].weightInHand = CalculateHandWeight(card0_weight, card1_weight, card2_weight, 38416);
        else if (IsPair(playerIndex))
            allPlayers[playerIndex].weightInHand = CalculateHandWeight(card0_weight, card1_weight, card2_weight, 2744);
        else
        {
            // In this branch no check succeeded, so none wrote the shared fields and the cards are
            // read here directly.
            card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
            card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
            card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
            allPlayers[playerIndex].weightInHand = CalculateHandWeight(card0_weight, card1_weight, card2_weight, 196);
        }
    }

	private bool IsTrio(int playerIndex)
	{
		// Joker forms are tried first; with no jokers that check returns false and the plain check
		// decides.
		if (IsTrioWithJoker(playerIndex))
			return true;
		if (IsTrioWithoutJoker(playerIndex))
			return true;
		return false;
	}

	private bool IsTrioWithJoker(int playerIndex)
	{
		// Three jokers score as three 14s. Two jokers copy the remaining card's value into all
		// three slots. A single joker at position 0 or 2 completes a trio only if the other two
		// cards match.
		if (isCard0Joker && isCard1Joker && isCard2Joker)
		{
			card0_weight = 14;
			card1_weight = 14;
			card2_weight = 14;
			return true;
		}

		if (isCard0Joker)
		{
			if (isCard1Joker)
			{
				card0_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
				card1_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
				card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
				return true;
			}
			else if (isCard2Joker)
			{
				card0_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				card2_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				return true;
			}
			else
			{
				if (allPlayers[playerIndex].cardsInHand[1].card_weight == allPlayers[playerIndex].cardsInHand[2].card_weight)
				{
					card0_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
					card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
					card2_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
					return true;
				}
			}
		}
		else if (isCard1Joker)
		{
			if (isCard2Joker)
			{
				card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
				card1_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
				card2_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
				return true;
			}
		}
		else if (isCard2Joker)
		{
			if (allPlayers[playerIndex].cardsInHand[0].card_weight == allPlayers[playerIndex].cardsInHand[1].card_weight)
			{
				card0_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				card2_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				return true;
			}
		}
		return false;
	}

	private bool IsTrioWithoutJoker(int playerIndex)
	{
		// Plain trio: all three values are equal.
		if (allPlayers[playerIndex].cardsInHand[0].card_weight == allPlayers[playerIndex].cardsInHand[1].card_weight && allPlayers[playerIndex].cardsInHand[0].card_weight == allPlayers[playerIndex].cardsInHand[2].card_weight)
		{
			card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
			card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
			card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			return true;
		}
		return false;
	}

	private bool IsStraightFlush(int playerIndex)
	{
		if (IsStraightFlushWithJoker(playerIndex))
			return true;
		if (IsStraightFlushWithoutJoker(playerIndex))
			return true;
		return false;
	}

	private bool IsStraightFlushWithoutJoker(int playerIndex)
	{
		if (allPlayers[playerIndex].cardsInHand[0].card_type == allPlayers[playerIndex].cardsInHand[1].card_type &&
			allPlayers[playerIndex].cardsInHand[0].card_type == allPlayers[playerIndex].cardsInHand[2].card_type)
		{
			// Plain straight flush: the same card_type and values n, n+1, n+2 by position. The
			// sequence 2,3,14 is also accepted, with 14 kept in the high slot.
			if (allPlayers[playerIndex].cardsInHand[1].card_weight == (allPlayers[playerIndex].cardsInHand[0].card_weight + 1) &&
				allPlayers[playerIndex].cardsInHand[2].card_weight == (allPlayers[playerIndex].cardsInHand[0].card_weight + 2))
			{
				card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
				card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
				return true;
			}
			else if (allPlayers[playerIndex].cardsInHand[0].card_weight == 2 && allPlayers[playerIndex].cardsInHand[1].card_weight == 3 && allPlayers[playerIndex].cardsInHand[2].card_weight == 14)
			{
				card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
				card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
				return true;
			}
		}
		return false;
	}

	private bool IsStraightFlushWithJoker(int playerIndex)
	{
		if (isCard0Joker)
		{
			if (allPlayers[playerIndex].cardsInHand[1].card_type == allPlayers[playerIndex].cardsInHand[2].card_type)
			{
				// With card 0 a joker, two same-suit cards that fit 2-3-14 or 12-13-14 become that
				// run. Otherwise adjacent values are extended upward by one (7,8 gives 7,8,9), and
				// values two apart get the joker in the gap (7,9 gives 7,8,9).
				if ((allPlayers[playerIndex].cardsInHand[1].card_weight == 2 || allPlayers[playerIndex].cardsInHand[1].card_weight == 3) && allPlayers[playerIndex].cardsInHand[2].card_weight == 14
					|| allPlayers[playerIndex].cardsInHand[1].card_weight == 2 && allPlayers[playerIndex].cardsInHand[2].card_weight == 3)
				{
					card0_weight = 2; card1_weight = 3; card2_weight = 14;
					return true;
				}
				else if ((allPlayers[playerIndex].cardsInHand[1].card_weight == 12 || allPlayers[playerIndex].cardsInHand[1].card_weight == 13) && allPlayers[playerIndex].cardsInHand[2].card_weight == 14
						|| allPlayers[playerIndex].cardsInHand[1].card_weight == 12 && allPlayers[playerIndex].cardsInHand[2].card_weight == 13)
				{
					card0_weight = 12; card1_weight = 13; card2_weight = 14;
					return true;
				}
				else
				{
					if (allPlayers[playerIndex].cardsInHand[2].card_weight - allPlayers[playerIndex].cardsInHand[1].card_weight == 1)
					{
						card0_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
						card1_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
						card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight + 1;
						return true;
					}
					else if (allPlayers[playerIndex].cardsInHand[2].card_weight - allPlayers[playerIndex].cardsInHand[1].card_weight == 2)
					{
						card0_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
						card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight + 1;
						card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
						return true;
					}
				}
			}
		}
		else if (isCard1Joker)
		{
			if (allPlayers[playerIndex].cardsInHand[0].card_type == allPlayers[playerIndex].cardsInHand[2].card_type)
			{
				// With card 1 a joker, 2 or 3 with 14 becomes 2-3-14, 12 with 14 becomes 12-13-14,
				// and values two apart take the joker in the middle. Adjacent values such as 7 and
				// 8 do not match in this branch.
				if (allPlayers[playerIndex].cardsInHand[0].card_weight == 2 || allPlayers[playerIndex].cardsInHand[0].card_weight == 3)
				{
					if (allPlayers[playerIndex].cardsInHand[2].card_weight == 14)
					{
						card0_weight = 2; card1_weight = 3; card2_weight = 14;
						return true;
					}
				}
				if (allPlayers[playerIndex].cardsInHand[0].card_weight == 12 && allPlayers[playerIndex].cardsInHand[2].card_weight == 14)
				{
					card0_weight = 12; card1_weight = 13; card2_weight = 14;
					return true;
				}
				if (allPlayers[playerIndex].cardsInHand[2].card_weight - allPlayers[playerIndex].cardsInHand[0].card_weight == 2)
				{
					card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
					card1_weight = allPlayers[playerIndex].cardsInHand[0].card_weight + 1;
					card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
					return true;
				}
			}
		}
		else if (isCard2Joker)
		{
			if (allPlayers[playerIndex].cardsInHand[0].card_type == allPlayers[playerIndex].cardsInHand[1].card_type)
			{
				// With card 2 a joker, 2 and 3 become 2-3-14. Otherwise the same upward extension
				// or gap fill as in the card 0 case applies.
				if (allPlayers[playerIndex].cardsInHand[0].card_weight == 2 && allPlayers[playerIndex].cardsInHand[1].card_weight == 3)
				{
					card0_weight = 2; card1_weight = 3; card2_weight = 14;
					return true;
				}
				else
				{
					if (allPlayers[playerIndex].cardsInHand[1].card_weight - allPlayers[playerIndex].cardsInHand[0].card_weight == 1)
					{
						card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
						card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
						card2_weight = allPlayers[playerIndex].cardsInHand[1].card_weight + 1;
						return true;
					}
					else if (allPlayers[playerIndex].cardsInHand[1].card_weight - allPlayers[playerIndex].cardsInHand[0].card_weight == 2)
					{
						card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
						card1_weight = allPlayers[playerIndex].cardsInHand[0].card_weight + 1;
						card2_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
						return true;
					}
				}
			}
		}
		return false;
	}

	private bool IsStraight(int playerIndex)
	{
		if (IsStraightWithJoker(playerIndex))
			return true;
		if (IsStraightWithoutJoker(playerIndex))
			return true;
		return false;
	}

	private bool IsStraightWithoutJoker(int playerIndex)
	{
		// Suits are not compared here. A same-suit run was already caught by IsStraightFlush,
		// which runs earlier.
		if (allPlayers[playerIndex].cardsInHand[0].card_weight == 2 && allPlayers[playerIndex].cardsInHand[1].card_weight == 3 && allPlayers[playerIndex].cardsInHand[2].card_weight == 14)
		{
			card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight; card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight; card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			return true;
		}
		else if (allPlayers[playerIndex].cardsInHand[1].card_weight - allPlayers[playerIndex].cardsInHand[0].card_weight == 1
				&& allPlayers[playerIndex].cardsInHand[2].card_weight - allPlayers[playerIndex].cardsInHand[1].card_weight == 1)
		{
			card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight; card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight; card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			return true;
		}
		return false;
	}

	private bool IsStraightWithJoker(int playerIndex)
	{
		// Places the joker the same way as IsStraightFlushWithJoker, but without the suit test.
		if (isCard0Joker)
		{
			if ((allPlayers[playerIndex].cardsInHand[1].card_weight == 2 || allPlayers[playerIndex].cardsInHand[1].card_weight == 3) && allPlayers[playerIndex].cardsInHand[2].card_weight == 14
				|| allPlayers[playerIndex].cardsInHand[1].card_weight == 2 && allPlayers[playerIndex].cardsInHand[2].card_weight == 3)
			{
				card0_weight = 2; card1_weight = 3; card2_weight = 14;
				return true;
			}
			else if ((allPlayers[playerIndex].cardsInHand[1].card_weight == 12 || allPlayers[playerIndex].cardsInHand[1].card_weight == 13) && allPlayers[playerIndex].cardsInHand[2].card_weight == 14
					|| allPlayers[playerIndex].cardsInHand[1].card_weight == 12 && allPlayers[playerIndex].cardsInHand[2].card_weight == 13)
			{
				card0_weight = 12; card1_weight = 13; card2_weight = 14;
				return true;
			}
			else
			{
				if (allPlayers[playerIndex].cardsInHand[2].card_weight - allPlayers[playerIndex].cardsInHand[1].card_weight == 1)
				{
					card0_weight = allPlayers[playerIndex].cardsInHand[1].card_weight; card1_weight = allPlayers[playerIndex].cardsInHand[2].card_weight; card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight + 1;
					return true;
				}
				else if (allPlayers[playerIndex].cardsInHand[2].card_weight - allPlayers[playerIndex].cardsInHand[1].card_weight == 2)
				{
					card0_weight = allPlayers[playerIndex].cardsInHand[1].card_weight; card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight + 1; card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
					return true;
				}
			}
		}
		else if (isCard1Joker)
		{
			if (allPlayers[playerIndex].cardsInHand[0].card_weight == 2 || allPlayers[playerIndex].cardsInHand[0].card_weight == 3) 
			{
				if (allPlayers[playerIndex].cardsInHand[2].card_weight == 14)
				{
					card0_weight = 2; card1_weight = 3; card2_weight = 14;
					return true;
				}
			}
			if (allPlayers[playerIndex].cardsInHand[0].card_weight == 12 && allPlayers[playerIndex].cardsInHand[2].card_weight == 14)
			{
				card0_weight = 12; card1_weight = 13; card2_weight = 14;
				return true;
			}
			if (allPlayers[playerIndex].cardsInHand[2].card_weight - allPlayers[playerIndex].cardsInHand[0].card_weight == 2)
			{
				card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight; card1_weight = allPlayers[playerIndex].cardsInHand[0].card_weight + 1; card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
				return true;
			}
		}
		else if (isCard2Joker)
		{
			if (allPlayers[playerIndex].cardsInHand[0].card_weight == 2 && allPlayers[playerIndex].cardsInHand[1].card_weight == 3)
			{
				card0_weight = 2;
				card1_weight = 3;
				card2_weight = 14;
				return true;
			}

			if (allPlayers[playerIndex].cardsInHand[1].card_weight - allPlayers[playerIndex].cardsInHand[0].card_weight == 1)
			{
				card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
				card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				card2_weight = allPlayers[playerIndex].cardsInHand[1].card_weight + 1;
				return true;
			}
			else if (allPlayers[playerIndex].cardsInHand[1].card_weight - allPlayers[playerIndex].cardsInHand[0].card_weight == 2)
			{
				card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
				card1_weight = allPlayers[playerIndex].cardsInHand[0].card_weight + 1;
				card2_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				return true;
			}
		}
		return false;
	}

	private bool IsFlush(int playerIndex)
	{
		if (IsFlushWithJoker(playerIndex))
			return true;
		if (IsFlushWithoutJoker(playerIndex))
			return true;
		return false;
	}

	private bool IsFlushWithoutJoker(int playerIndex)
	{
		// Plain flush: all three cards share card_type.
		if (allPlayers[playerIndex].cardsInHand[0].card_type == allPlayers[playerIndex].cardsInHand[1].card_type && allPlayers[playerIndex].cardsInHand[0].card_type == allPlayers[playerIndex].cardsInHand[2].card_type)
		{
			card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight; card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight; card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			return true;
		}
		return false;
	}

	private bool IsFlushWithJoker(int playerIndex)
	{
		if (isCard0Joker)
		{
			// A joker in a flush takes the value 14, or 13 when the top natural card is already
			// 14, and the values stay in low, middle, high order. Example: joker, 7 and 14 of one
			// suit give 7,13,14. With card 2 a joker it is always taken as 14.
			if (allPlayers[playerIndex].cardsInHand[1].card_type == allPlayers[playerIndex].cardsInHand[2].card_type)
			{
				if (allPlayers[playerIndex].cardsInHand[2].card_weight == 14)
				{
					card0_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
					card1_weight = 13;
					card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
				}
				else
				{
					card0_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
					card1_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
					card2_weight = 14;
				}
				return true;
			}
		}
		else if (isCard1Joker)
		{
			if (allPlayers[playerIndex].cardsInHand[0].card_type == allPlayers[playerIndex].cardsInHand[2].card_type)
			{
				if (allPlayers[playerIndex].cardsInHand[2].card_weight == 14)
				{
					card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
					card1_weight = 13;
					card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
				}
				else
				{
					card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
					card1_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
					card2_weight = 14;
				}
				return true;
			}
		}
		else if (isCard2Joker)
		{
			if (allPlayers[playerIndex].cardsInHand[0].card_type == allPlayers[playerIndex].cardsInHand[1].card_type)
			{
				card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
				card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
				card2_weight = 14;
				return true;
			}
		}
		return false;
	}

	private bool IsPair(int playerIndex)
	{
		if (IsPairWithJoker(playerIndex))
			return true;
		if (IsPairWithoutJoker(playerIndex))
			return true;
		return false;
	}

	private bool IsPairWithoutJoker(int playerIndex)
	{
		// Equal neighbours at 0-1 or 1-2 form the pair. The pair value fills the middle and high
		// slots and the odd card goes in the low slot, so the pair rank outweighs the kicker.
		if (allPlayers[playerIndex].cardsInHand[0].card_weight == allPlayers[playerIndex].cardsInHand[1].card_weight)
		{
			card0_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			card1_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
			card2_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
			return true;
		}
		else if (allPlayers[playerIndex].cardsInHand[1].card_weight == allPlayers[playerIndex].cardsInHand[2].card_weight)
		{
			card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
			card1_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			return true;
		}
		return false;
	}

	private bool IsPairWithJoker(int playerIndex)
	{
		// A single joker pairs with the later natural card, and the other natural card becomes the
		// kicker. This returns true whenever any joker flag is set, so a hand with a joker never
		// reaches the high-card branch.
		if(isCard0Joker) 
		{
			card0_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
			card1_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			return true;
		}
		else if(isCard1Joker)
		{
			card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
			card1_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			card2_weight = allPlayers[playerIndex].cardsInHand[2].card_weight;
			return true;
		}
		else if(isCard2Joker)
		{
			card0_weight = allPlayers[playerIndex].cardsInHand[0].card_weight;
			card1_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
			card2_weight = allPlayers[playerIndex].cardsInHand[1].card_weight;
			return true;
		}
		return false;
	}

    private float CalculateHandWeight(int lowCardWeight, int middleCardWeight, int highCardWeight, float multiplicationFactor)
    {
        // The middle card uses a fixed base of 14, and the factor passed in sets the category; the
        // float result is stored in weightInHand.
        return (highCardWeight * multiplicationFactor) + (middleCardWeight * 14) + lowCardWeight;
    }
}
