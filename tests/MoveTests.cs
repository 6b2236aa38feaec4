using System.Linq;
using Firebase.Database;
using Xunit;

public class MoveTests : Table
{
    static object Saved(string key)
    {
        return FirebaseDatabase.DefaultInstance.RootReference.Child("users/alice/" + key).GetValueAsync().Result.Value;
    }

    [Fact]
    public void SeeingCardsTurnsThemFaceUpAndShowsTheChaalControls()
    {
        Start();
        SitWithBots();
        Assert.True(RunUntil(MyTurn));
        Assert.Contains("blind: [button]", Screen);
        Do("see");
        Run(0.5f);
        for (int i = 0; i < 3; i++) Assert.Equal(Seat(3).cardsInHand[i].sprite_frontSide, UIManager.Instance.GameView.image_myCards[i].sprite);
        Assert.Equal("Seen", Seat(3).info.text_blindStatus.text);
        Assert.False(Seat(3).isBlind);
        Assert.DoesNotContain("see:", Screen);
        Assert.DoesNotContain("blind:", Screen);
        Assert.Contains("chaal: [button]", Screen);
    }

    [Fact]
    public void BlindAndChaalStakesDoubleAndReturnAndArePaidIntoThePot()
    {
        Start();
        SitWithBots();
        Assert.True(RunUntil(MyTurn));
        Assert.StartsWith("refused", scene.Do("minusblind"));
        Do("plusblind");
        Assert.Contains("blindValue: 200", Screen);
        Do("minusblind");
        Assert.Contains("blindValue: 100", Screen);
        Do("plusblind");
        int pot = GameManager.Instance.allPotsChips[0];
        float chips = MyManager.Instance.TotalChips1;
        Do("blind");
        Assert.Equal(pot + 200, GameManager.Instance.allPotsChips[0]);
        Assert.Equal(chips - 200, MyManager.Instance.TotalChips1);
        Assert.Equal((chips - 200).ToString(), Saved("blueChips"));
        Assert.Equal(400, GameManager.Instance.chaalValue);
        Assert.False(MyManager.Instance.isMyTurn());
        Assert.StartsWith("refused", scene.Do("blind"));

        Do("see");
        Assert.True(RunUntil(MyTurn));
        int stake = GameManager.Instance.chaalValue;
        Do("pluschaal");
        Assert.Contains("chaalValue: " + stake * 2, Screen);
        Do("minuschaal");
        Assert.Contains("chaalValue: " + stake, Screen);
        pot = GameManager.Instance.allPotsChips[0];
        chips = MyManager.Instance.TotalChips1;
        Do("chaal");
        Assert.Equal(pot + stake, GameManager.Instance.allPotsChips[0]);
        Assert.Equal(chips - stake, MyManager.Instance.TotalChips1);
        Assert.False(MyManager.Instance.isMyTurn());
    }

    [Fact]
    public void PackingLeavesThePotToTheLastPlayerIn()
    {
        Start();
        SitWithBots();
        Assert.True(RunUntil(MyTurn));
        Do("pack");
        Assert.True(Seat(3).isPacked);
        Assert.True(RunUntil(() => GameManager.Instance.Textmesh_announcement.text.EndsWith(" Wins"), 120));
        Assert.Equal(0, GameManager.Instance.GetChipsInAllPots());
        Assert.Equal("1", Saved("gamesPlayed"));
        Assert.Equal("0", Saved("gamesWon"));
    }

    [Fact]
    public void ShowComparesTheLastTwoHandsAndTheBestTakesThePot()
    {
        Start();
        SitWithBots();
        Assert.True(PlayUntil(() => PlayersManager.Instance.PlayersNotPacked() == 2));
        Assert.DoesNotContain("sideshow:", Screen);
        Give(3, "AS AH AD");
        int other = Enumerable.Range(0, 8).First(i => i != 3 && !Seat(i).isPacked);
        Give(other, "2S 3H 5D");
        float chips = MyManager.Instance.TotalChips1;
        int stake = GameManager.Instance.chaalValue;
        int pot = GameManager.Instance.GetChipsInAllPots() + stake;
        int played = int.Parse((string)Saved("gamesPlayed"));
        int won = int.Parse((string)Saved("gamesWon"));
        Do("show");
        Assert.True(Seat(3).gameObject_displayCards.activeSelf && Seat(other).gameObject_displayCards.activeSelf);
        Assert.Equal(chips - stake + pot, MyManager.Instance.TotalChips1);
        Assert.Equal(0, GameManager.Instance.GetChipsInAllPots());
        Run(2.5f);
        Assert.Equal("Alice Wins", GameManager.Instance.Textmesh_announcement.text);
        Assert.Equal((played + 1).ToString(), Saved("gamesPlayed"));
        Assert.Equal((won + 1).ToString(), Saved("gamesWon"));
        Assert.Equal(MyManager.Instance.TotalChips1.ToString(), Saved("blueChips"));
        Assert.True(RunUntil(() => GameManager.Instance.isRoundStarted && GameManager.Instance.allPotsChips[0] == 300, 30));
    }

