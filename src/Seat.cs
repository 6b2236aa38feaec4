/*
 * Unity component holding one public flag, serialized and editable in the Inspector; defaults
 * false.
 */
using UnityEngine;
using UnityEngine.UI;

public class Seat : MonoBehaviour
{
    public bool isTaken;
}
