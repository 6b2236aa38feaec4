/*
 * Empty component that marks the public tables screen object.
 */
using UnityEngine;

public class PublicTablesScreen : MonoBehaviour {

}
