/// <summary>
/// One user's stored fields, every value kept as a string.
/// </summary>
[System.Serializable]
public class UserData {

	public string playerName;
	public string level;
	public string blueChips;
	public string redChips;
	public string gamesPlayed;
	public string gamesWon;
	public string lastSpinTime;
	public string lastLoginTime;
	public string avatarIndex;

}
