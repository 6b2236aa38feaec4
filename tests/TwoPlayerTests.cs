/*
 * Tests a card table played by two real players: the test process acts as Alice through the Table
 * helpers, and an OtherPlayer is sent text commands and checked by what it shows or saw on screen.
 * Each test starts the local side, seats both players, then waits for game state with RunRealTime
 * before asserting on local managers or on bob's screen. The tests cover public and private
 * tables, a player standing up, the master process ending, and a bot leaving once a second player
 * joins.
 */
using System.Linq;
using Firebase.Database;
using Xunit;

public class TwoPlayerTests : Table
{
    /// <summary>
    /// Used as a wait condition: the round must be started and the local card panel visible, so the
    /// deal has reached this client.
    /// </summary>
    static bool RoundDealt() { return GameManager.Instance.isRoundStarted && UIManager.Instance.GameView.gameObject_myCards.activeSelf; }

    [Fact]
    public void ASecondPlayerJoiningWithTheSameBootLandsAtTheSameTableAndSeesWhoSitsWhere()
    {
        Start();
        Do("join");
        Do("seat 3");
        using OtherPlayer bob = new OtherPlayer("bob");
        bob.Send("join");
        Assert.True(RunRealTime(() => PhotonNetwork.playerList.Length == 2, 20));
        Assert.True(bob.Shows("roomCode: " + PhotonNetwork.room.Name));
        Assert.True(bob.Shows("name: Alice"));
        // Seat 3 was taken locally just before, so bob must not have been offered it.
        Assert.False(bob.Saw("seat 3:"));
        Assert.True(bob.Saw("seat 5: [button]"));
        bob.Send("seat 5");
        Assert.True(RunRealTime(() => Seat(5).info.GetPlayerName() == "Bob" && SeatsManager.Instance.IsSeatTaken(5), 10));
        Assert.Equal("avatar1", Seat(5).info.sprite_Avatar.sprite.name);
    }

    void SitAtAPrivateTableWithBob(OtherPlayer bob)
    {
        Start(isPrivate: true, boot: 500);
        Do("create");
        string code = PhotonNetwork.room.Name;
        // A private table's room name is the eight-digit code that bob joins with below.
        Assert.Matches("^[0-9]{8}$", code);
        Assert.Contains("roomCode: " + code, Screen);
        Assert.Contains("shareCode", Screen);
        Do("seat 3");
        bob.Send("code " + code);
        Assert.True(RunRealTime(() => PhotonNetwork.playerList.Length == 2, 20));
        Assert.True(bob.Shows("seat 5: [button]"));
        bob.Send("seat 5");
        Assert.True(RunRealTime(RoundDealt, 40));
        Assert.Equal(0, PlayersManager.Instance.NumberOfBotsPlaying());
        // With boot 500, no bots and two seated players, the first pot is 2 × 500 = 1000.
        Assert.Equal(1000, GameManager.Instance.allPotsChips[0]);
    }

    [Fact]
    public void APrivateTableIsJoinedByItsCodeAndTwoPlayAWholeRound()
    {
        using OtherPlayer bob = new OtherPlayer("bob --private");
        SitAtAPrivateTableWithBob(bob);
        Assert.True(bob.Shows("my card 2: (back)"));
        Assert.True(bob.Saw("chips: 1000"));
        // If bob acts first, wait for turn index 5 (bob's seat); his blind adds 500 to the 1000
        // pot, giving 1500 before the turn returns here.
        if (!MyTurn())
        {
            Assert.True(RunRealTime(() => GameManager.Instance.currentTurnIndex == 5, 10));
            bob.Send("blind");
            Assert.True(RunRealTime(MyTurn, 10));
            Assert.Equal(1500, GameManager.Instance.allPotsChips[0]);
        }
        // Packing leaves bob as the only player still in, so he wins at once.
        Do("pack");
        Assert.True(RunRealTime(() => GameManager.Instance.Textmesh_announcement.text == "Bob Wins", 10));
        Assert.True(bob.Shows("announcement: Bob Wins"));
        DatabaseReference bobData = FirebaseDatabase.DefaultInstance.RootReference.Child("users/bob");
        // The database value is compared as the string "1" after the cast.
        Assert.True(RunRealTime(() => (string)bobData.Child("gamesWon").GetValueAsync().Result.Value == "1", 10));
        Assert.True(RunRealTime(RoundDealt, 30));
    }

