using Xunit;

public class HandRankingTests : Table
{
    float Weight(string hand)
    {
        Give(0, hand);
        PlayersManager.Instance.SetWeightInHand(0);
        return Seat(0).weightInHand;
    }

    [Fact]
    public void HandsRankTrioStraightFlushStraightFlushPairHighCard()
    {
        Start();
        string[] descending = { "2S 2H 2D", "QH KH AH", "JS QS KS", "2C 3C 4C", "QD KS AH", "AS 2H 3D", "2S 3H 4D", "2H 7H AH", "2D 5D KD", "KS KH 2D", "QS QH AD", "AS KH 9D", "AS QH JD", "2S 3H 5D" };
        for (int i = 1; i < descending.Length; i++)
            Assert.True(Weight(descending[i - 1]) > Weight(descending[i]), descending[i - 1] + " should beat " + descending[i]);
    }

    [Fact]
    public void JokersCompleteTheBestHandTheyCan()
    {
        Start();
        PlayersManager.Instance.jokerWeights = new[] { 2, 0, 0 };
        Assert.Equal(Weight("9S 9H 9D"), Weight("2C 9S 9H"));
        Assert.Equal(Weight("QH KH AH"), Weight("2C KH AH"));
        Assert.Equal(Weight("8S 9H 10D"), Weight("2C 8S 9H"));
        Assert.Equal(Weight("5D 9D AD"), Weight("2C 5D 9D"));
        Assert.Equal(Weight("5S 9H 9D"), Weight("2C 5S 9H"));
        PlayersManager.Instance.jokerWeights = new[] { 9, 0, 0 };
        Assert.Equal(Weight("AS 2H 3D"), Weight("3S 9H AD"));
        Assert.Equal(Weight("AH 2H 3H"), Weight("3H 9D AH"));
    }
}
