/*
 * Panel that asks whether to use the platform's game sign-in service, with localized texts
 * refreshed each time it is enabled. Yes stores 1 under the "PlayServices" preference and starts
 * sign-in; No stores 0. Both answers then hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayServicesPanel : MonoBehaviour {

	[SerializeField]private Text textMain;
	[SerializeField]private Text textNot;
	[SerializeField]private Text textYes;
	[SerializeField]private GameObject panelPlayServices;
	[SerializeField]private MainUI mainUI;

	void OnEnable()
	{
		setFirstMessage ();
	}

	public void ButtonYes()
	{
		// The stored choice is 1 for yes and 0 for no.
		PlayerPrefs.SetInt ("PlayServices", 1);
        GameGeneralManager.gameGeneralManager.PlayServicesSignIn();
		setExit ();
	}

	public void ButtonNo()
	{
		PlayerPrefs.SetInt ("PlayServices", 0);
		setExit ();
	}

	void setFirstMessage()
	{
		textMain.text = GameGeneralManager.gameGeneralManager.inUseUIWords.doPlayServices;
		textNot.text = GameGeneralManager.gameGeneralManager.inUseUIWords.not;
		textYes.text = GameGeneralManager.gameGeneralManager.inUseUIWords.yes;
	}

	void setExit()
	{
		panelPlayServices.SetActive (false);
	}
}