    [Fact]
    public void SideShowPacksTheWeakerOfMeAndThePreviousPlayer()
    {
        Start(seed: 3);
        SitWithBots();
        Assert.True(PlayUntil(() => UIManager.Instance.GameView.GameControlsView.button_sideShow.interactable && PlayersManager.Instance.PlayersNotPacked() == 3));
        Assert.Contains("sideshow: [button]", Screen);
        int previous = Enumerable.Range(1, 7).Select(i => (3 - i + 8) % 8).First(i => !Seat(i).isPacked);
        Give(3, "AS AH AD");
        Give(previous, "2S 3H 5D");
        Do("sideshow");
        Run(2);
        Assert.Equal("Alice won the Side Show", GameManager.Instance.Textmesh_announcement.text);
        Assert.False(Seat(previous).isPacked);
        Run(1.5f);
        Assert.True(Seat(previous).isPacked);
        Assert.False(Seat(3).isPacked);
    }

    [Fact]
    public void AllInSplitsThePotsSoEachGoesToTheBestHandEntitledToIt()
    {
        FirebaseDatabase.DefaultInstance.RootReference.Child("users/alice/blueChips").SetValueAsync("350");
        Start();
        SitWithBots();
        Assert.True(PlayUntil(() => MyManager.Instance.TotalChips1 < GameManager.Instance.baseChaalValue));
        if (Seat(3).isBlind) Do("see");
        float allIn = MyManager.Instance.TotalChips1;
        Assert.Contains("chaalValue: " + allIn, Screen);
        Assert.Contains("pluschaal: [button (disabled)]", Screen);
        Give(3, "AS AH AD");
        scene.Do("chaal");
        Assert.Equal(0, MyManager.Instance.TotalChips1);
        Assert.True(RunUntil(() => GameManager.Instance.Textmesh_announcement.text.EndsWith("Wins"), 120));
        Assert.True(Seat(3).isAllIn);
        Assert.Equal(1, GameManager.Instance.currentPotIndex);
        Assert.True(int.Parse(GameManager.Instance.textMesh_chipsInPot[1].text) > 0);
        Assert.Equal(float.Parse(GameManager.Instance.textMesh_chipsInPot[0].text), MyManager.Instance.TotalChips1);
        Assert.Equal(0, GameManager.Instance.GetChipsInAllPots());
    }

    [Fact]
    public void StandingUpFreesTheSeatAndReturnsToTheMenuAndJoiningAgainWorks()
    {
        Start();
        SitWithBots();
        Do("menu");
        Do("standup");
        Assert.Null(PhotonNetwork.room);
        Assert.True(Seat(3).isPacked);
        Assert.False(SeatsManager.Instance.IsSeatTaken(3));
        Assert.True(SoundManager.Instance.bgMusic.isPlaying);
        Assert.Contains("join: [button]", Screen);
        Assert.DoesNotContain("roomCode", Screen);
        Run(5);
        Do("join");
        Assert.NotNull(PhotonNetwork.room);
        Assert.Contains("seat 3: [button]", Screen);
        Do("seat 3");
        Assert.True(RunUntil(() => SeatsManager.Instance.GetNumberOfSeatTaken() == 3, 10));
    }

    [Fact]
    public void APlayerWithoutMoreChipsThanTheBootIsStoodUpBeforeTheRound()
    {
        FirebaseDatabase.DefaultInstance.RootReference.Child("users/alice/blueChips").SetValueAsync("100");
        Start();
        Do("join");
        Do("seat 3");
        Assert.True(RunUntil(() => UIManager.Instance.MainMenuView.activeSelf, 20));
        Assert.Null(PhotonNetwork.room);
        Assert.Equal(100, MyManager.Instance.TotalChips1);
        Run(5);
        Assert.Contains("join: [button]", Screen);
    }

    [Fact]
    public void PrivateTableWinningsPayATenPercentFeeFromRedChips()
    {
        Start(isPrivate: true);
        Do("create");
        MyManager.Instance.ChangeMyChips(1000);
        Assert.Equal(20900, MyManager.Instance.TotalChips1);
        Assert.Equal("20900", Saved("redChips"));
        Assert.Equal("50000", Saved("blueChips"));
    }
}
