using System;
using Firebase.Database;
using Xunit;

public class MenuTests : Table
{
    [Fact]
    public void SignInLoadsTheUsersDataAndTheSpinTimeLeft()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        DatabaseReference alice = FirebaseDatabase.DefaultInstance.RootReference.Child("users/alice");
        alice.Child("lastSpinTime").SetValueAsync((now - 3600 * 1000).ToString());
        Start();
        Assert.Equal("Alice", DataManager.Instance.ud.playerName);
        Assert.Equal("50000", DataManager.Instance.ud.blueChips);
        Assert.Equal("0", DataManager.Instance.ud.avatarIndex);
        Assert.InRange(DataManager.Instance.spinTimeLeft, 23 * 3600 - 60, 23 * 3600);
        Assert.True(long.Parse((string)alice.Child("lastLoginTime").GetValueAsync().Result.Value) >= now);

        alice.Child("lastSpinTime").SetValueAsync((now - 48 * 3600 * 1000).ToString());
        Start();
        Assert.Equal(0, DataManager.Instance.spinTimeLeft);
    }

    [Fact]
    public void ChosenAvatarIsSavedAndStillChosenAfterARestart()
    {
        Start();
        Do("avatar");
        Do("pick 2");
        Assert.Contains("avatar 2: (avatar2) red", Screen);
        Do("save");
        Assert.Contains("mainMenuAvatar: (avatar2)", Screen);
        Assert.DoesNotContain("avatar 2:", Screen);

        Start();
        Do("avatar");
        Assert.Contains("avatar 2: (avatar2) red", Screen);
        Assert.Contains("avatar 0: (avatar0)\n", Screen);
    }

    [Fact]
    public void RequestedTokensAreAnnouncedThenTheScreenCloses()
    {
        Start();
        Do("tokens");
        Assert.StartsWith("refused", scene.Do("amount lots"));
        Do("amount 250");
        Assert.Contains("requestAmount: 250", Screen);
        Do("request");
        Assert.Contains("message: 250 tokens has been requested to admin.", Screen);
        Run(2);
        Assert.DoesNotContain("tokens has been requested", Screen);
        Assert.DoesNotContain("request:", Screen);
        Assert.StartsWith("refused", scene.Do("request"));
    }

    [Fact]
    public void JoiningAPublicTableOpensTheGameViewWithFreeSeats()
    {
        Start();
        Assert.True(SoundManager.Instance.bgMusic.isPlaying);
        Do("join");
        Assert.NotNull(PhotonNetwork.room);
        Assert.Contains("roomCode: " + PhotonNetwork.room.Name, Screen);
        Assert.Contains("seat 7: [button]", Screen);
        Assert.DoesNotContain("shareCode", Screen);
        Assert.DoesNotContain("join:", Screen);
        Assert.False(SoundManager.Instance.bgMusic.isPlaying);
    }

    [Fact]
    public void JoiningByAnUnknownRoomCodeLeavesThePlayerInTheMenu()
    {
        Start(isPrivate: true);
        Do("code 12345678");
        Assert.Null(PhotonNetwork.room);
        Assert.Contains("create: [button]", Screen);
        Assert.DoesNotContain("roomCode", Screen);
    }
}