    [Fact]
    public void APlayerWhoStandsUpMidRoundIsPackedAndTheLonePlayerWaits()
    {
        using OtherPlayer bob = new OtherPlayer("bob --private");
        SitAtAPrivateTableWithBob(bob);
        bob.Send("menu");
        bob.Send("standup");
        // Standing up mid-round must both pack seat 5 and free it.
        Assert.True(RunRealTime(() => Seat(5).isPacked && !SeatsManager.Instance.IsSeatTaken(5), 10));
        Assert.True(RunRealTime(() => GameManager.Instance.Textmesh_announcement.text == "Alice Wins", 10));
        Assert.True(RunRealTime(() => UIManager.Instance.GameView.waitingPanel.activeSelf, 10));
        Assert.True(bob.Shows("code: [button]"));
    }

    [Fact]
    public void WhenTheMastersProcessEndsTheOtherBecomesMasterAndTheTableGoesOnWithTheBots()
    {
        using OtherPlayer bob = new OtherPlayer("bob");
        Start();
        bob.Send("join");
        Assert.True(bob.Shows("seat 5: [button]"));
        bob.Send("seat 5");
        Assert.True(bob.Shows("name: Bob"));
        Do("join");
        // Bob joined first, so his process holds master and this one does not.
        Assert.False(PhotonNetwork.isMasterClient);
        // Sits in the lowest free seat from 0 to 7, since bots fill the others.
        Do("seat " + Enumerable.Range(0, 8).First(i => !SeatsManager.Instance.IsSeatTaken(i)));
        Assert.True(RunRealTime(RoundDealt, 90));
        bob.Kill();
        Assert.True(RunRealTime(() => PhotonNetwork.isMasterClient && !SeatsManager.Instance.IsSeatTaken(5), 10));
        Assert.True(Seat(5).isPacked);
        // The round either ends with Alice winning or carries on with Alice and two bots still
        // unpacked.
        Assert.True(RunRealTime(() => GameManager.Instance.Textmesh_announcement.text == "Alice Wins" || PlayersManager.Instance.PlayersNotPacked() == 3, 40));
        Assert.True(RunRealTime(() => RoundDealt() && PlayersManager.Instance.PlayersNotPacked() == 3, 40));
        Assert.Equal(2, PlayersManager.Instance.NumberOfBotsPlaying());
    }

    [Fact]
    public void WithTwoPlayersAtAPublicTableOneBotLeavesAfterTheResult()
    {
        Start();
        Do("join");
        Do("seat 3");
        using OtherPlayer bob = new OtherPlayer("bob");
        Assert.True(RunRealTime(MyTurn, 60));
        // The free seat is found before bob joins so his offered button can be checked against it.
        int seat = Enumerable.Range(0, 8).First(i => !SeatsManager.Instance.IsSeatTaken(i));
        bob.Send("join");
        Assert.True(bob.Shows("seat " + seat + ": [button]"));
        int[] bots = Enumerable.Range(0, 8).Where(i => Seat(i).isBot).ToArray();
        Assert.All(bots, i => Assert.True(bob.Shows("name: " + Seat(i).info.GetPlayerName())));
        // Bot chip counts shown locally must match the money each bot holds.
        Assert.All(bots, i => Assert.Equal(Seat(i).GetBotMoney().ToString(), Seat(i).info.text_playerChips.text));
        Do("blind");
        bob.Send("seat " + seat);
        Assert.True(RunRealTime(() => Seat(seat).info.GetPlayerName() == "Bob", 20));
        // Joining mid-round seats bob already packed until the next deal.
        Assert.True(Seat(seat).isPacked);
        Assert.True(RunRealTime(() => PlayersManager.Instance.NumberOfBotsPlaying() < 2, 90));
        Assert.True(RunRealTime(() => RoundDealt() && !Seat(seat).isPacked, 30));
        Assert.Equal(1, PlayersManager.Instance.NumberOfBotsPlaying());
        Assert.Equal(300, GameManager.Instance.allPotsChips[0]);
        Assert.True(RunRealTime(() => GameManager.Instance.currentTurnIndex == seat || MyTurn(), 30));
        // If Alice acts first she plays blind so the turn can move on to bob.
        if (MyTurn()) Do("blind");
        Assert.True(RunRealTime(() => GameManager.Instance.currentTurnIndex == seat, 30));
        bob.Send("blind");
        // The previous-move text leaves "-" once bob's blind is applied.
        Assert.True(RunRealTime(() => Seat(seat).info.text_previousMove.text != "-", 10));
        Assert.True(bob.Shows("countdown"));
    }
}
