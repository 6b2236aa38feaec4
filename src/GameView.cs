/*
 * Drives the local player's table screen. Enabling it shows the room code, hides the share option
 * for public or VIP matches and clears countdowns and winner effects. Disabling it resets chips,
 * deck, pots and controls. Seeing cards flips the three hand images one by one through coroutines
 * and notifies other players by RPC. Standing up empties the seats, returns to the main menu and
 * leaves the room and lobby.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameView : MonoBehaviour
{

    public GameObject gameObject_myCards;

    public Sprite sprite_backSide;

    public Button button_seeCards;
    public Image[] image_myCards;

    public GameControlsView GameControlsView;

    public Text text_myChips;
    public Text text_turnTimer;
    public Text text_roomCode;


    public GameObject shareCode;


    public GameObject menuPanel;

    public GameObject waitingPanel;

    void OnEnable(){

		// The code is shared only for private rooms.
		if (GameManager.Instance.isPublicMatch ||
			GameManager.Instance.isVIPMatch) {
			shareCode.SetActive (false);

		} else {
			shareCode.SetActive (true);
		}

		SetText_MyChips ();

		text_roomCode.text = PhotonNetwork.room.Name;
		// Assumes GameManager exposes at least eight turn countdown images, one per seat.
		for (int i = 0; i < 8; i++)
		{
			GameManager.Instance.image_turnCountdowns[i].gameObject.SetActive(false);
			
		}

		GameManager.Instance.StopWinnerEffects ();

	}

	void OnDisable(){

		GameManager.Instance.Textmesh_announcement.text = string.Empty;

		print ("1");

		ChipsManager.Instance.ResetChipPositions ();
		CardsManager.Instance.ResetDeck ();

		for (int i = 0; i < 8; i++) {
			
			GameManager.Instance.image_turnCountdowns [i].gameObject.SetActive (false);

		}

		// Pots go back to the local origin and are hidden so the next round starts with them
		// stacked.
		for (int i = 0; i < 8; i++) {

			GameManager.Instance.transform_allPots [i].localPosition = Vector3.zero;
			GameManager.Instance.transform_allPots [i].gameObject.SetActive (false);

		}

		UIManager.Instance.GameView.GameControlsView.gameObject.SetActive (false);
		UIManager.Instance.GameView.gameObject_myCards.SetActive (false);
		print ("2");

	}

    public void SetTurnTimerText(string text)
    {

        text_turnTimer.text = text;

    }

    public void OpenMyCards()
    {

        // Each card gets its own coroutine, so all three flip at the same time.
        for (int i = 0; i < 3; i++)
        {

            StartCoroutine(OpenMyCardOverTime(i));

        }

    }

    public void SetDisplayCardImagesToBackSide()
    {

        for (int i = 0; i < image_myCards.Length; i++)
        {

            image_myCards[i].sprite = sprite_backSide;

        }

    }

    public void ActivateMyCards()
    {

        SetDisplayCardImagesToBackSide();

        button_seeCards.gameObject.SetActive(true);

        gameObject_myCards.SetActive(true);

    }

    public void DeactivateMyCards()
    {

        gameObject_myCards.SetActive(false);

    }

    /// <summary>
    /// Squeezes the card's x scale from 1 to 0, swaps in the front sprite, then widens it back to
    /// 1. Because time grows by deltaTime times 8, each half takes about 0.125 s, and Lerp clamps
    /// the last overshooting step.
    /// </summary>
    IEnumerator OpenMyCardOverTime(int cardIndex)
    {

        float time = 0;
        float rate = 1f / 8f;

        Vector3 startingScale = Vector3.one;
        Vector3 endingScale = new Vector3(0, 1, 1);

        while (time < 1.0f)
        {

            time += Time.deltaTime / rate;

            image_myCards[cardIndex].transform.localScale = Vector3.Lerp(startingScale, endingScale, time);

            yield return null;
        }

        time = 0;
        startingScale = new Vector3(0, 1, 1);
        endingScale = new Vector3(1, 1, 1);

        // The front sprite comes from the local player's seat in allPlayers.
        image_myCards[cardIndex].sprite = PlayersManager.Instance.allPlayers[MyManager.Instance.turnIndex].cardsInHand[cardIndex].sprite_frontSide;

        while (time < 1.0f)
        {

            time += Time.deltaTime / rate;

            image_myCards[cardIndex].transform.localScale = Vector3.Lerp(startingScale, endingScale, time);

            yield return null;
        }

    }

    public void OnStandupClicked(int index)
    {
        print("1");

        menuPanel.SetActive(false);
        UIManager.Instance.GameView.gameObject.SetActive(false);

        // An index of -1 means the local player's own seat.
        if (index == -1) index = MyManager.Instance.turnIndex;

        SoundManager.Instance.bgMusic.Play();
        UIManager.Instance.MainMenuView.SetActive(true);
        UIManager.Instance.MainMenuCanvas.gameObject.SetActive(true);

        // A buffered RPC also reaches players who join later. Every seat is then cleared locally
        // before the player leaves the room.
        NetworkManager.Instance.photonView.RPC("EmptySeat", PhotonTargets.AllBuffered, index);
        

        for (int i = 0; i < PlayersManager.Instance.allPlayers.Length; i++)
        {

            NetworkManager.Instance.EmptySeatLocally(i);

        }

        PhotonNetwork.LeaveRoom(true);
       

		PhotonNetwork.LeaveLobby ();

        print("2222");

    }

    public void OnSeeCardsClicked()
    {

        OpenMyCards();

        button_seeCards.gameObject.SetActive(false);

        GameControlsView.ShowChaalControls();

        // Sends the local seat and the current turn index to all players through the server.
        NetworkManager.Instance.photonView.RPC("SeeCards", PhotonTargets.AllViaServer, MyManager.Instance.turnIndex, GameManager.Instance.currentTurnIndex);

    }

    public void SetText_MyChips()
    {
        text_myChips.text = MyManager.Instance.TotalChips1.ToString();

    }

    public void OnClick_MenuButton(){

        // Toggles the menu panel.
        if (menuPanel.activeSelf) {

            menuPanel.SetActive (false);

        } else {

            menuPanel.SetActive (true);

        }

    }
   
}
