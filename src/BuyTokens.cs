/*
 * Mirrors the slider value into a label and, on request, shows a confirmation message in the
 * shared error dialog for two seconds before hiding it and this panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BuyTokens : MonoBehaviour {

	public Text txt_requestAmountText;
	public Slider sl_amount;


	public void OnSliderValueChange(){
		
		txt_requestAmountText.text = sl_amount.value.ToString ();

	}

	public void OnClick_RequestTokens(){

		StartCoroutine(ShowErrorDialog(sl_amount.value.ToString()  +" tokens has been requested to admin."));

	}

	/// <summary>
	/// The message text is cleared after hiding so the shared dialog starts empty for its next
	/// user.
	/// </summary>
	IEnumerator ShowErrorDialog(string error){

		UIManager.Instance.txt_error_message.text = error;

		UIManager.Instance.errorDialog.SetActive (true);

		yield return new WaitForSeconds (2f);

		UIManager.Instance.errorDialog.SetActive (false);

		UIManager.Instance.txt_error_message.text = string.Empty;

		gameObject.SetActive (false);

	}

}
