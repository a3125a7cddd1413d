/*
 * Switches the label to the board manager's second-language word when the second language is
 * active, and keeps the current text if that word is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextWord : MonoBehaviour {

	[SerializeField]private Text thisText;

	public void ChangeWordLanguage()
	{
		if (GameGeneralManager.gameGeneralManager.secondLanguageActive) {
			string secondWord = Singleton<BoardManager>.Instance.GetSecondLanguage ();
			if (!string.IsNullOrEmpty (secondWord)) {
				thisText.text = secondWord;
			}
		}
	}

}
