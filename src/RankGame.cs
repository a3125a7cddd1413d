/*
 * Two-step rating dialog that disables board input while it is shown. Yes to the first question
 * leads to a rating prompt whose yes opens the app's store page. No to the first question leads to
 * a feedback prompt whose yes opens a mail draft. firstMessageSaid tracks which step is showing,
 * and firstMessageAnswer remembers the first answer. Escape on the second step returns to the
 * first; on the first step it closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankGame : MonoBehaviour {

	[SerializeField]private Text textMain;
	[SerializeField]private Text textNot;
	[SerializeField]private Text textYes;
	[SerializeField]private GameObject panelRank;
	[SerializeField]private BoardInputManager gameInput;

	private bool firstMessageSaid;
	private bool firstMessageAnswer;

	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (firstMessageSaid) {
				setFirstMessage ();
			} else {
				setExit ();					
			}
		}
	}


	void OnEnable()
	{
		// Board input is off while the dialog is up; setExit turns it back on.
		gameInput.enabled = false;
		setFirstMessage ();
	}

	public void ButtonYes()
	{
		if (!firstMessageSaid) {
			setSecondMessageYes ();
		} else {
			// A false first answer means the player chose no, so this yes opens the feedback mail
			// instead of the store page.
			if (!firstMessageAnswer) {
				setExit ();
				SendEmail();
			} else {
				setExit ();
				// The store listing is addressed by the running app's identifier.
				Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.identifier);
			}
		}
	}

	public void ButtonNo()
	{
		if (!firstMessageSaid) {
			setSecondMessageNo ();
		} else {
			setExit ();
		}
	}

    void setFirstMessage()
    {       
		firstMessageSaid = false;
		textMain.text = GameGeneralManager.gameGeneralManager.inUseUIWords.doLike;
		textNot.text = GameGeneralManager.gameGeneralManager.inUseUIWords.not;
		textYes.text = GameGeneralManager.gameGeneralManager.inUseUIWords.yes;
    }

    void setSecondMessageYes()
    {
        textMain.text = GameGeneralManager.gameGeneralManager.inUseUIWords.doRate;
		textNot.text = GameGeneralManager.gameGeneralManager.inUseUIWords.not;
		textYes.text = GameGeneralManager.gameGeneralManager.inUseUIWords.rate;
		// Marks the second step as showing and records that the first answer was yes.
		firstMessageSaid = true;
		firstMessageAnswer = true;
    }

	void setSecondMessageNo()
	{
		textMain.text = GameGeneralManager.gameGeneralManager.inUseUIWords.doTell;
		textNot.text = GameGeneralManager.gameGeneralManager.inUseUIWords.not;
		textYes.text = GameGeneralManager.gameGeneralManager.inUseUIWords.yes;
		firstMessageSaid = true;
		// Records that the first answer was no, so the second yes sends feedback.
		firstMessageAnswer = false;
	}

    void setExit()
    {
		gameInput.enabled = true;
        panelRank.SetActive(false);
    }

	void SendEmail()
	{
		string email = "feedback@gamestudio.example";
		string subject = MyEscapeURL ("FindTheHiddenObjectsGame!");
		string body = MyEscapeURL (GameGeneralManager.gameGeneralManager.inUseUIWords.writeHere);
		Application.OpenURL ("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	string MyEscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
