/// <summary>
/// Database field names for user data, each used as a child key under the user's record and
/// matching the UserData field of the same name.
/// </summary>
public static class UserDataKeys {

	public const string playerNameKey = "playerName";
	public const string levelKey = "level";
	public const string blueChipsKey = "blueChips";
	public const string redChipsKey = "redChips";
	public const string gamesPlayedKey = "gamesPlayed";
	public const string gamesWonKey = "gamesWon";
	public const string lastSpinTimeKey = "lastSpinTime";
	public const string lastLoginTimeKey = "lastLoginTime";
	public const string avatarIndexKey = "avatarIndex";

}
