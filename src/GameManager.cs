/*
 * Runs one table of a turn-based multiplayer card game over Photon, through a single static
 * instance that other managers reach as GameManager.Instance. A round goes from table setup and
 * boot collection to card assignment, which only the master client does. Dealing then leads to
 * StartRound, and each turn runs a 30-second TurnTimer coroutine that ChangeTurn restarts for the
 * next seat. DeclareResult ends the round, and the master's WaitAndStartNewRound RPC leads back to
 * InitializeTable, so the cycle repeats. The pieces share currentTurnIndex, currentPotIndex, the
 * blind and chaal values, the per-pot chip counts and the three-lap counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so code that reads it before this component's Awake runs gets null.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// Moved forward by WaitAndStartNew each round to the next taken seat, wrapping at 8.
    /// </summary>
    public int startingTurnIndex;
    /// <summary>
    /// Seat index from 0 to 7 of the player who is acting. It also indexes image_turnCountdowns and
    /// allPlayers.
    /// </summary>
    public int currentTurnIndex;
    public Image[] image_turnCountdowns;
    public int bootAmount;

    /// <summary>
    /// The base values are written only by SetBlindValueAndChaalValue. In every method shown, the
    /// chaal value is twice the blind value.
    /// </summary>
    public int baseBlindValue;
    public int baseChaalValue;
    public int blindValue;
    public int chaalValue;

    public int NumOfPotsCreated;
    /// <summary>
    /// These fields drive the "No More Blinds" and "Side Show available" rules in TurnTimer. Each
    /// counts laps past a fixed seat index, and WaitAndStartNew resets all of them.
    /// </summary>
    public bool is1stPlayerHasSeenCards;
    public int roundSinceFirstPlayerToUnblind;
    public int indexToCalculate3RoundsFrom;
    public int roundWithAllPlayersSeen;
    public int indexToCalculate3RoundsFrom_sideShow;
    public Transform transform_deck;
    public Transform[] transform_allPots;
    /// <summary>
    /// Parallel by index to transform_allPots and textMesh_chipsInPot, so a pot index must be valid
    /// in all three arrays.
    /// </summary>
    public int[] allPotsChips;
    public int currentPotIndex;
    public TextMesh[] textMesh_chipsInPot;

    /// <summary>
    /// A float copy of the pot sum, filled only when SetTotalChipsInAllPots is called.
    /// </summary>
    public float totalChipsInAllPot;
    public ParticleSystem particleSystem_winnerEffects;

    public bool isPublicMatch;
    public bool isPrivateMatch;
    public bool isVIPMatch;
    public string PrivateTableAgentID;
    public int agentIndex;
    public bool isTournament;

    private void Awake()
    {
        Instance = this;
    }

    public TextMesh Textmesh_announcement;
    public void ShowDealerAnnouncement(string message)
    {
        Textmesh_announcement.text = message;
        Textmesh_announcement.transform.parent.gameObject.SetActive(true);
    }

    public void HideDealerAnnouncement()
    {
        Textmesh_announcement.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// For example, a value of 10 gives a blind of 10 and a chaal of 20, both for the base and the
    /// current values.
    /// </summary>
    public void SetBlindValueAndChaalValue(int value)
    {
        baseBlindValue = value;
        blindValue = value;
        baseChaalValue = value * 2;
        chaalValue = value * 2;
    }

    public bool isRoundStarted;

    public void InitializeTable()
    {
        // StopAllCoroutines cancels any dealing, turn timer or new-round wait still running on
        // this component, so setup does not overlap with them.
        StopAllCoroutines();
        StartCoroutine(InitializingTable());
    }
    public void CollectBootAmountFromPlayers()
    {
        StartCoroutine(StartCollectingBootAmount());
    }
    public void AssignCards()
    {
        // The master calls this method. Each unpacked seat gets three RPCs, and each carries a
        // random index from 0 to Count - 1, so every client gets the same card index.
        for (int i = 0; i < PlayersManager.Instance.allPlayers.Length; i++)
        {
            if (!PlayersManager.Instance.allPlayers[i].isPacked)
            {
                for (int j = 0; j < 3; j++)//this loop runs three times
                {
                    int cardIndex = Random.Range(0, CardsManager.Instance.list_playingCards.Count);
                    NetworkManager.Instance.photonView.RPC(
                        "AssignCardToPlayer",
                        PhotonTargets.All,
                        i,//playerIndex, 
                        j,//cardInHandIndex, 
                        cardIndex);
                }
            }
        }
    }

    public void StartDistributingCards()
    {
        isRoundStarted = true;
        PlayersManager.Instance.SortCardsForAllPlayers();
        StartCoroutine(DistributeCardsOverTime());
    }
    Coroutine coroutine_turnTimer;
    public void StartTurnTimer()
    {
        // When only one player is neither packed nor all-in, no timer starts and
        // NetworkManager.Show is called instead.
        if (PlayersManager.Instance.TotalPlayersNotPackedAndNotAllIn() == 1)
        {
            NetworkManager.Instance.Show();
        }
        else
        {
            coroutine_turnTimer = StartCoroutine(TurnTimer());
        }
    }

    public void StopTurnTimer()
    {
        if (coroutine_turnTimer != null)
        {
            StopCoroutine(coroutine_turnTimer);
        }
    }
    public void StartRound()
    {
        // Each round starts the blind at the boot amount and the chaal at twice that. For example,
        // a boot of 5 gives a blind of 5 and a chaal of 10.
        blindValue = bootAmount;
        chaalValue = bootAmount * 2;
        UIManager.Instance.GameView.GameControlsView.SetBlindValueText();
        UIManager.Instance.GameView.GameControlsView.SetChaalValueText();
        Debug.Log("Start Round");
        // The index moves from currentTurnIndex, which WaitAndStartNew set to startingTurnIndex.
        // The first player to act is therefore the next eligible seat after the starting seat.
        SetNextTurnIndex();
        StartTurnTimer();
    }

    public void ChangeTurn()
    {
        Debug.Log("Change turn Gamemanager");
        StopTurnTimer();
        // The outgoing player's countdown is hidden before the index moves, so it can't stay
        // visible.
        image_turnCountdowns[currentTurnIndex].gameObject.SetActive(false);
        SetNextTurnIndex();
        StartTurnTimer();
    }

    public void SetNextTurnIndex()
    {
        Debug.Log("Set next turn index");
        // The method recurses past packed or all-in seats. For example, from 7 with seat 0 packed
        // and seat 1 active, it goes 7 → 0 → 1.
        currentTurnIndex = (currentTurnIndex + 1) % 8;
        if (PlayersManager.Instance.allPlayers[currentTurnIndex].isPacked || PlayersManager.Instance.allPlayers[currentTurnIndex].isAllIn)
        {
            SetNextTurnIndex();
        }
    }

    public void AddChipsInPot(int potIndex, int valueToBeAdded)
    {
        // The text is refreshed right away, so the shown total matches the stored count.
        allPotsChips[potIndex] += valueToBeAdded;
        SetTextMesh_chipsInPot(potIndex);
    }
    public int GetChipsInAllPots()
    {
        int retVal = 0;
        for (int i = 0; i < allPotsChips.Length; i++)
        {
            retVal += allPotsChips[i];
        }
        return retVal;
    }
    public void EmptyChipsInAllPots()
    {
        for (int i = 0; i < allPotsChips.Length; i++)
        {
            allPotsChips[i] = 0;
            SetTextMesh_chipsInPot(i);
        }
        SetTextMesh_chipsInPot(currentPotIndex);
    }
    public void EmptyChipsInPot(int potIndex)
    {
        // Only the count changes here. The pot's text keeps its old value until
        // SetTextMesh_chipsInPot is called.
        allPotsChips[potIndex] = 0;
    }
    public void SetTextMesh_chipsInPot(int potIndex)
    {
        textMesh_chipsInPot[potIndex].text = allPotsChips[potIndex].ToString();
    }
    public void ResetAllPots()
    {
        for (int i = 0; i < allPotsChips.Length; i++)
        {
            ResetPot(i);
        }
    }

    public void ResetPot(int potIndex)
    {
        allPotsChips[potIndex] = 0;
        SetTextMesh_chipsInPot(potIndex);
        // The pot goes back to its parent's origin and is hidden, and ActivatePot shows it again.
        // SetCurrentPotPositionWhenAllIn moves the current pot in world space, and this line
        // undoes that.
        transform_allPots[potIndex].localPosition = Vector3.zero;
        transform_allPots[potIndex].gameObject.SetActive(false);
    }
    public void ActivatePot(int potIndex)
    {
        transform_allPots[potIndex].gameObject.SetActive(true);
    }
    public void SetCurrentPotPositionWhenAllIn(int playerIndex)
    {
        transform_allPots[currentPotIndex].position = PlayersManager.Instance.allPlayers[playerIndex].transform_sidePot.position;
    }

    public void PlayWinnerEffects()
    {
        particleSystem_winnerEffects.Play();
    }
    public void StopWinnerEffects()
    {
        particleSystem_winnerEffects.Stop();
    }
    public void SetTotalChipsInAllPots()
    {
        totalChipsInAllPot = 0;
        for (int i = 0; i < allPotsChips.Length; i++)
        {
            totalChipsInAllPot += allPotsChips[i];
        }
    }

    void SetControlsPanelActiveIfMyTurn()
    {
        // Sound and vibration fire only on the client whose turn it is. Every other client gets a
        // different sound and hidden controls.
        if (MyManager.Instance.isMyTurn())
        {
            SoundManager.Instance.PlaySound(3);
            Handheld.Vibrate();

            UIManager.Instance.GameView.GameControlsView.gameObject.SetActive(true);
            SetTypeOfShow();
        }
        else
        {
            SoundManager.Instance.PlaySound(4);
            UIManager.Instance.GameView.GameControlsView.gameObject.SetActive(false);
        }
    }

    public void SetTypeOfShow()
    {
        // With exactly two players who are neither packed nor all-in, the Show button appears.
        // With any other count, Side Show appears.
        if (PlayersManager.Instance.TotalPlayersNotPackedAndNotAllIn() == 2)
        {
            UIManager.Instance.GameView.GameControlsView.Show_ShowButton();
        }
        else
        {
            UIManager.Instance.GameView.GameControlsView.Show_SideShowButton();
        }
    }

    public void DeclareResult(int winnerIndex)
    {
        // The stats are stored as strings, so they are parsed, incremented and written back.
        // int.Parse throws if the stored text isn't an integer. Only the winning client adds a
        // win, but every client running this adds a played game.
        if (winnerIndex == MyManager.Instance.turnIndex)
        {
            int gamesWon = int.Parse(DataManager.Instance.ud.gamesWon);
            gamesWon++;
            DataManager.Instance.ud.gamesWon = gamesWon.ToString();
            DataManager.Instance.GamesWon_UpdateinDB();
        }
        int gamesPlayed = int.Parse(DataManager.Instance.ud.gamesPlayed);
        gamesPlayed++;
        DataManager.Instance.ud.gamesPlayed = gamesPlayed.ToString();
        DataManager.Instance.GamesPlayed_UpdateinDB();



        isRoundStarted = false;
        ShowDealerAnnouncement(PlayersManager.Instance.allPlayers[winnerIndex].info.GetPlayerName() + " Wins");

        if (PhotonNetwork.isMasterClient)
        {
            // When at least two seats hold non-bots, the master empties the first bot seat it
            // finds. Because of break, at most one bot leaves per result. The RPC is buffered, so
            // clients that join later also apply it.
            if (SeatsManager.Instance.GetNumberOfSeatsTakenNotBot() >= 2)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (PlayersManager.Instance.IsPlayerBot(i))
                    {
                        NetworkManager.Instance.photonView.RPC("EmptySeat", PhotonTargets.AllBuffered, i);
                        break;
                    }
                }
            }
        }

        UIManager.Instance.GameView.DeactivateMyCards();
        StopTurnTimer();
        particleSystem_winnerEffects.transform.position = PlayersManager.Instance.allPlayers[winnerIndex].transform.position;
        PlayWinnerEffects();

        for (int i = 0; i < image_turnCountdowns.Length; i++)
        {
            image_turnCountdowns[i].gameObject.SetActive(false);
        }

        if (PhotonNetwork.isMasterClient)
        {
            // With more than one seat taken, a seated master starts the next round on all clients.
            // A master without a seat (a negative turnIndex) passes the master role to the next
            // player instead. With one seat or none, a seated master shows the waiting panel.
            if (SeatsManager.Instance.GetNumberOfSeatTaken() > 1)
            {
                if (MyManager.Instance.turnIndex >= 0)
                {
                    NetworkManager.Instance.photonView.RPC("WaitAndStartNewRound", PhotonTargets.AllViaServer);
                }
                else
                {
                    PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
                }
            }
            else
            {
                if (MyManager.Instance.turnIndex >= 0)
                {
                    HideDealerAnnouncement();
                    StopWinnerEffects();
                    UIManager.Instance.GameView.waitingPanel.SetActive(true);
                }
            }
        }
    }
    public void WaitAndStartNewRound()
    {
        StartCoroutine(WaitAndStartNew());
    }
    IEnumerator InitializingTable()
    {
        Debug.Log("INItializeing Table ");
        UIManager.Instance.GameView.GameControlsView.ShowBlindControls();
        currentPotIndex = 0;
        ActivatePot(0);
        CardsManager.Instance.ResetDeck();
        ShowDealerAnnouncement("Collecting Boot Amount");
        // The dealer announcement stays up for 2 seconds before the blind and chaal values are set
        // and the boot is collected.
        yield return new WaitForSeconds(2f);
        SetBlindValueAndChaalValue(bootAmount);
        CollectBootAmountFromPlayers();
    }
    public void BotMove()
    {
        // A blind bot first sees its cards through an RPC, and its own index is passed in both
        // arguments.
        if (PlayersManager.Instance.allPlayers[currentTurnIndex].isBlind)
        {
            PlayersManager.Instance.allPlayers[currentTurnIndex].isBlind = false;
            NetworkManager.Instance.photonView.RPC("SeeCards", PhotonTargets.AllViaServer, currentTurnIndex, currentTurnIndex);
        }

        // r runs from 0 to 99. Values 0–14 pack (15%). Values 15–39 (25%) show when exactly two
        // players remain unpacked, and pack otherwise. Values 40–99 (60%) play chaal.
        int r = UnityEngine.Random.Range(0, 100);
        if (r < 15)
        {
            // Bot packed
            NetworkManager.Instance.photonView.RPC("Packed", PhotonTargets.AllViaServer, currentTurnIndex);
        }
        else if (r < 40)
        {
            if (PlayersManager.Instance.PlayersNotPacked() == 2)
            {
                NetworkManager.Instance.photonView.RPC("SetChipsInPot", PhotonTargets.AllBufferedViaServer, currentPotIndex, chaalValue);
                NetworkManager.Instance.photonView.RPC("Show", PhotonTargets.AllViaServer);
                PlayersManager.Instance.allPlayers[currentTurnIndex].ChangeBotMoney(chaalValue);
                NetworkManager.Instance.photonView.RPC("UpdateTotalChipsOfBot", PhotonTargets.AllViaServer, currentTurnIndex, PlayersManager.Instance.allPlayers[currentTurnIndex].GetBotMoney());
            }
            else
            {
                NetworkManager.Instance.photonView.RPC("Packed", PhotonTargets.AllViaServer, currentTurnIndex);
            }
        }
        else
        {
            // A bot with less than chaalValue sends a Chaal of all its money with the flag set to
            // true. Otherwise it sends baseChaalValue with false. In both cases min(chaalValue,
            // money) goes to ChangeBotMoney. For example, money 30 and chaal 40 sends 30 and
            // passes 30.
            if (PlayersManager.Instance.allPlayers[currentTurnIndex].GetBotMoney() < chaalValue)
            {
                NetworkManager.Instance.photonView.RPC("Chaal", PhotonTargets.AllViaServer, PlayersManager.Instance.allPlayers[currentTurnIndex].GetBotMoney(), true);
            }
            else
            {
                NetworkManager.Instance.photonView.RPC("Chaal", PhotonTargets.AllViaServer, baseChaalValue, false);
            }
            PlayersManager.Instance.allPlayers[currentTurnIndex].ChangeBotMoney(System.Math.Min(chaalValue, PlayersManager.Instance.allPlayers[currentTurnIndex].GetBotMoney()));
            NetworkManager.Instance.photonView.RPC("UpdateTotalChipsOfBot", PhotonTargets.AllViaServer, currentTurnIndex, PlayersManager.Instance.allPlayers[currentTurnIndex].GetBotMoney());

        }
    }

    IEnumerator TurnTimer()
    {
        // Only the master moves bots, 2 seconds into the turn. Invoke is not a coroutine, so
        // StopTurnTimer does not cancel this call.
        if (PlayersManager.Instance.IsPlayerBot(currentTurnIndex) && PhotonNetwork.isMasterClient)
        {
            Debug.Log("moved");
            Invoke("BotMove", 2);
        }

        SetControlsPanelActiveIfMyTurn();

        // After the first player unblinds, each return of the turn to indexToCalculate3RoundsFrom
        // counts as one lap. On the third lap, a client whose player is still blind is made to see
        // its cards.
        if (is1stPlayerHasSeenCards && currentTurnIndex == indexToCalculate3RoundsFrom)
        {
            roundSinceFirstPlayerToUnblind++;
            if (roundSinceFirstPlayerToUnblind == 3)
            {
                ShowDealerAnnouncement("No More Blinds");
                if (PlayersManager.Instance.IsPlayerBlind(MyManager.Instance.turnIndex))
                {
                    UIManager.Instance.GameView.OnSeeCardsClicked();
                }
            }
        }

        bool hasAllPlayersSeen = true;

        // A lap counts only when every unpacked player has seen their cards. A lap with a blind
        // player adds nothing but does not reset the count. The third counted lap enables the
        // side-show button.
        if (currentTurnIndex == indexToCalculate3RoundsFrom_sideShow)
        {
            for (int i = 0; i < PlayersManager.Instance.allPlayers.Length; i++)
            {
                if (!PlayersManager.Instance.allPlayers[i].isPacked && PlayersManager.Instance.allPlayers[i].isBlind)
                {
                    hasAllPlayersSeen = false;
                    break;
                }
            }

            if (hasAllPlayersSeen)
            {
                roundWithAllPlayersSeen++;

                if (roundWithAllPlayersSeen == 3)
                {
                    ShowDealerAnnouncement("Side Show available");
                    UIManager.Instance.GameView.GameControlsView.button_sideShow.interactable = true;
                }
            }
        }

        // The loop runs from 30 down to 0 inclusive, which is 31 ticks of one second each. The
        // fill goes from 1.0 to 0, for example 15 gives 0.5. After that, the current player is
        // packed through NetworkManager.Packed.
        float timeRemaining = 30;

        while (timeRemaining >= 0)
        {
            // The countdown image is switched on at every tick, so it shows again even if
            // something hid it during the turn.
            image_turnCountdowns[currentTurnIndex].gameObject.SetActive(true);

            image_turnCountdowns[currentTurnIndex].fillAmount = timeRemaining / 30;
            yield return new WaitForSeconds(1f);
            timeRemaining -= 1;
        }
        NetworkManager.Instance.Packed(currentTurnIndex);
    }

    IEnumerator DistributeCardsOverTime()
    {
        ShowDealerAnnouncement("Dealing Cards");
        Debug.Log("deal cards over time");
        // Card i goes to every unpacked player before card i+1 goes out, with 0.1 seconds between
        // cards. This loop runs to totalPlayers instead of 8.
        for (int i = 0; i < 3; i++)//this loop runs three times for three cards in hand
        {
            for (int j = 0; j < PlayersManager.Instance.totalPlayers; j++)//this loop will run for no. of players and distribute the card one by one to each player
            {
                if (PlayersManager.Instance.allPlayers[j].isPacked == false)
                {
                    SoundManager.Instance.PlaySound(8);
                    CardsManager.Instance.StartMoveCardTowardsPlayerMotion(PlayersManager.Instance.allPlayers[j].cardsInHand[i], j, i);
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
        HideDealerAnnouncement();
        // One second after dealing, the local cards are shown and StartRound begins the first
        // turn.
        yield return new WaitForSeconds(1f);
        UIManager.Instance.GameView.ActivateMyCards();
        StartRound();
    }

    IEnumerator StartCollectingBootAmount()
    {
        // The seat count bounds the index into allPlayers. Every client moves the chips and
        // updates the pot on its own, and only the local player's chips change, by the negated
        // boot amount.
        for (int i = 0; i < SeatsManager.Instance.AllSeats.Length; i++)
        {
            if (PlayersManager.Instance.allPlayers[i].isPacked == false)
            {
                ChipsManager.Instance.SendChipFromPlayerToPot(i, bootAmount);
                if (i == MyManager.Instance.turnIndex)
                {
                    MyManager.Instance.ReduceMyChips(-bootAmount);
                }
                AddChipsInPot(currentPotIndex, bootAmount);
            }
        }

        yield return new WaitForSeconds(1f);
        HideDealerAnnouncement();

        // Only the master draws the cards, so a single random set goes out to all clients before
        // dealing starts.
        if (PhotonNetwork.isMasterClient)
        {
            AssignCards();
            NetworkManager.Instance.photonView.RPC("DistributeCardsToPlayers", PhotonTargets.AllViaServer);
        }
    }
    IEnumerator WaitAndStartNew()
    {
        Debug.Log("WAIT and start new start ");

        PlayersManager.Instance.ResetAllPlayers();
        UIManager.Instance.GameView.GameControlsView.button_sideShow.interactable = false;
        // This advances to the next taken seat. For example, from 7 with seat 0 empty and seat 1
        // taken, it goes 7 → 0 → 1. The loop ends only when some seat is taken.
        while (true)
        {
            startingTurnIndex = (startingTurnIndex + 1) % 8;
            if (SeatsManager.Instance.IsSeatTaken(startingTurnIndex))
            {
                break;
            }
        }

        NetworkManager.Instance.photonView.RPC("SetStartingPlayerTurn", PhotonTargets.AllViaServer, startingTurnIndex);

        yield return new WaitForSeconds(3.5f);
        ShowDealerAnnouncement("Starting new Round...");

        for (int i = 0; i < SeatsManager.Instance.AllSeats.Length; i++)
        {
            PlayersManager.Instance.allPlayers[i].info.SetPreviousMoveText("-");
            PlayersManager.Instance.allPlayers[i].info.SetBlindStatusText("Blind");
        }

        currentTurnIndex = startingTurnIndex;
        ResetAllPots();
        PlayersManager.Instance.DeactivateAllDisplaySprites();
        StopWinnerEffects();
        // The lap counters and their reference seats go back to zero, so the three-lap rules start
        // over.
        roundSinceFirstPlayerToUnblind = 0;
        roundWithAllPlayersSeen = 0;
        indexToCalculate3RoundsFrom = 0;
        indexToCalculate3RoundsFrom_sideShow = 0;
        is1stPlayerHasSeenCards = false;
        PlayersManager.Instance.list_playersInvolvedInSideShow.Clear();
        yield return new WaitForSeconds(4f);

        // A local player with chips at or below the boot amount is stood up before the next table
        // setup.
        if (MyManager.Instance.TotalChips1 <= bootAmount)
        {
            UIManager.Instance.GameView.OnStandupClicked(-1);
        }
        Debug.Log("WAIT and start new stop");

        HideDealerAnnouncement();
        // Setup runs again, and the round cycle repeats.
        InitializeTable();
    }
}
