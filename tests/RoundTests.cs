using System.Linq;
using Firebase.Database;
using Xunit;

public class RoundTests : Table
{
    [Fact]
    public void TakingASeatShowsThePlayerAndTwoBotsJoinAfterFiveSeconds()
    {
        Start();
        Do("join");
        Do("seat 3");
        Assert.Equal("Alice", Seat(3).info.GetPlayerName());
        Assert.Equal("50000", Seat(3).info.text_playerChips.text);
        Assert.Equal("avatar0", Seat(3).info.sprite_Avatar.sprite.name);
        Assert.DoesNotContain("seat 0:", Screen);
        Assert.Contains("Waiting for other players", Screen);
        Assert.StartsWith("refused", scene.Do("seat 4"));

        Run(4.5f);
        Assert.Equal(1, SeatsManager.Instance.GetNumberOfSeatTaken());
        Run(1);
        int[] bots = Enumerable.Range(0, 8).Where(i => Seat(i).isBot).ToArray();
        Assert.Equal(2, bots.Length);
        Assert.All(bots, i => Assert.True(Seat(i).gameObject.activeSelf && Seat(i).info.GetPlayerName().Length > 0 && Seat(i).info.sprite_Avatar.sprite != null));
        Assert.All(bots, i => Assert.Equal(Seat(i).GetBotMoney().ToString(), Seat(i).info.text_playerChips.text));
        Assert.DoesNotContain("Waiting for other players", Screen);
    }

    [Fact]
    public void RoundStartsWithTheBootCollectedAndThreeSortedCardsDealtToEach()
    {
        Start();
        SitWithBots();
        Assert.Equal(300, GameManager.Instance.allPotsChips[0]);
        Assert.Equal(49900, MyManager.Instance.TotalChips1);
        Assert.Equal("49900", FirebaseDatabase.DefaultInstance.RootReference.Child("users/alice/blueChips").GetValueAsync().Result.Value);
        Player[] seated = PlayersManager.Instance.allPlayers.Where(p => !p.isPacked).ToArray();
        Assert.Equal(3, seated.Length);
        Card[] dealt = seated.SelectMany(p => p.cardsInHand).ToArray();
        Assert.Equal(9, dealt.Distinct().Count());
        Assert.Equal(43, CardsManager.Instance.list_playingCards.Count);
        Assert.All(seated, p => Assert.True(p.cardsInHand[0].card_weight <= p.cardsInHand[1].card_weight && p.cardsInHand[1].card_weight <= p.cardsInHand[2].card_weight));
        Assert.Contains("my card 2: (back)", Screen);
        Assert.Contains("see: [button]", Screen);
    }

    [Fact]
    public void APlayerWhoseCountdownRunsOutIsPacked()
    {
        Start();
        SitWithBots();
        Assert.True(RunUntil(() => MyManager.Instance.isMyTurn()));
        Assert.Contains("pack: [button]", Screen);
        Run(29);
        Assert.False(Seat(3).isPacked);
        Run(4);
        Assert.True(Seat(3).isPacked);
        Assert.Equal("Packed", Seat(3).info.text_previousMove.text);
    }

    [Fact]
    public void BotsPlayTheirTurnAndPassIt()
    {
        Start();
        SitWithBots();
        Assert.True(RunUntil(() => Seat(GameManager.Instance.currentTurnIndex).isBot));
        int bot = GameManager.Instance.currentTurnIndex;
        string chips = Seat(bot).info.text_playerChips.text;
        Run(2.5f);
        Assert.NotEqual(bot, GameManager.Instance.currentTurnIndex);
        string move = Seat(bot).info.text_previousMove.text;
        Assert.True(move == "Packed" || move == "Show" || int.Parse(move) > 0, move);
        if (move != "Packed") Assert.Equal((int.Parse(chips) - GameManager.Instance.chaalValue).ToString(), Seat(bot).info.text_playerChips.text);

        int poorBot = Enumerable.Range(0, 8).First(i => Seat(i).isBot && i != bot);
        Seat(poorBot).SetBotMoney(GameManager.Instance.chaalValue / 2);
        Assert.True(RunUntil(() => GameManager.Instance.currentTurnIndex == poorBot || MyTurn()));
        if (MyTurn()) Do("blind");
        Assert.True(RunUntil(() => GameManager.Instance.currentTurnIndex == poorBot));
        Run(2.5f);
        Assert.True(Seat(poorBot).isAllIn);
        Assert.Equal("0", Seat(poorBot).info.text_playerChips.text);
    }
}
