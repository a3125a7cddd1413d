using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Lives across scenes and holds the settings, the games played and the achievements data.
/// </summary>
public class GameGeneralManager : MonoBehaviour
{
    public static GameGeneralManager gameGeneralManager;

    public bool firstUse = true;
    public bool tutorial;

    public SystemLanguage inUseLanguage;
    public int inUseLanguageNumber;
    public UIWord inUseUIWords;
    public SystemLanguage secondLanguage;
    public int secondLanguageNumber;
    public bool secondLanguageActive;

    public bool musicIsOn;
    public bool soundIsOn;
    public bool specialIsOn;
    public bool hintIsOn;
    public bool rotationIsOn;

    public int gamesPlayed;
    public GameType selectedGameType;
    public GameData gameData = new GameData();

    void Awake()
    {
        if (gameGeneralManager != null)
        {
            Destroy(gameObject);
            return;
        }
        gameGeneralManager = this;
        DontDestroyOnLoad(gameObject);
        PlayGamesPlatform.Activate();
    }

    void Start()
    {
        // PlayServicesPanel and MainUI store 1 once the player has agreed to sign in.
        if (PlayerPrefs.GetInt("PlayServices") == 1)
        {
            PlayServicesSignIn();
        }
    }

    public void PlayServicesSignIn()
    {
        Social.localUser.Authenticate((bool success) => {
            if (success)
            {
                PlayServicesReport.ReportPending();
            }
        });
    }

    public void SetRotation(bool rotationOn)
    {
        rotationIsOn = rotationOn;
        Screen.orientation = rotationOn ? ScreenOrientation.AutoRotation : ScreenOrientation.Portrait;
    }

    /// <summary>
    /// Queues a score for ReportPending in the first free slot, growing the array when it is full.
    /// </summary>
    public void SaveScoreToReport(MatchData match)
    {
        if (gameData.Matches == null)
        {
            gameData.Matches = new MatchData[0];
        }
        int slot = System.Array.FindIndex(gameData.Matches, m => !m.used);
        if (slot == -1)
        {
            slot = gameData.Matches.Length;
            System.Array.Resize(ref gameData.Matches, slot + 1);
        }
        gameData.Matches[slot] = match;
        gameData.matchesToReport = true;
        gameData.toReport = true;
    }
}
