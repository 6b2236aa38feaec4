/*
 * Forwards the join-game click to NetworkManager.JoinRoom.
 */
using UnityEngine;

public class HomeView : MonoBehaviour
{

    public void OnJoinGameClicked()
    {

        NetworkManager.Instance.JoinRoom();

    }

}
