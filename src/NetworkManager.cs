/*
 * Connects to Photon, finds or creates a room that matches the chosen match type and boot value,
 * and then keeps every client's table in step through RPCs for seating, bots, betting, pots and
 * the showdown. Room callbacks seat the local player and hand control to the seat, player and game
 * managers. Most RPC handlers run on every client and then read and write the shared singletons
 * (GameManager, PlayersManager, SeatsManager, CardsManager, ChipsManager), so all clients must
 * receive them in the same order. The master client is the one that starts rounds, adds bots and
 * broadcasts values that every client must agree on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NetworkManager : Photon.PunBehaviour
{
    /// <summary>
    /// Singleton handle set in Awake; if several instances wake up, the last one to run Awake wins.
    /// </summary>
    public static NetworkManager Instance;

    /// <summary>
    /// Written into the room properties and used as a filter for random joins, so only rooms with
    /// the same value can be matched.
    /// </summary>
    public string matchType;
    /// <summary>
    /// Kept as a string because it travels in the room properties, but OnJoinedRoom parses it with
    /// int.Parse, so it must hold digits only.
    /// </summary>
    public string bootValue;
    /// <summary>
    /// Digit alphabet for random room names; Random.Range(0, 10) never returns 10, so every index
    /// is valid.
    /// </summary>
    string numericValues = "0123456789";
    /// <summary>
    /// Set by Blind or Chaal when an all-in shortfall cannot yet be split off the current pot; a
    /// later Blind or Chaal then moves its whole bet into a new pot and clears the flag.
    /// </summary>
    bool isCreateNewPot;
    /// <summary>
    /// Holds the name of the last room this client created; JoinPrivateRoom takes its own parameter
    /// and does not update this field.
    /// </summary>
    public string roomName = string.Empty;
    /// <summary>
    /// Display names for bots; WaitAndAddBots draws two of them independently, so both bots can get
    /// the same name.
    /// </summary>
    public string[] botnames = new string[]{
        "Abha",
        "Abhilasha",
        "Adhita",
        "Adita",
        "Aditi",
        "Aishwarya",
        "Akanksha",
        "Amala",
        "Amba",
        "Amita",
        "Amrita",
        "Ananda",
        "Anandi",
        "Anandita",
        "Santa",
        "Anantee",
        "Anantha",
        "Anila",
        "Anima",
        "Anjali",
        "Ankita",
        "Antrija",
        "Anuja",
        "Anupama",
        "Aparajita",
        "Appassamy",
        "Aradhana",
        "Archana",
        "Arundhati",
        "Arya",
        "Asha",
        "Avani",
        "Avanti",
        "Bagavathy",
        "Bakula",
        "Bala",
        "Bhavana",
        "Bhavani",
        "Brinda",
        "Candravali",
        "Carliaye",
        "Carma",
        "Chanda",
        "Chandana",
        "Chandi",
        "Chandra",
        "Chandrakanta",
        "Chatrapatty",
        "Chetana",
        "Chitra",
        "Dalini",
        "Damayandi",
        "Damayanti",
        "Darshana",
        "Daya",
        "Deepali",
        "Deepti",
        "Devaki",
        "Devi",
        "Devika",
        "Dipa",
        "Dipali",
        "Dipika",
        "Dipti",
        "Diti",
        "Divya",
        "Dourgavati",
        "Draupadi",
        "Drishti",
        "Durga",
        "Esha",
        "Gauri",
        "Gayatri",
        "Geeta",
        "Gita",
        "Gitika",
        "Godavari",
        "Gomati",
        "Gopi",
        "Gopika",
        "Gowri",
        "Hamsa",
        "Ila",
        "Ilanila",
        "Inderjit",
        "Indira",
        "Indrani",
        "Indu",
        "Jarita",
        "Jaswinder",
        "Jaya",
        "Jayani",
        "Jayanti",
        "Jayashri",
        "Jyoti",
        "Jyotsana",
        "Jyotsna",
        "Kajal",
        "Kala",
        "Kali",
        "Kalika",
        "Kalinda",
        "Kalpana",
        "KalyanaShraddhâ",
        "Kalyani",
        "Kamala",
        "Kamini",
        "Kanaman",
        "Kanchana",
        "Kanilja",
        "Kanta",
        "Kanti",
        "KanyaKoumari",
        "Karishma",
        "Kariyamna",
        "Karlaye",
        "Karliaye",
        "Karuna",
        "Kashi",
        "Kasi",
        "Kaur",
        "Kausalya",
        "Kaveri",
        "Kavita",
        "Keshava",
        "Kevala",
        "Kiran",
        "Kirti",
        "Kirtida",
        "Kishori",
        "Komathy",
        "Koumari",
        "Kshitija",
        "Kumari",
        "Kunti",
        "Ladha",
        "Laïli",
        "Lajili",
        "Lakshmi",
        "Lalita",
        "Lalitha",
        "Lallida",
        "Lata",
        "Lavanya",
        "Laxmi",
        "Leela",
        "Leka",
        "Lila",
        "Lilavady",
        "Lilavati",
        "Lochana",
        "Lutchmayah",
        "Madhavi",
        "Madhu",
        "Madhur",
        "Madhuri",
        "Madhurya",
        "Mala",
        "Malati",
        "Malini",
        "Mandeep",
        "Manisha",
        "Manjika",
        "Manju",
        "Manjula",
        "Manjusha",
        "Maya",
        "Meena",
        "Meera",
        "Minakshi",
        "Minali",
        "Minatchy",
        "Mira",
        "Mohana",
        "Mohini",
        "Mridula",
        "Mukta",
        "Nalini",
        "Nandini",
        "Nandita",
        "Naouman",
        "Neela",
        "Neelam",
        "Neha",
        "Nidrâ",
        "Nikhila",
        "Nila",
        "Nilam",
        "Nilima",
        "Nirmala",
        "Nirupama",
        "Nisha",
        "Nithya",
        "Nitia",
        "Nitika",
        "Nitya",
        "Abhay",
        "Adesh",
        "Adhik",
        "Aditya",
        "Agni",
        "Ajay",
        "Ajeet",
        "Ajit",
        "Ajith",
        "Akash",
        "Akhil",
        "Amar",
        "Amit",
        "Amrit",
        "Anand",
        "Ananden",
        "Anandha",
        "Anant",
        "AnantaSesa",
        "Ananth",
        "Anil",
        "Aniruddha",
        "Anish",
        "Ankur",
        "Anuj",
        "Anupam",
        "Aravind",
        "Aravinda",
        "Arjun",
        "Arjuna",
        "Arun",
        "Aruna",
        "Aseem",
        "Ashok",
        "Ashoka",
        "Avinash",
        "Baladeva",
        "Baldev",
        "Bharat",
        "Bharata",
        "Bhaskar",
        "Bhaskara",
        "Bishen",
        "Brahma",
        "Brijesh",
        "Brijesha",
        "Buddha",
        "Carpanin",
        "Chandan",
        "Chander",
        "Chandrakant",
        "Chandraradj",
        "Chanemouga",
        "Chanemougam",
        "Chetan",
        "Chiranjeevi",
        "Chiranjivi",
        "Cooldeepac",
        "Damodar",
        "Damodara",
        "Darmèsh",
        "Darshan",
        "Dayanand",
        "Dayaram",
        "Deepak",
        "De",
        "Deodan",
        "Dev",
        "Deva",
        "Devadas",
        "Devaraja",
        "Devayanne",
        "Devdan",
        "Devdas",
        "Devmani",
        "Devraj",
        "Dhananjay",
        "Dharma",
        "Dharmaradj",
        "Dhaval",
        "Dhruva",
        "Dilip",
        "Dilipa",
        "Dinesh",
        "Dipak",
        "Dipaka",
        "Divyesh",
        "Djagarajen",
        "Djayssen",
        "Djeyam",
        "Drupada",
        "Duleep",
        "Ganapati",
        "Ganesh",
        "Ganesha",
        "Gautam",
        "Gautama",
        "Geevarghese",
        "Girish",
        "Girisha",
        "Gobind",
        "Gopal",
        "Gopala",
        "Gopalkrishna",
        "Gopinath",
        "Gopinatha",
        "Gotam",
        "Gotama",
        "Govind",
        "Govinda",
        "Govinden",
        "Harendra",
        "Hari",
        "Harinder",
        "Harish",
        "Harisha",
        "Harishankar",
        "Harsha",
        "Harshad",
        "Harshal",
        "Hemachandra",
        "Ilango",
        "Inderpal",
        "Indra",
        "Indrajit",
        "Isha",
        "Ishvara",
        "Ishwari",
        "Itesh",
        "Jagannath",
        "Jagannatha",
        "Jagdish",
        "Jagjit",
        "Jai",
        "Jaidev",
        "Jayant",
        "Jayanta",
        "Jayendra",
        "Jaywant",
        "Jeetendra",
        "Jitender",
        "Jitendra",
        "Jitinder",
        "Jiva",
        "Jivan",
        "Kadivel",
        "Kadrivel",
        "Kailash",
        "Kalidas",
        "Kalidasa",
        "Kalyan",
        "Kalyana",
        "Kama",
        "Kamaradj",
        "KandaKoumarane",
        "Kapil",
        "Kapila",
        "Karan",
        "Karna",
        "Kartikeya",
        "Kavi",
        "Kesavane",
        "Kesaven",
        "Keshavan",
        "Kessavamohane",
        "Kessavaperoumal",
        "Keya",
        "Kichenin",
        "Kishan",
        "Kishen",
        "Kishor",
        "Kishore",
        "Kistna",
        "Komari",
        "Krishna",
        "Krishnaraja",
        "Krishnin",
        "Kshitij",
        "Kumar",
        "Kumara",
        "Kumaren",
        "Kunal",
        "Kunala",
        "Lakshman",
        "Lakshmana",
        "Lal",
        "Lalit",
        "Laxman",
        "Lekha",
        "Lochan",
        "Madhav",
        "Madhava",
        "Madhukar",
        "Mahavir",
        "Mahavira",
        "Mahendra",
        "Mahesh",
        "Mahesha",
        "Mahinder",
        "Mani",
        "Manickam",
        "Maninder",
        "Manish",
        "Manu",
        "Mardé",
        "Mardémoutou",
        "Mayur",
        "Mitul",
        "Mogaya",
        "Mohan",
        "Mohandas",
        "Mohinder",
        "Moryl",
        "Mounoussamy",
        "Mukesh",
        "Mukesha",
        "Mukul",
        "Murali",
        "Murugan",
        "Nagendra",
        "Nala",
        "Nanda",
        "Narayan",
        "Narayana",
        "Narayanin",
        "Narendra",
        "Narinder",
        "Nataraj",
        "Naveen",
        "Navin",
        "Nikhil",
        "Nil",
        "Ninad",
        "Niraj",
        "Nirav",
        "Nirmal",
        "Nishant",
        "Nitin",
        "Om"
    };

    /// <summary>
    /// Runs before any other method here can use Instance, and starts connecting at once, so the
    /// connection attempt begins as soon as the object loads.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        ConnectToServer();
    }

    public void ConnectToServer()
    {
        // The string is the PUN game version; only clients that pass the same value are matched
        // together.
        PhotonNetwork.ConnectUsingSettings("1");
        Debug.Log("CONNECTING TO MASTER...");
    }

    /// <summary>
    /// Builds an 8-digit random name such as "40718263" and creates a room with the current
    /// matchType and bootValue; clashes with an existing name are not checked here.
    /// </summary>
    public void CreateRoom()
    {
        char[] stringChars = new char[8];
        for (int i = 0; i < stringChars.Length; i++)
        {
            stringChars[i] = numericValues[UnityEngine.Random.Range(0, numericValues.Length)];
        }
        roomName = new string(stringChars);

        // A null lobby means the room goes into the default lobby, where JoinRoom's random join
        // can find it.
        PhotonNetwork.CreateRoom(roomName, GetRoomOptions(), null);
    }

    /// <summary>
    /// Asks Photon for a random open room whose lobby properties match both matchType and bootValue
    /// exactly.
    /// </summary>
    public void JoinRoom()
    {
        Debug.Log("JOINING RANDOM ROOM...");

        // The keys must be spelled as in GetRoomOptions, or the filter matches no room.
        ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "MatchType", matchType }, { "bootValue", bootValue } };

        // A maximum player count of 0 means no filter on room size.
        PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 0);
    }

    /// <summary>
    /// Only logs; it does not join a room, so JoinRoom or CreateRoom must be called afterwards.
    /// </summary>
    public override void OnConnectedToMaster()
    {
        Debug.Log("CONNECTED TO MASTER");
    }

    /// <summary>
    /// Handles a failed random join by creating a room itself, using a 20-digit name, so a player
    /// who finds no match becomes the first one in a new room.
    /// </summary>
    public virtual void OnPhotonRandomJoinFailed()
    {
        Debug.Log("NO ROOMS FOUND...CREATING ROOM...");
        // Uses 20 digits instead of CreateRoom's 8; the loop is otherwise the same.
        char[] stringChars = new char[20];
        for (int i = 0; i < stringChars.Length; i++)
        {
            stringChars[i] = numericValues[UnityEngine.Random.Range(0, numericValues.Length)];
        }
        roomName = new string(stringChars);

        PhotonNetwork.CreateRoom(roomName, GetRoomOptions(), null);
    }

    /// <summary>
    /// Joins a room by its exact name, which is how a private room is entered.
    /// </summary>
    public void JoinPrivateRoom(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }

    /// <summary>
    /// Sets up the local player and the table UI once this client is in a room, then shows the free
    /// seats so the player can pick one.
    /// </summary>
    public override void OnJoinedRoom()
    {
        // In a private match, only the room's creator has the right bootValue locally, so the
        // other players copy it from the room's custom properties.
        if (GameManager.Instance.isPrivateMatch && !PhotonNetwork.isMasterClient)
        {
            bootValue = PhotonNetwork.room.CustomProperties["bootValue"].ToString();
        }

        // Throws if bootValue is not a whole number, and the rest of the join setup would then be
        // skipped.
        GameManager.Instance.bootAmount = int.Parse(bootValue);

        Debug.Log("ROOM JOINED");

        if (SoundManager.Instance.bgMusic.isPlaying)
        {
            SoundManager.Instance.bgMusic.Stop();
        }

        // A seat index of -1 stands for not seated yet; OnPhotonPlayerDisconnected skips seat
        // clearing for any player whose index is still negative.
        MyManager.Instance.AddSeatIndexToCustomProperties(-1);
        MyManager.Instance.AddAvatarIndexToCustomProperties(int.Parse(DataManager.Instance.ud.avatarIndex));

        MyManager.Instance.Name = DataManager.Instance.ud.playerName;
        // Public matches use the blue chip balance and other matches the red one; the stored
        // string must parse as a float.
        MyManager.Instance.TotalChips1 = float.Parse(GameManager.Instance.isPublicMatch ? DataManager.Instance.ud.blueChips : DataManager.Instance.ud.redChips);
        MyManager.Instance.SetPlayerInfo();

        UIManager.Instance.LoadingScreen.SetActive(false);

        UIManager.Instance.GameView.gameObject.SetActive(true);

        UIManager.Instance.MainMenuView.SetActive(false);
        UIManager.Instance.MainMenuCanvas.SetActive(false);

        // Seating waits for the player's choice; FillSeat is what later marks a seat as taken.
        SeatsManager.Instance.ShowAvailableSeats();
    }

    /// <summary>
    /// Resets the local player to not seated and inactive, reopens all seats and stops game
    /// coroutines, so an old round's timers cannot run into the next room.
    /// </summary>
    public override void OnLeftRoom()
    {
        MyManager.Instance.turnIndex = -1;
        MyManager.Instance.isActive = false;

        SeatsManager.Instance.gameObject_seatsParent.SetActive(true);

        SeatsManager.Instance.EmptyAllSeats();

        // Stops every coroutine on GameManager, not only the ones for this round.
        GameManager.Instance.StopAllCoroutines();

        GameManager.Instance.StopWinnerEffects();
    }

    /// <summary>
    /// Frees the seat of a player who left, and in a public match may reseat the last remaining
    /// human so that bots can be added.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer playerLeftTheRoom)
    {
        // Casts the boxed property straight to int, so it fails if the key is missing or holds
        // another type.
        int emptiedSeatIndex = (int)playerLeftTheRoom.CustomProperties["SeatIndex"];

        Debug.Log("player OnPhotonPlayerDisconnected : " + emptiedSeatIndex);

        // A negative index is a player who never took a seat, so there is nothing to clear.
        if (emptiedSeatIndex >= 0)
        {
            Debug.Log("player emptiedSeatIndex : " + PlayersManager.Instance.allPlayers[emptiedSeatIndex].isPacked);
            EmptySeat(emptiedSeatIndex);
        }

        // Reached when only this client is left; in a public match with a seat and no bots in
        // play, the local seat is filled again so FillSeat's master branch can start the bot
        // timer.
        if (PhotonNetwork.playerList.Length == 1)
        {
            if (GameManager.Instance.isPublicMatch)
            {
                if (MyManager.Instance.turnIndex >= 0)
                {
                    if (PlayersManager.Instance.NumberOfBotsPlaying() <= 0)
                    {
                        // Called directly instead of as an RPC, so it only runs on this client.
                        FillSeat(MyManager.Instance.turnIndex, PhotonNetwork.player.ID);
                    }
                }
            }
        }

        // The deck is reset after every departure, whatever the seat or match type.
        CardsManager.Instance.ResetDeck();
    }
    /// <summary>
    /// Runs on every client, but only the new master acts, and only between rounds: a master with
    /// no seat passes the role on, and a seated master starts the next round for everyone.
    /// </summary>
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (!GameManager.Instance.isRoundStarted)
            {
                // Without a seat the master cannot take part in a round, so the role moves to the
                // next player in the room.
                if (MyManager.Instance.turnIndex == -1)
                {
                    PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
                }
                else
                {
                    // AllViaServer sends the RPC through the server to every client, the sender
                    // included, so all of them handle it in the same order.
                    photonView.RPC("WaitAndStartNewRound", PhotonTargets.AllViaServer);
                }
            }
        }
    }

    /// <summary>
    /// Builds a visible, open 8-player room whose MatchType and bootValue are both stored on the
    /// room and exposed to the lobby, which random-join filters need.
    /// </summary>
    RoomOptions GetRoomOptions()
    {
        // MaxPlayers of 8 matches the 8 seats that FillSeat and FillBotSeat count.
        RoomOptions tempRoomOptions = new RoomOptions() { IsVisible = true, IsOpen = true, MaxPlayers = 8, CustomRoomPropertiesForLobby = new string[] { "MatchType", "bootValue" } };
        // These values are read when the room is created, so matchType and bootValue must be set
        // before CreateRoom or OnPhotonRandomJoinFailed is called.
        tempRoomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "MatchType", matchType }, { "bootValue", bootValue } };
        return tempRoomOptions;
    }

    /// <summary>
    /// Moves the turn on only for clients that are active in the current round; inactive ones skip
    /// turn handling.
    /// </summary>
    void ChangeTurn()
    {
        Debug.Log("Change turn Networkmanager : " + MyManager.Instance.isActive);
        if (MyManager.Instance.isActive)
        {
            GameManager.Instance.ChangeTurn();
        }
    }

    /// <summary>
    /// RPC that seats a human: it turns the seat on, marks it as not a bot and binds the player
    /// slot to the Photon player ID, then decides whether the round can begin.
    /// </summary>
    [PunRPC]
    public void FillSeat(int indexToBeFilled, int photonId)
    {
        SeatsManager.Instance.ActivateSeat(indexToBeFilled);

        // Cleared here because the same seat slot may have been used by a bot before.
        PlayersManager.Instance.allPlayers[indexToBeFilled].isBot = false;

        PlayersManager.Instance.ActivatePlayer(indexToBeFilled, photonId);
        
        // The master alone at the table shows the waiting panel; in a public match it also starts
        // the timer that adds two bots.
        if (PhotonNetwork.isMasterClient)
        {
            if (PhotonNetwork.playerList.Length == 1)
            {
                Debug.Log("here");
                UIManager.Instance.GameView.waitingPanel.SetActive(true);
                if (GameManager.Instance.isPublicMatch)
                {
                    StartCoroutine(WaitAndAddBots());
                }
            }
        }

        // Counts taken seats across all 8 slots; the round is started only when the count is
        // exactly 2, so a third or later player joining does not start it again.
        int playersCount = 0;
        for (int i = 0; i < 8; i++)
        {
            if (SeatsManager.Instance.AllSeats[i].isTaken)
            {
                playersCount++;
            }
        }
        Debug.Log("Player joined : " + playersCount);
        // For example, the first human sits (count 1) and waits; the second sits (count 2) and the
        // master starts the round, or passes mastership on if it has no seat.
        if (playersCount == 2)
        {
            if (PhotonNetwork.isMasterClient)
            {
                if (MyManager.Instance.turnIndex == -1)
                {
                    PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
                }
                else
                {
                    photonView.RPC("WaitAndStartNewRound", PhotonTargets.AllViaServer);
                }
            }
        }
    }

    /// <summary>
    /// RPC that seats two bots at once: it marks both seats as bots, names them, gives them money,
    /// turns them on and starts the round when three seats are taken.
    /// </summary>
    [PunRPC]
    public void FillBotSeat(int indexToBeFilled1, int indexToBeFilled2, string botName1, string botName2)
    {
        SeatsManager.Instance.ActivateSeat(indexToBeFilled1);
        SeatsManager.Instance.ActivateSeat(indexToBeFilled2);

        PlayersManager.Instance.allPlayers[indexToBeFilled1].isBot = true;
        PlayersManager.Instance.allPlayers[indexToBeFilled2].isBot = true;

        PlayersManager.Instance.allPlayers[indexToBeFilled1].info.SetPlayerNameText(botName1);
        PlayersManager.Instance.allPlayers[indexToBeFilled2].info.SetPlayerNameText(botName2);

        // Each client draws its own random amount here; the values are int and the upper bound is
        // excluded, so a boot of 10 gives 100000 to 199999.
        PlayersManager.Instance.allPlayers[indexToBeFilled1].SetBotMoney(UnityEngine.Random.Range(GameManager.Instance.bootAmount * 10000, GameManager.Instance.bootAmount * 20000));
        PlayersManager.Instance.allPlayers[indexToBeFilled2].SetBotMoney(UnityEngine.Random.Range(GameManager.Instance.bootAmount * 10000, GameManager.Instance.bootAmount * 20000));

        // The master sends its own drawn amounts to everyone, so all clients overwrite their local
        // draws and show the same bot money.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("UpdateTotalChipsOfBot", PhotonTargets.AllViaServer, indexToBeFilled1, PlayersManager.Instance.allPlayers[indexToBeFilled1].GetBotMoney());
            photonView.RPC("UpdateTotalChipsOfBot", PhotonTargets.AllViaServer, indexToBeFilled2, PlayersManager.Instance.allPlayers[indexToBeFilled2].GetBotMoney());
        }

        // Bot activation happens after the money sync has been sent, so the bots start with the
        // amounts just set.
        PlayersManager.Instance.ActivateBot(indexToBeFilled1);
        PlayersManager.Instance.ActivateBot(indexToBeFilled2);

        int playersCount = 0;
        for (int i = 0; i < 8; i++)
        {
            if (SeatsManager.Instance.AllSeats[i].isTaken)
            {
                playersCount++;
            }
        }
        Debug.Log("Player joined : " + playersCount);
        // A count of 3 is one human and the two bots added by WaitAndAddBots, so the master starts
        // the round right away.
        if (playersCount == 3)
        {
            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("WaitAndStartNewRound", PhotonTargets.AllViaServer);
            }
        }
    }

    /// <summary>
    /// RPC that clears a seat: it reopens the seat, hides the player after a delay and packs the
    /// player if they were still in the hand.
    /// </summary>
    [PunRPC]
    public void EmptySeat(int emptiedSeatIndex)
    {
        Debug.Log(emptiedSeatIndex);
        if (emptiedSeatIndex >= 0)
        {
            SeatsManager.Instance.AllSeats[emptiedSeatIndex].isTaken = false;
            SeatsManager.Instance.AllSeats[emptiedSeatIndex].gameObject.SetActive(true);
            // The 2-second delay keeps the player visible long enough for the pack announcement
            // below to show before the slot is hidden.
            StartCoroutine(WaitAndDeactivatePlayer(emptiedSeatIndex));
            PlayersManager.Instance.allPlayers[emptiedSeatIndex].isBot = false;

            // Packed runs only while this client is active, and it may end the hand or pass the
            // turn.
            if (!PlayersManager.Instance.allPlayers[emptiedSeatIndex].isPacked)
            {
                Debug.Log("player packed");
                Packed(emptiedSeatIndex);
            }

            // When this client is the only one left, GameManager's coroutines are stopped so that
            // round timers do not go on with a single player.
            if (PhotonNetwork.playerList.Length == 1)
            {
                GameManager.Instance.StopAllCoroutines();
            }
        }
    }

    /// <summary>
    /// Hides the player slot 2 seconds later; if the seat is filled again within that time, the
    /// slot is still hidden at the end of the wait.
    /// </summary>
    IEnumerator WaitAndDeactivatePlayer(int emptiedSeatIndex)
    {
        yield return new WaitForSeconds(2f);
        PlayersManager.Instance.allPlayers[emptiedSeatIndex].gameObject.SetActive(false);
    }

    /// <summary>
    /// Same seat reset as EmptySeat, but immediate, local only, and without packing the player or
    /// stopping coroutines.
    /// </summary>
    public void EmptySeatLocally(int emptiedSeatIndex)
    {
        if (emptiedSeatIndex >= 0)
        {
            SeatsManager.Instance.AllSeats[emptiedSeatIndex].isTaken = false;
            SeatsManager.Instance.AllSeats[emptiedSeatIndex].gameObject.SetActive(true);
            PlayersManager.Instance.allPlayers[emptiedSeatIndex].gameObject.SetActive(false);
            PlayersManager.Instance.allPlayers[emptiedSeatIndex].isBot = false;
        }
    }

    /// <summary>
    /// Master-only timer: waits about 5 seconds of frame time, picks two different empty seats and
    /// fills them with bots on every client.
    /// </summary>
    IEnumerator WaitAndAddBots()
    {
        float time = 0;
        // Adds up Time.deltaTime each frame instead of using WaitForSeconds; the effect is about
        // the same 5-second wait.
        while (time < 5)
        {
            time += Time.deltaTime;
            yield return null;
        }
        int seat1Index = SeatsManager.Instance.GetRandomEmptySeatIndex();

        int seat2Index = 0;
        // Draws again until the second seat differs from the first, so both bots never share a
        // seat; it needs at least two empty seats to finish.
        while (true)
        {
            seat2Index = SeatsManager.Instance.GetRandomEmptySeatIndex();
            if (seat2Index != seat1Index)
            {
                break;
            }
        }

        // AllBufferedViaServer stores this RPC in the room, so players who join later replay the
        // bot seating with the same seats and names.
        photonView.RPC("FillBotSeat", PhotonTargets.AllBufferedViaServer, seat1Index, seat2Index, botnames[UnityEngine.Random.Range(0, botnames.Length)], botnames[UnityEngine.Random.Range(0, botnames.Length)]);
    }

    /// <summary>
    /// Shows a human's chip total read from that player's "Chips1" custom property; the boxed value
    /// must be a float or the cast throws.
    /// </summary>
    [PunRPC]
    public void UpdateTotalChipsOfPlayer(int playerIndex, int photonId)
    {
        float chips = (float)PhotonPlayer.Find(photonId).CustomProperties["Chips1"];
        PlayersManager.Instance.allPlayers[playerIndex].info.SetPlayerChipsText(chips);
    }

    /// <summary>
    /// Stores a bot's money as int, which cuts off any fraction, while the label shows the float it
    /// was given.
    /// </summary>
    [PunRPC]
    public void UpdateTotalChipsOfBot(int playerIndex, float value)
    {
        PlayersManager.Instance.allPlayers[playerIndex].SetBotMoney((int)value);
        PlayersManager.Instance.allPlayers[playerIndex].info.SetPlayerChipsText(value);
    }

    /// <summary>
    /// Only seated clients (turnIndex not -1) hide the waiting panel and begin the round countdown;
    /// spectators ignore it.
    /// </summary>
    [PunRPC]
    public void WaitAndStartNewRound()
    {
        Debug.Log(" RPC WAIT and start new round : " + MyManager.Instance.turnIndex);
        if (MyManager.Instance.turnIndex != -1)
        {
            UIManager.Instance.GameView.waitingPanel.SetActive(false);
            GameManager.Instance.WaitAndStartNewRound();
        }
    }

    /// <summary>
    /// Lets all clients record the same starting seat, which the sender chose once.
    /// </summary>
    [PunRPC]
    public void SetStartingPlayerTurn(int startingTurnIndex)
    {
        GameManager.Instance.startingTurnIndex = startingTurnIndex;
    }

    /// <summary>
    /// The card index comes with the RPC, so every client draws the same card into the same hand
    /// slot.
    /// </summary>
    [PunRPC]
    public void AssignCardToPlayer(int playerIndex, int cardInHandIndex, int assignedCardIndex)
    {
        PlayersManager.Instance.allPlayers[playerIndex].SetCardInHand(cardInHandIndex, CardsManager.Instance.DrawRandomCard(assignedCardIndex));
    }

    /// <summary>
    /// Handled only by clients active in the round.
    /// </summary>
    [PunRPC]
    public void DistributeCardsToPlayers()
    {
        if (MyManager.Instance.isActive)
        {
            GameManager.Instance.StartDistributingCards();
        }
    }

    /// <summary>
    /// Handled only by clients active in the round.
    /// </summary>
    [PunRPC]
    public void StartRound()
    {
        Debug.Log("RPC START round : " + MyManager.Instance.isActive);
        if (MyManager.Instance.isActive)
        {
            GameManager.Instance.StartRound();
        }
    }

    /// <summary>
    /// Marks a player as having seen their cards and records the turn index from which GameManager
    /// counts its rounds.
    /// </summary>
    [PunRPC]
    public void SeeCards(int playerIndex, int currentTurnIndex)
    {
        PlayersManager.Instance.allPlayers[playerIndex].isBlind = false;
        PlayersManager.Instance.allPlayers[playerIndex].info.SetBlindStatusText("Seen");

        // A count of 1 means this is the first player in the hand to see their cards, so the
        // first-seen flag and its start index are set.
        if (PlayersManager.Instance.TotalPlayerNotBlind() == 1)
        {
            GameManager.Instance.is1stPlayerHasSeenCards = true;
            GameManager.Instance.indexToCalculate3RoundsFrom = currentTurnIndex;
        }
        else
        {
            // Once every player still in the hand has seen their cards, the current turn is
            // recorded as the start index for side shows.
            if (PlayersManager.Instance.HasAllNonPackedPlayerSeenCards())
            {
                GameManager.Instance.indexToCalculate3RoundsFrom_sideShow = currentTurnIndex;
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke in Packed, so renaming it would silently stop the announcement
    /// from hiding.
    /// </summary>
    public void HideAnnouncement()
    {
        GameManager.Instance.HideDealerAnnouncement();
    }

    /// <summary>
    /// RPC for folding: it announces the pack, returns that player's cards, and either passes the
    /// turn on or, with at most one player left in the hand, pays out every pot and declares the
    /// winner.
    /// </summary>
    [PunRPC]
    public void Packed(int packedPlayerIndex)
    {
        if (MyManager.Instance.isActive)
        {
            GameManager.Instance.ShowDealerAnnouncement(PlayersManager.Instance.allPlayers[packedPlayerIndex].info.GetPlayerName() + " Packed");
            // The announcement is hidden 1.5 seconds later on this client's own timer.
            Invoke("HideAnnouncement", 1.5f);

            PlayersManager.Instance.allPlayers[packedPlayerIndex].info.SetPreviousMoveText("Packed");
            PlayersManager.Instance.PackPlayer(packedPlayerIndex);
            CardsManager.Instance.MoveAllCardsOfPlayerBackToDeck(packedPlayerIndex);

            // At most one player left in the hand ends it; otherwise the next player gets the
            // turn.
            if (PlayersManager.Instance.PlayersNotPacked() <= 1)
            {
                PlayersManager.Instance.CalculateWeightOfAllNonPackedPlayers();

                GameManager.Instance.SetTotalChipsInAllPots();

                // The last player's cards are returned too, since no show takes place.
                CardsManager.Instance.MoveAllCardsOfPlayerBackToDeck(PlayersManager.Instance.GetLastPlayerIndex());

                // Players are handled from strongest to weakest hand, and each can only collect
                // pots 0 to the pot they went all in on. For example, the winner with
                // potIndexAtAllIn 0 takes pot 0, and the next player with 1 finds pot 0 empty and
                // takes pot 1.
                for (int i = 0; i < PlayersManager.Instance.list_descendingOrderOfWeightInHand.Count; i++)
                {
                    Debug.Log(PlayersManager.Instance.list_descendingOrderOfWeightInHand[i].potIndexAtAllIn);
                    for (int j = 0; j <= PlayersManager.Instance.list_descendingOrderOfWeightInHand[i].potIndexAtAllIn; j++)
                    {
                        // Empty pots are skipped, so a pot already paid to a stronger hand is not
                        // paid again and is not counted.
                        if (GameManager.Instance.allPotsChips[j] != 0)
                        {
                            if (GameManager.Instance.isPrivateMatch)
                            {
                                // In private matches every non-empty pot paid out is counted, and
                                // the master then broadcasts the total.
                                GameManager.Instance.NumOfPotsCreated++;
                            }
                            ChipsManager.Instance.SendPotToPlayer(j, PlayersManager.Instance.list_descendingOrderOfWeightInHand[i].turnIndex);

                            if (PlayersManager.Instance.list_descendingOrderOfWeightInHand[i].turnIndex == MyManager.Instance.turnIndex)
                            {
                                MyManager.Instance.ChangeMyChips(GameManager.Instance.allPotsChips[j]);
                            }

                            GameManager.Instance.EmptyChipsInPot(j);
                        }
                    }
                }
                if (GameManager.Instance.isPrivateMatch)
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        // AllBuffered keeps the count in the room cache, so later joiners get it
                        // as well.
                        photonView.RPC("SetNumberOfPotsCreated", PhotonTargets.AllBuffered, GameManager.Instance.NumOfPotsCreated);
                    }
                }
                // Clears every pot after the payout, including any that no player was eligible
                // for.
                GameManager.Instance.EmptyChipsInAllPots();

                // The result is declared only when exactly one player remains, the round has
                // started and this client is still in a room.
                if(PlayersManager.Instance.PlayersNotPacked() == 1 && GameManager.Instance.isRoundStarted)
                {
                    if (PhotonNetwork.room != null)
                    {
                        StartCoroutine(WaitAndDeclareResult(PlayersManager.Instance.GetLastPlayerIndex()));
                    }
                }
            }
            else
            {
                // More than one player left means the hand goes on.
                ChangeTurn();
            }
        }
    }

    /// <summary>
    /// Adds a signed amount; callers pass negative values to take chips out when splitting a pot.
    /// </summary>
    [PunRPC]
    public void SetChipsInPot(int potIndex, int chipsToBeAdded)
    {
        GameManager.Instance.AddChipsInPot(potIndex, chipsToBeAdded);
    }

    /// <summary>
    /// Overwrites the local count with the master's value.
    /// </summary>
    [PunRPC]
    public void SetNumberOfPotsCreated(int numOfPotsCreated)
    {
        GameManager.Instance.NumOfPotsCreated = numOfPotsCreated;
    }

    /// <summary>
    /// Records which pot the all-in player is entitled to, moves that pot next to the player and
    /// opens the next pot for further bets.
    /// </summary>
    [PunRPC]
    public void ManagePotsWhenAllIn(int playerIndex)
    {
        // Must run before the increment below, or the player would be tied to the new pot instead
        // of the one they went all in on.
        PlayersManager.Instance.allPlayers[playerIndex].potIndexAtAllIn = GameManager.Instance.currentPotIndex;

        GameManager.Instance.SetCurrentPotPositionWhenAllIn(playerIndex);

        // The index is raised on every client that gets this RPC, so they must all get it to keep
        // their pot indices in step.
        GameManager.Instance.currentPotIndex++;
        GameManager.Instance.ActivatePot(GameManager.Instance.currentPotIndex);
    }

    /// <summary>
    /// RPC for a side show: it records both players, charges the current player the chaal value,
    /// compares the two hands and packs the loser after a short delay.
    /// </summary>
    [PunRPC]
    public void SideShow(int sideShowSenderIndex, int sideShowReceiverIndex, int allInStatus)
    {
        GameManager.Instance.ShowDealerAnnouncement(PlayersManager.Instance.allPlayers[sideShowSenderIndex].info.GetPlayerName() + " asked for Side Show");
        PlayersManager.Instance.list_playersInvolvedInSideShow.Add(PlayersManager.Instance.allPlayers[sideShowSenderIndex]);
        PlayersManager.Instance.list_playersInvolvedInSideShow.Add(PlayersManager.Instance.allPlayers[sideShowReceiverIndex]);

        if (allInStatus == 1)
        {
            // The all-in flag is put on the current-turn player, not directly on the sender index.
            PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].isAllIn = true;
        }

        PlayersManager.Instance.allPlayers[sideShowSenderIndex].info.SetPreviousMoveText("Side Show");

        // The current-turn player pays the current chaal value.
        ChipsManager.Instance.SendChipFromPlayerToPot(GameManager.Instance.currentTurnIndex, GameManager.Instance.chaalValue);

        PlayersManager.Instance.SetWeightInHand(sideShowSenderIndex);
        PlayersManager.Instance.SetWeightInHand(sideShowReceiverIndex);
        // The sender wins only with a strictly higher weight; a tie goes to the receiver, so the
        // sender is packed.
        if (PlayersManager.Instance.allPlayers[sideShowSenderIndex].weightInHand > PlayersManager.Instance.allPlayers[sideShowReceiverIndex].weightInHand)
        {
            StartCoroutine(WaitAndPackSideShowLoser(sideShowSenderIndex, sideShowReceiverIndex));
        }
        else
        {
            StartCoroutine(WaitAndPackSideShowLoser(sideShowReceiverIndex, sideShowSenderIndex));
        }
    }

    /// <summary>
    /// Shows the winner after 1.5 seconds and packs the loser 1.5 seconds later, so the result
    /// appears about 3 seconds after the request; Packed then decides whether the hand ends.
    /// </summary>
    IEnumerator WaitAndPackSideShowLoser(int winnerIndex, int loserIndex)
    {
        yield return new WaitForSeconds(1.5f);
        GameManager.Instance.ShowDealerAnnouncement(PlayersManager.Instance.allPlayers[winnerIndex].info.GetPlayerName() + " won the Side Show");
        yield return new WaitForSeconds(1.5f);
        Packed(loserIndex);
    }

    /// <summary>
    /// RPC for the final showdown: it charges the current player, shows every remaining hand, pays
    /// out pots from strongest hand down and declares the strongest hand the winner.
    /// </summary>
    [PunRPC]
    public void Show()
    {
        if (MyManager.Instance.isActive)
        {
            GameManager.Instance.ShowDealerAnnouncement(PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].info.GetPlayerName() + " asked for Show");

            PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].info.SetPreviousMoveText("Show");

            // The show costs the player whose turn it is the current chaal value.
            ChipsManager.Instance.SendChipFromPlayerToPot(GameManager.Instance.currentTurnIndex, GameManager.Instance.chaalValue);

            PlayersManager.Instance.CalculateWeightOfAllNonPackedPlayers();

            PlayersManager.Instance.DisplayCardsOfAllNonPackedPlayers();

            PlayersManager.Instance.DisplayCardsOfAllSideShowInvolvedPlayers();

            CardsManager.Instance.MoveCardsOfAllPlayersBackToDeck();

            // Pot totals are worked out before the payout loop reads allPotsChips.
            GameManager.Instance.SetTotalChipsInAllPots();

            // Same payout rule as in Packed: each player, from strongest to weakest, takes the
            // non-empty pots up to their all-in pot index.
            for (int i = 0; i < PlayersManager.Instance.list_descendingOrderOfWeightInHand.Count; i++)
            {
                Debug.Log(PlayersManager.Instance.list_descendingOrderOfWeightInHand[i].potIndexAtAllIn);
                for (int j = 0; j <= PlayersManager.Instance.list_descendingOrderOfWeightInHand[i].potIndexAtAllIn; j++)
                {
                    if (GameManager.Instance.allPotsChips[j] != 0)
                    {
                        if (GameManager.Instance.isPrivateMatch)
                        {
                            GameManager.Instance.NumOfPotsCreated++;
                        }
                        ChipsManager.Instance.SendPotToPlayer(j, PlayersManager.Instance.list_descendingOrderOfWeightInHand[i].turnIndex);

                        if (PlayersManager.Instance.list_descendingOrderOfWeightInHand[i].turnIndex == MyManager.Instance.turnIndex)
                        {
                            MyManager.Instance.ChangeMyChips(GameManager.Instance.allPotsChips[j]);
                        }

                        GameManager.Instance.EmptyChipsInPot(j);
                    }
                }
            }
            if (GameManager.Instance.isPrivateMatch)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    photonView.RPC("SetNumberOfPotsCreated", PhotonTargets.AllBuffered, GameManager.Instance.NumOfPotsCreated);
                }
            }

            // The winner is the first entry of the descending weight list; it must not be empty
            // here.
            StartCoroutine(WaitAndDeclareResult(PlayersManager.Instance.list_descendingOrderOfWeightInHand[0].turnIndex));
        }
    }

    /// <summary>
    /// Plays sound 2, then waits 2 seconds before GameManager declares the result, so the shown
    /// cards stay on screen first.
    /// </summary>
    IEnumerator WaitAndDeclareResult(int index)
    {
        SoundManager.Instance.PlaySound(2);

        yield return new WaitForSeconds(2f);
        GameManager.Instance.DeclareResult(index);
    }

    /// <summary>
    /// Marks the current-turn player as all in first, then handles the bet like a normal blind.
    /// </summary>
    [PunRPC]
    public void BlindAllIn(int blindPlayedValue)
    {
        PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].isAllIn = true;
        BlindPlayed(blindPlayedValue);
    }

    /// <summary>
    /// RPC for a blind bet: it announces it, sends chips from the current player, sets blind and
    /// chaal from the amount and passes the turn; unlike Blind it does not call AddChipsInPot.
    /// </summary>
    [PunRPC]
    public void BlindPlayed(int blindPlayedValue)
    {
        Debug.Log("Blind Played : " + MyManager.Instance.isActive);
        if (MyManager.Instance.isActive)
        {
            SoundManager.Instance.PlaySound(1);

            GameManager.Instance.ShowDealerAnnouncement(PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].info.GetPlayerName() + " played Blind");

            PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].info.SetPreviousMoveText(blindPlayedValue + "");

            // The current-turn player pays the blind amount.
            ChipsManager.Instance.SendChipFromPlayerToPot(GameManager.Instance.currentTurnIndex, blindPlayedValue);

            GameManager.Instance.SetBlindValueAndChaalValue(blindPlayedValue);
            UIManager.Instance.GameView.GameControlsView.SetBlindValueText();
            UIManager.Instance.GameView.GameControlsView.SetChaalValueText();

            ChangeTurn();
        }
    }

    /// <summary>
    /// RPC for a blind bet that also updates pot totals and splits off side pots when the player
    /// goes all in for less than the base blind.
    /// </summary>
    [PunRPC]
    public void Blind(int blindPlayedValue, bool isCurrentPlayerAllIn)
    {
        if (MyManager.Instance.isActive)
        {
            SoundManager.Instance.PlaySound(1);

            GameManager.Instance.ShowDealerAnnouncement(PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].info.GetPlayerName() + " played Blind");
            // The bet goes into the current pot first; an all-in shortfall is moved out of it
            // below.
            GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, blindPlayedValue);

            PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].info.SetPreviousMoveText(blindPlayedValue + "");

            ChipsManager.Instance.SendChipFromPlayerToPot(GameManager.Instance.currentTurnIndex, blindPlayedValue);

            if (isCurrentPlayerAllIn)
            {
                PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].potIndexAtAllIn = GameManager.Instance.currentPotIndex;
                PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].isAllIn = true;
                // The shortfall between the base blind and what the all-in player could pay; for
                // example, a base of 100 and a bet of 60 give 40.
                float currentPlusValue = GameManager.Instance.baseBlindValue - blindPlayedValue;
                if (currentPlusValue > 0)
                {
                    // The split happens only if the current pot stays above zero after taking the
                    // shortfall out; with 40 to move and 150 in the pot, 40 moves to a new pot and
                    // 110 stays.
                    if (GameManager.Instance.allPotsChips[GameManager.Instance.currentPotIndex] - currentPlusValue > 0)
                    {
                        GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, (int)-currentPlusValue);
                        GameManager.Instance.transform_allPots[GameManager.Instance.currentPotIndex].position = PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].transform_sidePot.position;

                        GameManager.Instance.currentPotIndex++;
                        GameManager.Instance.ActivatePot(GameManager.Instance.currentPotIndex);

                        GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, (int)currentPlusValue);
                    }
                    else
                    {
                        // The pot cannot cover the shortfall yet, so the next bet does the split
                        // instead.
                        isCreateNewPot = true;
                    }
                }
                else
                {
                    // The all-in matched the base blind; if a split is pending, this whole bet is
                    // moved into a new pot.
                    if (isCreateNewPot)
                    {
                        isCreateNewPot = false;
                        GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, -blindPlayedValue);
                        GameManager.Instance.transform_allPots[GameManager.Instance.currentPotIndex].position = PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].transform_sidePot.position;

                        GameManager.Instance.currentPotIndex += 1;
                        GameManager.Instance.ActivatePot(GameManager.Instance.currentPotIndex);

                        GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, blindPlayedValue);
                    }
                    // Blind and chaal are updated from the bet only when there was no shortfall; a
                    // short all-in leaves them as they were.
                    GameManager.Instance.SetBlindValueAndChaalValue(blindPlayedValue);

                    UIManager.Instance.GameView.GameControlsView.SetBlindValueText();
                    UIManager.Instance.GameView.GameControlsView.SetChaalValueText();
                }

                // If only one player is left who has not packed and is not all in, nobody else can
                // bet, so the hand goes to a show.
                if (PlayersManager.Instance.TotalPlayersNotPackedAndNotAllIn() == 1)
                {
                    Show();
                }
                else
                {
                    ChangeTurn();
                }
            }
            else
            {
                // A normal blind settles any pending split by moving this bet into a new pot, then
                // passes the turn.
                if (isCreateNewPot)
                {
                    isCreateNewPot = false;
                    GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, -blindPlayedValue);
                    GameManager.Instance.transform_allPots[GameManager.Instance.currentPotIndex].position = PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].transform_sidePot.position;

                    GameManager.Instance.currentPotIndex += 1;
                    GameManager.Instance.ActivatePot(GameManager.Instance.currentPotIndex);

                    GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, blindPlayedValue);
                }
                GameManager.Instance.SetBlindValueAndChaalValue(blindPlayedValue);
                UIManager.Instance.GameView.GameControlsView.SetBlindValueText();
                UIManager.Instance.GameView.GameControlsView.SetChaalValueText();

                ChangeTurn();
            }
        }
    }

    /// <summary>
    /// RPC for a chaal bet, with the same pot and side-pot handling as Blind but checked against
    /// the base chaal value.
    /// </summary>
    [PunRPC]
    public void Chaal(int chaalPlayedValue, bool isCurrentPlayerAllIn)
    {
        if (MyManager.Instance.isActive)
        {
            SoundManager.Instance.PlaySound(1);

            GameManager.Instance.ShowDealerAnnouncement(PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].info.GetPlayerName() + " played Chaal");

            GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, chaalPlayedValue);

            PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].info.SetPreviousMoveText(chaalPlayedValue + "");

            ChipsManager.Instance.SendChipFromPlayerToPot(GameManager.Instance.currentTurnIndex, chaalPlayedValue);

            if (isCurrentPlayerAllIn)
            {
                PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].potIndexAtAllIn = GameManager.Instance.currentPotIndex;
                PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].isAllIn = true;

                // Shortfall against the base chaal; for example, a base of 200 and an all-in of
                // 120 give 80 to move to a new pot.
                float currentPlusValue = GameManager.Instance.baseChaalValue - chaalPlayedValue;
                if (currentPlusValue > 0)
                {
                    if (GameManager.Instance.allPotsChips[GameManager.Instance.currentPotIndex] - currentPlusValue > 0)
                    {
                        GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, (int)-currentPlusValue);
                        GameManager.Instance.transform_allPots[GameManager.Instance.currentPotIndex].position = PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].transform_sidePot.position;

                        GameManager.Instance.currentPotIndex++;
                        GameManager.Instance.ActivatePot(GameManager.Instance.currentPotIndex);

                        GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, (int)currentPlusValue);
                    }
                    else
                    {
                        isCreateNewPot = true;
                    }
                }
                else
                {
                    if (isCreateNewPot)
                    {
                        isCreateNewPot = false;
                        GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, -chaalPlayedValue);
                        GameManager.Instance.transform_allPots[GameManager.Instance.currentPotIndex].position = PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].transform_sidePot.position;

                        GameManager.Instance.currentPotIndex += 1;
                        GameManager.Instance.ActivatePot(GameManager.Instance.currentPotIndex);

                        GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, chaalPlayedValue);
                    }
                    // Blind is set to half the chaal with integer division, so a chaal of 25 gives
                    // a blind of 12.
                    GameManager.Instance.SetBlindValueAndChaalValue(chaalPlayedValue / 2);

                    UIManager.Instance.GameView.GameControlsView.SetBlindValueText();
                    UIManager.Instance.GameView.GameControlsView.SetChaalValueText();
                }

                // If no other player can still bet, the hand goes to a show instead of passing the
                // turn.
                if (PlayersManager.Instance.TotalPlayersNotPackedAndNotAllIn() == 1)
                {
                    Show();
                }
                else
                {
                    ChangeTurn();
                }
            }
            else
            {
                if (isCreateNewPot)
                {
                    isCreateNewPot = false;
                    GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, -chaalPlayedValue);
                    GameManager.Instance.transform_allPots[GameManager.Instance.currentPotIndex].position = PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].transform_sidePot.position;

                    GameManager.Instance.currentPotIndex += 1;
                    GameManager.Instance.ActivatePot(GameManager.Instance.currentPotIndex);

                    GameManager.Instance.AddChipsInPot(GameManager.Instance.currentPotIndex, chaalPlayedValue);
                }
                GameManager.Instance.SetBlindValueAndChaalValue(chaalPlayedValue / 2);

                UIManager.Instance.GameView.GameControlsView.SetBlindValueText();
                UIManager.Instance.GameView.GameControlsView.SetChaalValueText();

                ChangeTurn();
            }
        }
    }

    /// <summary>
    /// RPC for a chaal bet without pot totals or all-in handling: it announces it, sends chips,
    /// sets blind to half the chaal and passes the turn.
    /// </summary>
    [PunRPC]
    public void ChaalPlayed(int chaalPlayedValue)
    {
        if (MyManager.Instance.isActive)
        {
            GameManager.Instance.ShowDealerAnnouncement(PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].info.GetPlayerName() + " played Chaal");

            PlayersManager.Instance.allPlayers[GameManager.Instance.currentTurnIndex].info.SetPreviousMoveText(chaalPlayedValue + "");

            ChipsManager.Instance.SendChipFromPlayerToPot(GameManager.Instance.currentTurnIndex, chaalPlayedValue);

            // Integer division: a chaal of 50 sets the blind to 25.
            GameManager.Instance.SetBlindValueAndChaalValue(chaalPlayedValue / 2);

            UIManager.Instance.GameView.GameControlsView.SetBlindValueText();
            UIManager.Instance.GameView.GameControlsView.SetChaalValueText();

            ChangeTurn();
        }
    }

    /// <summary>
    /// Logs a 10-second countdown, one step per second, after which the master tells every client
    /// to start the round.
    /// </summary>
    IEnumerator WaitForOtherPlayersAndStartGame()
    {
        float time = 10;
        while (time > 0)
        {
            Debug.Log("Game Starting in...." + time);
            yield return new WaitForSeconds(1);
            time -= 1;
        }
        // Only the master sends the RPC, so the round starts once even though the countdown may
        // run on several clients.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("StartRound", PhotonTargets.AllViaServer);
        }
    }
}
