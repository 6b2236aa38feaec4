/*
 * Holds references to the main screens and shared dialogs behind a static instance set in Awake,
 * so other scripts can reach them; Start asks the settings screen to apply its settings.
 */
using UnityEngine;

using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	public static UIManager Instance;
    public GameObject LoginView;
    public HomeView HomeView;
    public GameObject MainMenuView;
    public GameView GameView;

    public GameObject MainMenuCanvas;
	public PublicTablesScreen publicTableScreen;
    public GameObject LoadingScreen;
    public SettingsScreen settingsScreen;
	public GameObject errorDialog;
	public Text txt_error_message;
	public GameObject ConfirmDialog;

	void Awake(){
		Instance = this;
	}

	void Start(){
		settingsScreen.SetSettingsOnAwake ();

	}

}
