/*
 * Creates the game's objects in code, fills the fields the game's components read, and wires each
 * clickable control to a game handler, then turns typed commands into those controls' clicks.
 * Build calls BuildScene once, and BuildScene makes the managers as root objects, the main menu
 * with its hidden side screens, and a hidden game view with eight seats, players, pots and chips
 * and a 52-card deck. Each Control call files its button in the controls map under its command
 * text, the name Do matches a command against. Do clicks only a button that is active in the
 * hierarchy and interactable, so what can be typed follows what the game shows and enables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene as the Unity scene holds it: the managers, the main menu, the game view
/// with its 8 seats and players, the deck and the controls, with the inspector values set and each
/// button wired to its handler. Do() turns a typed command into the click of its control.
/// </summary>
public class TableScene
{
    /// <summary>
    /// Maps command text to button. Every command registered below is distinct, so no entry
    /// replaces another; seat and pick buttons differ by their first word.
    /// </summary>
    readonly Dictionary<string, Button> controls = new Dictionary<string, Button>();
    /// <summary>
    /// Kept apart from controls because amount sets a value instead of clicking. The slider sits in
    /// the BuyTokens panel, which starts hidden, so amount is refused until tokens shows the panel.
    /// </summary>
    Slider slider_amount;
    /// <summary>
    /// Set by "code X" in Do and read by the code button's handler only when it is clicked, so a
    /// bare "code" reuses the last code typed.
    /// </summary>
    string typedRoomCode = string.Empty;

    public static TableScene Build(string user, bool isPrivate, int bootValue)
    {
        TableScene scene = new TableScene();
        scene.BuildScene(user, isPrivate, bootValue);
        return scene;
    }

    /// <summary>
    /// A null parent makes a root object. A false active flag builds the object hidden, so the game
    /// must show it before any control beneath it can be typed.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        // Parenting comes before the active flag. A child made active under a hidden parent is
        // still not active in the hierarchy, which is what Do tests.
        gameObject.transform.parent = parent;
        gameObject.SetActive(active);
        return gameObject;
    }

    static T Make<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The command doubles as the object's name, and the handler is assigned rather than added, so
    /// each button runs exactly one handler.
    /// </summary>
    Button Control(string command, Transform parent, Action onClick)
    {
        Button button = Make<Button>(command, parent);
        button.onClick = onClick;
        controls[command] = button;
        return button;
    }

    void BuildScene(string user, bool isPrivate, int bootValue)
    {
        // managers
        DataManager dataManager = Make<DataManager>("DataManager", null);
        dataManager.ud = new UserData();
        // The user given on the command line becomes the key under users/ that FirebaseManager
        // loads and saves.
        Make<FirebaseManager>("FirebaseManager", null).userId = user;
        StaticObjects staticObjects = Make<StaticObjects>("StaticObjects", null);
        // Six icons give six pick controls below, pick 0 to pick 5.
        staticObjects.avatarIcons = new Sprite[6];
        for (int i = 0; i < staticObjects.avatarIcons.Length; i++) staticObjects.avatarIcons[i] = new Sprite { name = "avatar" + i };
        SoundManager soundManager = Make<SoundManager>("SoundManager", null);
        soundManager.bgMusic = soundManager.gameObject.AddComponent<AudioSource>();
        soundManager.soundEffects = soundManager.gameObject.AddComponent<AudioSource>();
        // PlaySound indexes this array, so it accepts sound indexes 0 to 8.
        soundManager.clips = new AudioClip[9];
        for (int i = 0; i < soundManager.clips.Length; i++) soundManager.clips[i] = new AudioClip { name = "sound" + i };
        MyManager myManager = Make<MyManager>("MyManager", null);
        myManager.turnIndex = -1;
        GameManager gameManager = Make<GameManager>("GameManager", null);
        gameManager.isPublicMatch = !isPrivate;
        gameManager.isPrivateMatch = isPrivate;
        PlayersManager playersManager = Make<PlayersManager>("PlayersManager", null);
        playersManager.jokerWeights = new int[3];
        playersManager.list_descendingOrderOfWeightInHand = new List<Player>();
        playersManager.list_playersInvolvedInSideShow = new List<Player>();
        SeatsManager seatsManager = Make<SeatsManager>("SeatsManager", null);
        CardsManager cardsManager = Make<CardsManager>("CardsManager", null);
        ChipsManager chipsManager = Make<ChipsManager>("ChipsManager", null);
        NetworkManager networkManager = Make<NetworkManager>("NetworkManager", null);
        // This is the scene's only PhotonView, so RPCs that arrive from the server run on the
        // [PunRPC] methods of NetworkManager's object.
        networkManager.gameObject.AddComponent<PhotonView>();
        networkManager.matchType = isPrivate ? "Private" : "Public";
        networkManager.bootValue = bootValue.ToString();
        UIManager uiManager = Make<UIManager>("UIManager", null);

        // the main menu
        uiManager.MainMenuCanvas = Make("MainMenuCanvas", null);
        uiManager.MainMenuView = Make("MainMenuView", uiManager.MainMenuCanvas.transform);
        uiManager.HomeView = uiManager.MainMenuView.AddComponent<HomeView>();
        Transform mainMenu = uiManager.MainMenuView.transform;
        // Lets look show the table kind and the stake, e.g. "Teen Patti - public table, boot 100"
        // when no options are given.
        Label("title", mainMenu, "Teen Patti - " + (isPrivate ? "private table" : "public table") + ", boot " + bootValue);
        Image mainMenuAvatar = Make<Image>("mainMenuAvatar", mainMenu);
        mainMenuAvatar.sprite = staticObjects.avatarIcons[0];
        // A private table offers only create and code, and a public one only join, so the other
        // kind's command answers unknown command.
        if (isPrivate)
        {
            Control("create", mainMenu, networkManager.CreateRoom);
            // The lambda reads typedRoomCode when clicked, not when built, so it sees the latest
            // code Do stored.
            Control("code", mainMenu, () => networkManager.JoinPrivateRoom(typedRoomCode));
        }
        else Control("join", mainMenu, uiManager.HomeView.OnJoinGameClicked);

        // Built hidden, so its pick and save controls are refused until the avatar command shows
        // it.
        AvatarSelectionScreen avatarScreen = Make<AvatarSelectionScreen>("AvatarSelectionScreen", uiManager.MainMenuCanvas.transform, false);
        avatarScreen.mainMenuAvatar = mainMenuAvatar;
        avatarScreen.avatarBg = new Image[staticObjects.avatarIcons.Length];
        for (int i = 0; i < avatarScreen.avatarBg.Length; i++)
        {
            // Copied on each pass so each lambda keeps its own number; capturing i would give
            // every pick the loop's final value, 6.
            int index = i;
            avatarScreen.avatarBg[i] = Make<Image>("avatar " + i, avatarScreen.transform);
            avatarScreen.avatarBg[i].sprite = staticObjects.avatarIcons[i];
            Control("pick " + i, avatarScreen.avatarBg[i].transform, () => avatarScreen.OnClickAvatarButton(index));
        }
        Control("save", avatarScreen.transform, avatarScreen.OnClickSave);
        Control("avatar", mainMenu, () => avatarScreen.gameObject.SetActive(true));

        BuyTokens buyTokens = Make<BuyTokens>("BuyTokens", uiManager.MainMenuCanvas.transform, false);
        buyTokens.txt_requestAmountText = Label("requestAmount", buyTokens.transform, "0");
        // The same slider is kept in Do's field and in BuyTokens, so a value set by Do is on the
        // slider that BuyTokens holds.
        slider_amount = buyTokens.sl_amount = Make<Slider>("amount", buyTokens.transform);
        slider_amount.onValueChanged = buyTokens.OnSliderValueChange;
        Control("request", buyTokens.transform, buyTokens.OnClick_RequestTokens);
        Control("tokens", mainMenu, () => buyTokens.gameObject.SetActive(true));

        uiManager.LoginView = Make("LoginView", null, false);
        uiManager.LoadingScreen = Make("LoadingScreen", null, false);
        uiManager.ConfirmDialog = Make("ConfirmDialog", null, false);
        uiManager.settingsScreen = Make<SettingsScreen>("SettingsScreen", null, false);
        uiManager.publicTableScreen = Make<PublicTablesScreen>("PublicTablesScreen", null, false);
        uiManager.errorDialog = Make("ErrorDialog", null, false);
        uiManager.txt_error_message = Label("message", uiManager.errorDialog.transform);

        // the game view
        GameView gameView = uiManager.GameView = Make<GameView>("GameView", null, false);
        Transform table = gameView.transform;
        gameView.text_roomCode = Label("roomCode", table);
        gameView.shareCode = Label("shareCode", table, "Share this code with your friends").gameObject;
        gameView.text_myChips = Label("myChips", table);
        gameView.text_turnTimer = Label("turnTimer", table);
        gameView.waitingPanel = Label("waitingPanel", table, "Waiting for other players...").gameObject;
        gameView.waitingPanel.SetActive(false);
        gameView.sprite_backSide = new Sprite { name = "back" };

        seatsManager.gameObject_seatsParent = Make("Seats", table);
        // Every per-seat array has eight slots indexed by the same seat number i, which is also
        // that player's turnIndex.
        seatsManager.AllSeats = new Seat[8];
        playersManager.allPlayers = new Player[8];
        gameManager.image_turnCountdowns = new Image[8];
        gameManager.transform_allPots = new Transform[8];
        gameManager.textMesh_chipsInPot = new TextMesh[8];
        gameManager.allPotsChips = new int[8];
        chipsManager.transform_chips = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            int index = i;
            seatsManager.AllSeats[i] = Make<Seat>("seat " + i, seatsManager.gameObject_seatsParent.transform);
            Control("seat " + i, seatsManager.AllSeats[i].transform, () => seatsManager.OnSeatClicked(index));

            Player player = playersManager.allPlayers[i] = Make<Player>("Player " + i, table, false);
            player.turnIndex = i;
            // Seats lie on an ellipse 4 wide and 3 high, 45 degrees apart: seat 0 at (4, 0), seat
            // 2 at about (0, 3), seat 4 at (-4, 0). CardsManager and ChipsManager move cards and
            // chips to these positions.
            player.transform.localPosition = new Vector3(4 * (float)Math.Cos(i * Math.PI / 4), 3 * (float)Math.Sin(i * Math.PI / 4), 0);
            player.info = player.gameObject.AddComponent<PlayerInfo>();
            player.info.sprite_Avatar = Make<Image>("avatar", player.transform);
            player.info.text_playerName = Label("name", player.transform);
            player.info.text_playerChips = Label("chips", player.transform);
            player.info.text_previousMove = Label("move", player.transform, "-");
            player.info.text_blindStatus = Label("status", player.transform, "Blind");
            gameManager.image_turnCountdowns[i] = Make<Image>("countdown", player.transform, false);
            player.gameObject_displayCards = Make("displayCards", player.transform, false);
            // Three images to match Player.cardsInHand, since SetSpritesOfDisplayCards pairs the
            // images and the cards by index.
            player.image_displayCards = new Image[3];
            for (int j = 0; j < 3; j++) player.image_displayCards[j] = Make<Image>("card " + j, player.gameObject_displayCards.transform);
            player.transform_sidePot = Make("sidePot", player.transform).transform;

            // Pots and chips hang from the table rather than the player, because ChipsManager
            // moves them between players and pots.
            gameManager.transform_allPots[i] = Make("pot " + i, table, false).transform;
            gameManager.textMesh_chipsInPot[i] = Make<TextMesh>("chips", gameManager.transform_allPots[i]);
            chipsManager.transform_chips[i] = Make("chip " + i, table, false).transform;
        }

        gameManager.transform_deck = Make("deck", table).transform;
        // Card i gets suit i / 13 and weight i % 13 + 2, so weights run from 2 to 14. Card 0 is
        // the 2 of Spades, card 12 the 14 of Spades, card 13 the 2 of Hearts and card 51 the 14 of
        // Clubs.
        string[] suits = { "Spades", "Hearts", "Diamonds", "Clubs" };
        cardsManager.allCards = new Card[52];
        for (int i = 0; i < 52; i++)
        {
            Card card = cardsManager.allCards[i] = Make<Card>("card " + i, table);
            card.card_type = suits[i / 13];
            card.card_weight = i % 13 + 2;
            card.sprite_frontSide = new Sprite { name = card.card_weight + " of " + card.card_type };
        }
        gameManager.Textmesh_announcement = Make<TextMesh>("announcement", Make("Dealer", table, false).transform);
        gameManager.particleSystem_winnerEffects = Make<ParticleSystem>("winnerEffects", table);

        gameView.gameObject_myCards = Make("myCards", table, false);
        gameView.image_myCards = new Image[3];
        for (int i = 0; i < 3; i++) gameView.image_myCards[i] = Make<Image>("my card " + i, gameView.gameObject_myCards.transform);
        // See lives inside the hidden myCards object, so it is refused until the player's cards
        // are shown.
        gameView.button_seeCards = Control("see", gameView.gameObject_myCards.transform, gameView.OnSeeCardsClicked);

        GameControlsView controlsView = gameView.GameControlsView = Make<GameControlsView>("GameControlsView", table, false);
        Transform controlsPanel = controlsView.transform;
        controlsView.button_pack = Control("pack", controlsPanel, controlsView.OnPackClicked);
        controlsView.button_sideShow = Control("sideshow", controlsPanel, controlsView.OnSideShowClicked);
        // Sideshow starts disabled, and Do answers that it is disabled until the game enables it.
        controlsView.button_sideShow.interactable = false;
        controlsView.button_show = Control("show", controlsPanel, controlsView.OnShowClicked);
        controlsView.gameObject_blindControls = Make("blindControls", controlsPanel);
        Transform blindControls = controlsView.gameObject_blindControls.transform;
        controlsView.button_minusBlind = Control("minusblind", blindControls, controlsView.OnMinusBlindClicked);
        controlsView.button_playBlind = Control("blind", blindControls, controlsView.OnBlindClicked);
        controlsView.button_plusBlind = Control("plusblind", blindControls, controlsView.OnPlusBlindClicked);
        controlsView.text_blindValue = Label("blindValue", blindControls);
        // Blind controls start active and chaal controls hidden. Once the panel shows, the blind
        // commands work and the chaal ones are refused until the game switches them.
        controlsView.gameObject_chaalControls = Make("chaalControls", controlsPanel, false);
        Transform chaalControls = controlsView.gameObject_chaalControls.transform;
        controlsView.button_minusChaal = Control("minuschaal", chaalControls, controlsView.OnMinusChaalClicked);
        controlsView.button_playChaal = Control("chaal", chaalControls, controlsView.OnChaalClicked);
        controlsView.button_plusChaal = Control("pluschaal", chaalControls, controlsView.OnPlusChaalClicked);
        controlsView.text_chaalValue = Label("chaalValue", chaalControls);

        Control("menu", table, gameView.OnClick_MenuButton);
        gameView.menuPanel = Make("menuPanel", table, false);
        Control("standup", gameView.menuPanel.transform, () => gameView.OnStandupClicked(-1));
    }

    /// <summary>Runs one typed command: the click of the control it names, or the screen for "look".</summary>
    public string Do(string command)
    {
        // Splits into at most two parts, the first word and the rest: "amount 250" gives amount
        // and 250.
        string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        if (words[0] == "look") return Engine.Render();
        // There is no return here: the code is stored and then the code button is clicked below.
        if (words[0] == "code" && words.Length == 2) typedRoomCode = words[1];
        // Sets the slider instead of clicking. A lone amount skips this block and ends as unknown
        // command.
        if (words[0] == "amount" && words.Length == 2)
        {
            if (!slider_amount.gameObject.activeInHierarchy) return "refused: the amount slider is not shown";
            // Parsed with the current culture, so "250" sets the slider to 250.
            if (!float.TryParse(words[1], out float amount)) return "refused: the amount is not a number";
            slider_amount.value = amount;
            return "ok";
        }
        // Code drops its argument to find the code button. Any other command must match a
        // registered name exactly, so "seat 3" works but "Seat 3", or "seat  3" with two spaces,
        // does not.
        string name = words[0] == "code" ? "code" : command.Trim();
        if (!controls.TryGetValue(name, out Button button)) return "unknown command: " + command;
        if (!button.gameObject.activeInHierarchy) return "refused: " + name + " is not shown";
        if (!button.interactable) return "refused: " + name + " is disabled";
        Engine.Guard(() => button.onClick());
        return "ok";
    }
}
