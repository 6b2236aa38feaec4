/*
 * Keeps the local player's name, turn index and chip totals, and mirrors them into Photon player
 * custom properties. Every Add method writes one key into a single shared hashtable and sends the
 * whole table, so each call also resends keys set earlier. The chip-changing methods adjust
 * TotalChips1, write it to the blue or red chip record depending on the match type, then refresh
 * the properties, the chip label and all players through an RPC.
 */
using System.Collections;
using UnityEngine;
using ExitGames.Client.Photon;

public class MyManager : MonoBehaviour
{
    public static MyManager Instance;
    public bool isActive;
    public int turnIndex;
    public string Name;
    public float TotalChips1;
    public float TotalChips2;
    private ExitGames.Client.Photon.Hashtable myPlayerCustomProperties = new ExitGames.Client.Photon.Hashtable();

    void Awake()
    {
        // Static access point; whichever instance wakes last is the one reached.
        Instance = this;
    }

    public void SetPlayerInfo()
    {
        // Name and TotalChips1 must be set before this call, since the nickname and chips are
        // published from the current fields.
        PhotonNetwork.player.NickName = this.Name;
        AddChips1ToCustomProperties();
    }

    public void AddChips1ToCustomProperties()
    {
        myPlayerCustomProperties["Chips1"] = this.TotalChips1;
        PhotonNetwork.player.SetCustomProperties(myPlayerCustomProperties);
    }

    public void AddChips2ToCustomProperties()
    {
        myPlayerCustomProperties["Chips2"] = this.TotalChips2;
        PhotonNetwork.player.SetCustomProperties(myPlayerCustomProperties);
    }

    public void AddSeatIndexToCustomProperties(int seatIndex)
    {
        myPlayerCustomProperties["SeatIndex"] = seatIndex;
        PhotonNetwork.player.SetCustomProperties(myPlayerCustomProperties);
    }

    public void AddAvatarIndexToCustomProperties(int avatarIndex)
    {
        myPlayerCustomProperties["AvatarIndex"] = avatarIndex;
        PhotonNetwork.player.SetCustomProperties(myPlayerCustomProperties);
    }

    public bool isMyTurn()
    {
        // Turn ownership is a plain match against the game's current turn index.
        if (GameManager.Instance.currentTurnIndex == this.turnIndex)
            return true;
        return false;
    }

    //Called when my chips get increased
    public void ChangeMyChips(float amountOfChipsChanged)
    {
        Debug.Log("amount of chips changed : " + amountOfChipsChanged);
        this.TotalChips1 += amountOfChipsChanged;
        Debug.Log("my chips before fees = " + TotalChips1);
        if (GameManager.Instance.isPublicMatch)
        {
            DataManager.Instance.ud.blueChips = TotalChips1.ToString();
            DataManager.Instance.BlueChips_UpdateinDB();
        }
        else if (GameManager.Instance.isPrivateMatch)
        {
            // Private matches deduct a tenth of the change's magnitude, truncated to a whole
            // number. A change of +250 from 1000 gives 1250, then minus 25, leaving 1225; a change
            // of 25 removes only 2.
            TotalChips1 -= (int)(Mathf.Abs(amountOfChipsChanged) / 10f);
            Debug.Log("my chips = " + TotalChips1);
            DataManager.Instance.ud.redChips = TotalChips1.ToString();
            DataManager.Instance.RedChips_UpdateinDB();
        }

        // Runs even when the match is neither public nor private, so the properties, label and RPC
        // still update without a database write.
        AddChips1ToCustomProperties();
        UIManager.Instance.GameView.SetText_MyChips();
        NetworkManager.Instance.photonView.RPC("UpdateTotalChipsOfPlayer", PhotonTargets.AllViaServer, this.turnIndex, PhotonNetwork.player.ID); //For updating real chips of players
    }

    //Called when my chips get reduced
    public void ReduceMyChips(float amountOfChipsReduced)
    {

        // Adds the argument, so callers pass a negative value to lower the total; no fee is taken
        // here.
        this.TotalChips1 += amountOfChipsReduced; //amountOfChipsReduced will have - significance
        if (GameManager.Instance.isPublicMatch)
        {
            DataManager.Instance.ud.blueChips = TotalChips1.ToString();
            DataManager.Instance.BlueChips_UpdateinDB();
        }
        else if (GameManager.Instance.isPrivateMatch)
        {
            Debug.Log("my chips = " + TotalChips1);
            DataManager.Instance.ud.redChips = TotalChips1.ToString();
            DataManager.Instance.RedChips_UpdateinDB();
        }
        AddChips1ToCustomProperties();
        UIManager.Instance.GameView.SetText_MyChips();


        NetworkManager.Instance.photonView.RPC("UpdateTotalChipsOfPlayer", PhotonTargets.AllViaServer, this.turnIndex, PhotonNetwork.player.ID);

    }
}
