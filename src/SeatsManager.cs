/*
 * Keeps a fixed set of seat objects in step with who sits where: a taken seat is flagged and its
 * clickable object hidden, and a free seat is cleared and shown. Seat state is rebuilt from each
 * remote Photon player's "SeatIndex" custom property. A local click claims a seat by storing the
 * index and sending a buffered FillSeat RPC.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class SeatsManager : MonoBehaviour
{
	public static SeatsManager Instance;
	public GameObject gameObject_seatsParent;
	public Seat[] AllSeats;
	private ExitGames.Client.Photon.Hashtable playerCustomProperties = new ExitGames.Client.Photon.Hashtable ();

	private void Awake()
	{
		Instance = this;
	}

	public void EmptyAllSeats()
	{
		// Loops over a fixed eight seats, so AllSeats needs at least eight entries.
		for (int i = 0; i < 8; i++)
		{
			DeactivateSeat(i);
		}
	}

	public void ShowAvailableSeats()
	{
		for (int i = 0; i < 8; i++)
		{
			DeactivateSeat(i);
		}

		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			if (PhotonNetwork.player.ID == PhotonNetwork.playerList[i].ID)
			{
				continue;
			}

			// The local player was skipped above. A negative SeatIndex means no seat, and the
			// property must exist as an int for the cast.
			if ((int)PhotonNetwork.playerList[i].CustomProperties["SeatIndex"] >= 0)
			{
				int seatIndex = (int)PhotonNetwork.playerList[i].CustomProperties["SeatIndex"];
				ActivateSeat(seatIndex);
			}
		}
	}

	public void ActivateSeat(int seatIndex)
	{
		// An inactive seat object can't be clicked again.
		AllSeats[seatIndex].isTaken = true;
		AllSeats[seatIndex].gameObject.SetActive(false);
	}

	public void DeactivateSeat(int seatIndex)
	{
		AllSeats[seatIndex].isTaken = false;
		AllSeats[seatIndex].gameObject.SetActive(true);
	}

	public bool IsSeatTaken(int seatIndex)
	{
		return AllSeats[seatIndex].isTaken;
	}

	public int GetLastSeatTaken()
	{
		int seatIndex = 0;
		// Returns the highest taken index, or 0 when no seat is taken.
		for(int i=7; i>=0; i--)
		{
			if (AllSeats[i].isTaken)
			{
				seatIndex = i;
				break;
			}
		}
		return seatIndex;
	}

	public int GetNumberOfSeatTaken()
	{
		int numberOfSeatTaken = 0;
		for(int i=0; i<AllSeats.Length; i++)
		{
			if (IsSeatTaken(i))
			{
				numberOfSeatTaken++;
			}
		}
		return numberOfSeatTaken;
	}

	public int GetNumberOfSeatsTakenNotBot()
	{
		int numberOfSeatsNotBot = 0;
		for(int i=0; i<AllSeats.Length; i++)
		{
			if(IsSeatTaken(i) && !PlayersManager.Instance.IsPlayerBot(i))
			{
				numberOfSeatsNotBot++;
			}
		}
		return numberOfSeatsNotBot;
	}

	public int GetRandomEmptySeatIndex()
	{
		int emptySeatIndex = 0;
		// Tries random indices 0 to 7 until one is free. With all eight taken the loop never ends,
		// so callers need a free seat.
		while (true)
		{
			emptySeatIndex = Random.Range(0, 8);
			if (!IsSeatTaken(emptySeatIndex))
			{
				break;
			}
		}
		return emptySeatIndex;
	}

	public void OnSeatClicked(int indexOfSeatClicked)
	{
		gameObject_seatsParent.SetActive(false);
		MyManager.Instance.turnIndex = indexOfSeatClicked;
		MyManager.Instance.AddSeatIndexToCustomProperties(indexOfSeatClicked);
		int seatIndex = (int)PhotonNetwork.player.CustomProperties["SeatIndex"];
		// AllBuffered sends FillSeat to every client, including this one and players who join
		// later.
		NetworkManager.Instance.photonView.RPC("FillSeat", PhotonTargets.AllBuffered, indexOfSeatClicked, PhotonNetwork.player.ID);

		Debug.Log("You have joined the table at seat - " + seatIndex);
	}
}
