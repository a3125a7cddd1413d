/*
 * Runs the main-menu settings screen and shares all state through the GameGeneralManager
 * singleton. Start loads the translation container, then either writes defaults or restores
 * settings from PlayerPrefs, and fills labels and toggles from the singleton. The language buttons
 * cycle by index through the container's UIWords array, wrapping at both ends. The toggles write
 * only to the singleton, and nothing reaches PlayerPrefs until buttonOk saves it. The leaderboard
 * and achievement buttons sign in on demand and flush pending reports through PlayServicesReport.
 * They show status text with the fading printMessage coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class MainUI : MonoBehaviour {

	/// <summary>
	/// Status line shown and faded out by printMessage during sign-in.
	/// </summary>
	[SerializeField] private Text textMessage;

	[SerializeField] public GameObject panelSettings;
	[SerializeField] public GameObject panelMoreGames;
	[SerializeField] public GameObject panelPlayServices;

	[SerializeField] private Text LabelEasy;
	[SerializeField] private Text LabelMedium;
	[SerializeField] private Text LabelHard;
	[SerializeField] private Text LabelSound;
	[SerializeField] private Text LabelMusic;
	[SerializeField] private Text LabelMainLanguage;
	[SerializeField] private Text LabelLearningLanguage;
	[SerializeField] private Text LabelSelectionMainLanguage;
	[SerializeField] private Text LabelSelectionLearningLanguage;
	[SerializeField] private Text labelSpecial;
	[SerializeField] private Text labelHint;
	[SerializeField] private Text labelScreenRotation;
	[SerializeField] private Toggle toggleMusic;
	[SerializeField] private Toggle toggleSound;
	[SerializeField] private Toggle toggleSpecial;
	[SerializeField] private Toggle toggleHint;
	[SerializeField] private Toggle toggleScreenRotation;
	[SerializeField] private Toggle toggleSecondLanguage;
	[SerializeField] private GameObject panelSecondLanguage;
	/// <summary>
	/// Receives the stored game mode through InitialSetGame on every Start.
	/// </summary>
	[SerializeField] private DifficultSelector levelDificultSelector;

	/// <summary>
	/// Every language number in this class is a position in this container's UIWords array,
	/// including the ones stored in PlayerPrefs.
	/// </summary>
	UIContainer thisUIContainer;

	private void Awake() {
	}

	private void Start () {

		// Must run before any language helper below, since each of them indexes
		// thisUIContainer.UIWords.
		thisUIContainer = UIContainer.Load("Translations/UI");

		Screen.sleepTimeout = SleepTimeout.NeverSleep;		//Setting to keep the screen on, always

#region Initial checks

		//If it's the first time the game is played, sets the defaults
		if (GameGeneralManager.gameGeneralManager.firstUse) {

			// A missing "mainLanguage" key is treated as a fresh install. Defaults are written for
			// every key, and tutorial is set so the Play Services panel opens at the end of Start.
			if (!PlayerPrefs.HasKey("mainLanguage")) {

				GameGeneralManager.gameGeneralManager.tutorial = true;

				//If current device language is supported at the app, sets as interface language.
				//If not, the app will select the first of it's list
				if (LanguageSupported(Application.systemLanguage)) {
					// Stores the index of the device language; the learning language defaults to
					// English, so an English device starts with English as both languages.
					PlayerPrefs.SetInt("mainLanguage", LanguageNumber(Application.systemLanguage));
					LoadLanguage(Application.systemLanguage);
					PlayerPrefs.SetInt("secondLanguage", LanguageNumber(SystemLanguage.English));
					GameGeneralManager.gameGeneralManager.secondLanguage = SystemLanguage.English;
					GameGeneralManager.gameGeneralManager.secondLanguageNumber = LanguageNumber(SystemLanguage.English);
				}
				else {
					// If the device language has no entry, the interface falls back to English and
					// the learning language to Spanish.
					PlayerPrefs.SetInt("mainLanguage", LanguageNumber(SystemLanguage.English));
					LoadLanguage(SystemLanguage.English);
					GameGeneralManager.gameGeneralManager.inUseLanguageNumber = LanguageNumber(SystemLanguage.English);
					PlayerPrefs.SetInt("secondLanguage", LanguageNumber(SystemLanguage.Spanish));
					GameGeneralManager.gameGeneralManager.secondLanguage = SystemLanguage.Spanish;
					GameGeneralManager.gameGeneralManager.secondLanguageNumber = LanguageNumber(SystemLanguage.Spanish);
				}
				// On a fresh install the second language starts hidden, music starts off and sound
				// starts on.
				PlayerPrefs.SetInt("secondLanguageActive", 0);
				GameGeneralManager.gameGeneralManager.secondLanguageActive = false;

				PlayerPrefs.SetInt("music", 0);
				GameGeneralManager.gameGeneralManager.musicIsOn = false;

				PlayerPrefs.SetInt("sound", 1);
				GameGeneralManager.gameGeneralManager.soundIsOn = true;

				PlayerPrefs.SetInt("special", 1);
				GameGeneralManager.gameGeneralManager.specialIsOn = true;

				PlayerPrefs.SetInt("hint", 1);
				GameGeneralManager.gameGeneralManager.hintIsOn = true;

				// The rotation default follows AndroidRotationLockUtil.AllowAutorotation, and
				// SetRotation applies it right away.
				PlayerPrefs.SetInt("rotation", AndroidRotationLockUtil.AllowAutorotation() ? 1 : 0);
				GameGeneralManager.gameGeneralManager.SetRotation(PlayerPrefs.GetInt("rotation") == 1);

				PlayerPrefs.SetInt("gamesPlayed", 0);
				GameGeneralManager.gameGeneralManager.gamesPlayed = 0;

				PlayerPrefs.SetInt("gameMode", 0);
				// Mode 0 is both stored and applied, so the selector and PlayerPrefs agree from
				// the first run.
				levelDificultSelector.InitialSetGame(0);

				PlayerPrefs.Save();
			} else {
				// Stored settings that lack the "special" key get defaults for special, hint and
				// rotation written before everything is read back below.
				if (!PlayerPrefs.HasKey("special")) {
					PlayerPrefs.SetInt("special", 1);
					GameGeneralManager.gameGeneralManager.specialIsOn = true;

					PlayerPrefs.SetInt("hint", 1);
					GameGeneralManager.gameGeneralManager.hintIsOn = true;

					PlayerPrefs.SetInt("rotation", AndroidRotationLockUtil.AllowAutorotation() ? 1 : 0);
					PlayerPrefs.Save();
				}

				// Stored numbers are mapped back to SystemLanguage values, and LoadLanguage and
				// LoadSecondLanguage re-derive the indices from them. A stored number outside the
				// UIWords range throws here.
				LoadLanguage(NumberLanguage(PlayerPrefs.GetInt("mainLanguage")));
				LoadSecondLanguage(NumberLanguage(PlayerPrefs.GetInt("secondLanguage")));
				// PlayerPrefs.GetInt returns 0 for an absent key, so a flag that was never saved
				// reads as off.
				GameGeneralManager.gameGeneralManager.secondLanguageActive = PlayerPrefs.GetInt("secondLanguageActive") == 1;
				GameGeneralManager.gameGeneralManager.musicIsOn = PlayerPrefs.GetInt("music") == 1;
				GameGeneralManager.gameGeneralManager.soundIsOn = PlayerPrefs.GetInt("sound") == 1;
				GameGeneralManager.gameGeneralManager.specialIsOn = PlayerPrefs.GetInt("special") == 1;
				GameGeneralManager.gameGeneralManager.hintIsOn = PlayerPrefs.GetInt("hint") == 1;
				GameGeneralManager.gameGeneralManager.gamesPlayed = PlayerPrefs.GetInt("gamesPlayed");
				GameGeneralManager.gameGeneralManager.SetRotation(PlayerPrefs.GetInt("rotation") == 1);
				levelDificultSelector.InitialSetGame(PlayerPrefs.GetInt("gameMode"));
			}

		}
		else {
			// On later loads of this scene the settings already live in the singleton, so only the
			// game mode is reapplied to the selector.
			levelDificultSelector.InitialSetGame(PlayerPrefs.GetInt("gameMode"));
		}
#endregion

		//Prints UI fields
		LoadUI(GameGeneralManager.gameGeneralManager.inUseUIWords);
		toggleSound.isOn = GameGeneralManager.gameGeneralManager.soundIsOn;
		toggleMusic.isOn = GameGeneralManager.gameGeneralManager.musicIsOn;
		toggleHint.isOn = GameGeneralManager.gameGeneralManager.hintIsOn;
		toggleSpecial.isOn = GameGeneralManager.gameGeneralManager.specialIsOn;
		toggleScreenRotation.isOn = GameGeneralManager.gameGeneralManager.rotationIsOn;

		//Shows second language if it was set
		if (GameGeneralManager.gameGeneralManager.secondLanguageActive) {
			toggleSecondLanguage.isOn = true;
			panelSecondLanguage.SetActive(true);
		}

		//If it's the first time the game is played, show options to connect with google play services
		if (GameGeneralManager.gameGeneralManager.tutorial) {
			panelPlayServices.SetActive(true);
			GameGeneralManager.gameGeneralManager.tutorial = false;
		}

		// Cleared so later Start calls skip the PlayerPrefs restore and only reapply the game
		// mode.
		GameGeneralManager.gameGeneralManager.firstUse = false;
	}



	//------------------
	//Checks if the device's current language is supported by the app as the interface language
	private bool LanguageSupported(SystemLanguage supportedLanguage) {
		// Linear scan of the container for an entry whose lang matches.
		for (int i=0;i<thisUIContainer.UIWords.Length;i++) {
			if (thisUIContainer.UIWords[i].lang == supportedLanguage) {
				return true;
			}
		}
		return false;
	}

	//Returns the language number as saved in settings
	private int LanguageNumber(SystemLanguage langNum) {
		// Returns UIWords.Length when no entry matches, so callers must pass a language the
		// container holds. For example, with entries English, Spanish and French, Spanish gives 1
		// and an unlisted language gives 3.
		int i;
		for (i=0;i<thisUIContainer.UIWords.Length;i++) {
			if (thisUIContainer.UIWords[i].lang == langNum) {
				break;
			}
		}
		return i;
	}

	//Returns the number in array by the number code saved in settings
	private SystemLanguage NumberLanguage(int l) {
		// No bounds check: l must be from 0 to UIWords.Length - 1.
		return thisUIContainer.UIWords [l].lang;
	}

	//Looks for the container of the words in the selected language
	public void LoadLanguage(SystemLanguage languageInUse) {
		// inUseLanguage is set before the search. An unlisted language therefore still changes it,
		// while inUseUIWords and inUseLanguageNumber keep their previous values.
		GameGeneralManager.gameGeneralManager.inUseLanguage = languageInUse;
		for (int i=0;i<thisUIContainer.UIWords.Length;i++) {
			if (thisUIContainer.UIWords[i].lang == languageInUse) {
				GameGeneralManager.gameGeneralManager.inUseUIWords = thisUIContainer.UIWords[i];
				GameGeneralManager.gameGeneralManager.inUseLanguageNumber = i;
				return;
			}
		}
	}

	//Looks for the container of the words in the second laguage selected
	private void LoadSecondLanguage(SystemLanguage secondLanguageInUse) {
		// Sets only the language and its index; labels are refreshed later by LoadUI.
		GameGeneralManager.gameGeneralManager.secondLanguage = secondLanguageInUse;
		GameGeneralManager.gameGeneralManager.secondLanguageNumber = LanguageNumber(secondLanguageInUse);
	}


	//Takes the UI words and updates the UI text fields
	private void LoadUI(UIWord loadingUIWord) {
		LabelEasy.text = loadingUIWord.easy;
		LabelMedium.text = loadingUIWord.medium;
		LabelHard.text = loadingUIWord.hard;
		LabelSound.text = loadingUIWord.sound;
		LabelMusic.text = loadingUIWord.music;
		LabelMainLanguage.text = loadingUIWord.mainLanguage;
		LabelLearningLanguage.text = loadingUIWord.learningLanguage;
		// The selection labels show SystemLanguage enum names, such as "Spanish", rather than
		// translated text.
		LabelSelectionMainLanguage.text = GameGeneralManager.gameGeneralManager.inUseLanguage.ToString();
		LabelSelectionLearningLanguage.text = GameGeneralManager.gameGeneralManager.secondLanguage.ToString();
		labelSpecial.text = loadingUIWord.special;
		labelHint.text = loadingUIWord.hint;
		labelScreenRotation.text = loadingUIWord.rotation;
	}

	//Allows changing the interface to the next language in the list
	public void nextMainLanguage() {
		// Wraps around. With three entries, next from index 2 goes to 0, and prev from index 0
		// goes to 2.
		if (GameGeneralManager.gameGeneralManager.inUseLanguageNumber+1 < thisUIContainer.UIWords.Length) {
			ChangeInUseLanguage(GameGeneralManager.gameGeneralManager.inUseLanguageNumber+1);
		}
		else {
			ChangeInUseLanguage(0);
		}
		// Every label is refreshed because the interface language changed.
		LoadUI(GameGeneralManager.gameGeneralManager.inUseUIWords);
	}

	//Allows changing the interface to the previous language in the list
	public void prevMainLanguage() {
		if (GameGeneralManager.gameGeneralManager.inUseLanguageNumber-1 >= 0) {
			ChangeInUseLanguage(GameGeneralManager.gameGeneralManager.inUseLanguageNumber-1);
		}
		else {
			ChangeInUseLanguage(thisUIContainer.UIWords.Length - 1);
		}
		LoadUI(GameGeneralManager.gameGeneralManager.inUseUIWords);
	}

	//Assigns languages as selected by buttons
	private void ChangeInUseLanguage(int assignLanguage) {
		// Keeps the language, its word set and its index in step in the singleton.
		GameGeneralManager.gameGeneralManager.inUseLanguage = thisUIContainer.UIWords[assignLanguage].lang;
		GameGeneralManager.gameGeneralManager.inUseUIWords = thisUIContainer.UIWords[assignLanguage];
		GameGeneralManager.gameGeneralManager.inUseLanguageNumber = assignLanguage;
	}

	//Allows changing the second language is use in the game to the next language in the list
	public void nextSecondLanguage() {
		if (GameGeneralManager.gameGeneralManager.secondLanguageNumber+1 < thisUIContainer.UIWords.Length) {
			ChangeSecondLanguage(GameGeneralManager.gameGeneralManager.secondLanguageNumber+1);
		}
		else {
			ChangeSecondLanguage(0);
		}
	}

	//Allows changing the second language is use in the game to the previous language in the list
	public void prevSecondLanguage() {
		if (GameGeneralManager.gameGeneralManager.secondLanguageNumber-1 >= 0) {
			ChangeSecondLanguage(GameGeneralManager.gameGeneralManager.secondLanguageNumber-1);
		}
		else {
			ChangeSecondLanguage(thisUIContainer.UIWords.Length - 1);
		}
	}

	//Assigns second language as selected by buttons
	private void ChangeSecondLanguage(int assignSecondLanguage) {
		GameGeneralManager.gameGeneralManager.secondLanguage = thisUIContainer.UIWords[assignSecondLanguage].lang;
		GameGeneralManager.gameGeneralManager.secondLanguageNumber = assignSecondLanguage;
		// Only the learning-language label changes; the interface text stays in the current
		// language.
		LabelSelectionLearningLanguage.text = GameGeneralManager.gameGeneralManager.secondLanguage.ToString();
	}

	//Updates music settings data when the user press the music toggle
	public void toggleMusicUpdate() {
		// This and the other toggle handlers change only the singleton; buttonOk is what persists
		// them.
		GameGeneralManager.gameGeneralManager.musicIsOn = toggleMusic.isOn;
	}

	//Updates sounds settings data when the user press the sound toggle
	public void toggleSoundUpdate() {
		GameGeneralManager.gameGeneralManager.soundIsOn = toggleSound.isOn;
	}

	//Updates the special card features
	public void toggleSpecialUpdate () {
		GameGeneralManager.gameGeneralManager.specialIsOn = toggleSpecial.isOn;
	}

	//Updates the hint card features
	public void toggleHintUpdate () {
		GameGeneralManager.gameGeneralManager.hintIsOn = toggleHint.isOn;
	}

	//Updates the screen rotation
	public void toggleScreenRotationUpdate() {
		// Unlike the other toggles, rotation takes effect at once through SetRotation.
		GameGeneralManager.gameGeneralManager.rotationIsOn = toggleScreenRotation.isOn;
		GameGeneralManager.gameGeneralManager.SetRotation(GameGeneralManager.gameGeneralManager.rotationIsOn);
	}

	//Updates the second language selection panel if selected as visible
	public void toggleSecondLanguageUpdate() {
		if (toggleSecondLanguage.isOn) {
			GameGeneralManager.gameGeneralManager.secondLanguageActive = true;
			panelSecondLanguage.SetActive(true);
		}
		else {
			GameGeneralManager.gameGeneralManager.secondLanguageActive = false;
			panelSecondLanguage.SetActive(false);
		}
	}

	//Closes the setings panel, saving the settings
	public void buttonOk() {
		// Closing the panel is the only place these settings are saved; gameMode and gamesPlayed
		// are not written here.
		panelSettings.SetActive(false);
		PlayerPrefs.SetInt("mainLanguage", GameGeneralManager.gameGeneralManager.inUseLanguageNumber);
		PlayerPrefs.SetInt("secondLanguage", GameGeneralManager.gameGeneralManager.secondLanguageNumber);
		PlayerPrefs.SetInt("secondLanguageActive", GameGeneralManager.gameGeneralManager.secondLanguageActive ? 1 : 0);
		PlayerPrefs.SetInt("music", GameGeneralManager.gameGeneralManager.musicIsOn ? 1 : 0);
		PlayerPrefs.SetInt("sound", GameGeneralManager.gameGeneralManager.soundIsOn ? 1 : 0);
		PlayerPrefs.SetInt("special", GameGeneralManager.gameGeneralManager.specialIsOn ? 1 : 0);
		PlayerPrefs.SetInt("hint", GameGeneralManager.gameGeneralManager.hintIsOn ? 1 : 0);
		PlayerPrefs.SetInt("rotation", GameGeneralManager.gameGeneralManager.rotationIsOn ? 1 : 0);
		PlayerPrefs.Save();
	}


	//Starts the game scene
	public void buttonPlay() {
		// Stores the selected game type as its integer value, which Start passes back to
		// InitialSetGame. The game scene is build index 1.
		PlayerPrefs.SetInt("gameMode", (int)GameGeneralManager.gameGeneralManager.selectedGameType);
		SceneManager.LoadScene(1);
	}

	//Shows leaderboards
	public void ShowLeaderboard () {
		// When already signed in the UI opens directly; otherwise it authenticates first and opens
		// the UI from the callback.
		if(Social.localUser.authenticated)
			Social.ShowLeaderboardUI();
		else {
			// Stopping by name ends any running printMessage, so the new message starts again at
			// full opacity.
			StopCoroutine("printMessage");
			StartCoroutine("printMessage", GameGeneralManager.gameGeneralManager.inUseUIWords.signingIn);
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					// On success the flag is recorded. ReportPending then sends the
					// earned-but-unreported achievements, pending increments and queued matches
					// before the leaderboard UI opens.
					PlayerPrefs.SetInt("PlayServices", 1);
					PlayServicesReport.ReportPending();
					Social.ShowLeaderboardUI();
				}
				else {
					StopCoroutine("printMessage");
					StartCoroutine("printMessage", GameGeneralManager.gameGeneralManager.inUseUIWords.couldntSignIn);
				}
			});
		}
	}

	//Shows achievements
	public void ShowAchivements () {
		// Same sign-in flow as ShowLeaderboard, but opens the achievements UI.
		if(Social.localUser.authenticated)
			Social.ShowAchievementsUI();
		else {
				StopCoroutine("printMessage");
				StartCoroutine("printMessage", GameGeneralManager.gameGeneralManager.inUseUIWords.signingIn);
				Social.localUser.Authenticate((bool success) => {
					if (success) {
						PlayerPrefs.SetInt("PlayServices", 1);
						PlayServicesReport.ReportPending();
						Social.ShowAchievementsUI();
					}
					else {
					StopCoroutine("printMessage");
					StartCoroutine("printMessage", GameGeneralManager.gameGeneralManager.inUseUIWords.couldntSignIn);
					}
				});
		}
	}

	
	/// <summary>
	/// Shows the text at full opacity for 0.3 s, then lowers alpha by 0.5 per second, so the fade
	/// takes about 2 s. At 60 fps alpha drops about 0.0083 per frame, and Clamp01 makes it reach
	/// exactly 0 to end the loop. The colour is rebuilt from the red channel alone, so green and
	/// blue take that value. Alpha is reset to 1 afterwards so the next message starts visible.
	/// </summary>
	IEnumerator printMessage(string textToSay) {
		float alpha = 1.0f;
		textMessage.gameObject.SetActive(true);
		textMessage.text = textToSay;
		float color = textMessage.color.r;
		yield return new WaitForSeconds(0.3f);
		while(alpha > 0){
			alpha = Mathf.Clamp01(alpha - Time.deltaTime * 0.5f);
			textMessage.color = new Color(color, color, color, alpha);
			yield return new WaitForEndOfFrame();
		}
		textMessage.gameObject.SetActive(false);
		textMessage.color = new Color(color, color, color, 1);
		yield return null;
	}
}
