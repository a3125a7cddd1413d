/*
 * Runs one timed round of a word-finding board game in Unity. Start loads the word lists, applies
 * the difficulty settings, picks a sprite resolution from the screen width and loads sprites.
 * NewGame then builds the board, lays out the seats, plays a 3-2-1 countdown and starts the clock.
 * While the round runs, Update counts the time down, spawns objects into free seats on a random
 * delay, fires hints and, in hard games with specials on, random swaps. Spawning, word selection,
 * matching and swapping all read and write the used, special and transition flags in board.Seats.
 * The terminate callbacks free seats, release pooled star and clock objects, and pick a new target
 * word once none of the current one is left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BoardManager : Singleton<BoardManager>
{
    [SerializeField]
    public Board board;
    [SerializeField]
    PoolStar starsPool;
    [SerializeField]
    PoolClock clockPool;
    [SerializeField]
    Camera mainCamera;

    [SerializeField]
    BoardInputManager boardInputManager;
    [SerializeField]
    BoardSounds boardSounds;

    [SerializeField]
    Text textWordToFind;
    [SerializeField]
    Text textRemainingTime;
    [SerializeField]
    Text textPoints;
    [SerializeField]
    Text textScoreOver;



    [SerializeField]
    Text textCount;
    [SerializeField]
    Text textCountBorder;
        

    [SerializeField]
    GameObject panelGame;
    [SerializeField]
    GameObject panelPause;
    [SerializeField]
    public GameObject panelGameOver;
    [SerializeField]
    GameObject panelRank;

    [SerializeField]
    public GameObject iconPoints;
    public RectTransform iconPointsRect;

    [SerializeField]
    public  GameObject iconClock;
    public RectTransform iconClockRect;
   
    public GameObject smokeObject;
    public GameObject clockObject;
    public GameObject bombObject;
    public GameObject starObject;

    /// <summary>
    /// Floor on visible objects: while fewer than this are active, Update spawns on every frame
    /// that has no timed spawn. SetSprites also preloads this many plus five sprites.
    /// </summary>
    int minNumberOfActiveObjects = 3;

    /// <summary>
    /// Seconds added by each AddTime call. Every call then shrinks it by the
    /// decreasingTimeBonusPerObject fraction.
    /// </summary>
    public float bonusTimePerObject = 2;
    /// <summary>
    /// SetGameMode overwrites this for each difficulty. The value is copied into matchTimeR only
    /// when the countdown ends.
    /// </summary>
    float matchTime = 180;
    /// <summary>
    /// Recomputed in NewGame from the board's object size.
    /// </summary>
    public int shakeAmount = 2;
    /// <summary>
    /// Seconds with no reset of timeSinceSelectedWord before Update highlights the target objects.
    /// </summary>
    int hintTime = 4;
    float decreasingTimeBonusPerObject = 0.01f;
    int initialNumberOfActiveObjects = 6;
    /// <summary>
    /// Set only by SetGameMode. SetScreenType divides by gameCols, so it has to run after
    /// SetGameMode.
    /// </summary>
    public int gameRows { get; private set; }
    public int gameCols { get; private set; }

    float currentSpawnDelay = 2f;

    //object types
    int bombNumber = 1000;
    /// <summary>
    /// Like the bomb number above, these special numbers sit outside the common sprite numbers 0 to
    /// 143. A special therefore can never match the target word.
    /// </summary>
    int starNumber = 1001;
    int clockNumber = 1002;

    /// <summary>
    /// With a second language active, this holds the second language and thisSecondWordsContainer
    /// holds the in-use one. Otherwise only this container is loaded.
    /// </summary>
    WordsContainer thisWordsContainer;
    WordsContainer thisSecondWordsContainer;
    /// <summary>
    /// Object number of the target word, also used as an index into the Words lists.
    /// selectedWordSeat is the seat it was picked from, and RandomSwap moves it along with its
    /// object.
    /// </summary>
    public int selectedWordNumber = 0;
    public int selectedWordSeat = 0;
    public float timeSinceSelectedWord = 0;

    /// <summary>
    /// Set by GetSecondLanguage and cleared by SelectNewWord. UpdateQuantity reads it so that count
    /// refreshes keep the same language.
    /// </summary>
    bool secondLanguageDisplay = false;

    /// <summary>
    /// Swap timing works like spawn timing. currentSwapDelay is drawn from timeBetweenSwap, and
    /// time beyond it carries over.
    /// </summary>
    bool swap = false;
    float timeSinceSwap;
    float currentSwapDelay;
    FloatRange timeBetweenSwap;

    /// <summary>
    /// Last whole second written to the clock label. The label is only rebuilt when the integer
    /// part of matchTimeR changes.
    /// </summary>
    int matchTimerPrueba;
    /// <summary>
    /// Remaining round time in seconds. Misses subtract from it and AddTime adds to it.
    /// </summary>
    public float matchTimeR;

    float timeSinceLastSpawn = 0;
    /// <summary>
    /// Incremented in the private SpawnObject overload and decremented in ObjectReset.
    /// </summary>
    public int numberOfActiveObjectsInScreen = 0;
    /// <summary>
    /// Pixel size of the loaded object sprites. SetScreenType chooses it and passes it to each
    /// BoardObject in Initialize.
    /// </summary>
    public int svgObjectsPxFileSize = 256;

    int points;
    
    FloatRange timeBetweenSpawns;

    /// <summary>
    /// While true, SpawnObject creates common objects only. Spawning a special sets it, which keeps
    /// specials to one at a time, and in this class only ObjectResetSpecial clears it. Easy mode
    /// starts with it set to true.
    /// </summary>
    bool specialInScreen = false;
    public bool gamePause = false;
    public bool gameHasStarted = false;

    /// <summary>
    /// Queue of preloaded common sprites used when there is no sprite sheet. GetSprite takes from
    /// it and CheckSprite refills it.
    /// </summary>
    List<SpriteObject> spriteObjects = new List<SpriteObject>();

    Sprite spriteBomb;
    Sprite spriteClock;
    Sprite spriteStar;

    string spriteDir;

    /// <summary>
    /// When true, every common sprite is loaded at once from spriteSheetDir and picked by index.
    /// </summary>
    bool spriteSheet;
    string spriteSheetDir;

    /// <summary>
    /// Asynchronous sprite loads still in flight. CheckSprite only adds one while fewer than two
    /// are pending.
    /// </summary>
    List<PendingRequests> pendingRequests = new List<PendingRequests>();
    Sprite[] spriteObjectsSheet;

    /// <summary>
    /// Common sprite numbers are drawn from 0 to this value minus one. In sheet mode they are used
    /// directly as indexes.
    /// </summary>
    int totalNumberOfObjects = 144;

    private void Awake()
    {
        // Stops the device screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    // Use this for initialization
    void Start()
    {
        // Input stays off until the countdown in NewGame finishes.
        boardInputManager.enabled = false;

        //Load the dictionary of words
        if (GameGeneralManager.gameGeneralManager.secondLanguageActive)
        {
            // The second language is loaded as the main list, so the target label shows it first.
            // GetSecondLanguage switches the label to the in-use language.
            thisWordsContainer = WordsContainer.Load("Translations/" + GameGeneralManager.gameGeneralManager.secondLanguage);
            thisSecondWordsContainer = WordsContainer.Load("Translations/" + GameGeneralManager.gameGeneralManager.inUseLanguage);
        }
        else
        { 
            thisWordsContainer = WordsContainer.Load("Translations/" + GameGeneralManager.gameGeneralManager.inUseLanguage);
        }

        // The order matters. SetScreenType divides by gameCols, which is zero until SetGameMode
        // runs. SetSprites needs spriteDir and minNumberOfActiveObjects from the two calls before
        // it.
        SetGameMode(GameGeneralManager.gameGeneralManager.selectedGameType);
        SetScreenType();
        SetSprites();


        StartCoroutine(NewGame());
    }


    
    // Update is called once per frame
    void Update()
    {

        if (gameHasStarted && !gamePause)
        {
            // Checked before subtracting, so the frame that finds 0.1 s or less left ends the
            // round. SetGameOver clears gameHasStarted, so this block does not run again.
            if (matchTimeR <= 0.1f)
            {
                SetGameOver();
                return;
            }

            matchTimeR -= Time.deltaTime;

            // For example, 75.4 s gives 1 minute and 15 seconds and shows "1:15". That text is
            // reused until the time drops below 75.
            if ((int)matchTimeR != matchTimerPrueba)
            {
                int minutes = Mathf.FloorToInt(matchTimeR / 60F);
                int seconds = Mathf.FloorToInt(matchTimeR - minutes * 60);
                string niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);

                textRemainingTime.text = niceTime;
                matchTimerPrueba = (int)matchTimeR;
            }

            timeSinceLastSpawn += Time.deltaTime;

            if (timeSinceLastSpawn >= currentSpawnDelay)
            {
                // Subtracting the delay instead of zeroing the timer keeps the overshoot. With a
                // 1.5 s delay and 1.6 s gathered, 0.1 s carries into the next wait.
                timeSinceLastSpawn -= currentSpawnDelay;

                currentSpawnDelay = timeBetweenSpawns.RandomInRange;
                SpawnObject();
            }

            else if (numberOfActiveObjectsInScreen < minNumberOfActiveObjects)
            {
                // Between timed spawns, one object spawns per frame until the floor is reached.
                SpawnObject();
            }

            timeSinceSelectedWord += Time.deltaTime;

            // Once hintTime passes, every occupied, settled seat holding the target starts its
            // found effect and plays a sound. Resetting the timer makes the hint repeat every
            // hintTime seconds.
            if (GameGeneralManager.gameGeneralManager.hintIsOn && timeSinceSelectedWord > hintTime)
            {

                //Start to found all seats with the selected word number
                for (int i = 0; i < board.Seats.Length; i++)
                {
                    if (!board.Seats[i].transition && board.Seats[i].used && board.Seats[i].obj.objectNumber == selectedWordNumber)
                    {
                        board.Seats[i].obj.StartToFound();
                        boardSounds.PlayNotFound();
                        timeSinceSelectedWord = 0;
                    }
                }
            }


            if (swap)
            {
                timeSinceSwap += Time.deltaTime;

                if (timeSinceSwap > currentSwapDelay)
                {
                    timeSinceSwap -= currentSwapDelay;
                    currentSwapDelay = timeBetweenSwap.RandomInRange;
                    StartCoroutine(RandomSwap());
                    boardSounds.PlaySwap();
                }
            }
        }

        // Orientation is checked on every frame, even while paused or before the round starts.
        if (Screen.orientation != lastOrientation)
        {
            SetNewOrientation();
            lastOrientation = Screen.orientation;
        }
    }

    ScreenOrientation lastOrientation;
    public int height;
    public float ratio;
    /// <summary>
    /// Uses the height and ratio saved in NewGame rather than the current screen size. Row and
    /// column counts are exchanged between landscape and portrait, and the width comes from the
    /// saved height and ratio.
    /// </summary>
    void SetNewOrientation()
    {

        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            SetOrientation(gameRows, gameCols, height, (int)(height * ratio), false);
        }
        else
        {
            SetOrientation(gameCols, gameRows, height, (int)(height / ratio), true);
        }
    }

    void SetOrientation(int cols, int rows, int screenH, int screenW, bool port)
    { 
        // Seat positions are recomputed first, then each seat's object is rescaled and moved to
        // its new spot. This relies on CreateBoardObjects having given every seat an object.
        board.AssignBoardPositions(cols, rows, screenH, screenW, port);

        for (int i = 0; i < board.Seats.Length; i++)
        {
            board.Seats[i].obj.RecalculateScale();
            board.Seats[i].obj.RecalculatePosition();
        }
    }
    /// <summary>
    /// Sending the app to the background pauses the round in the same way as the pause button.
    /// </summary>
    void OnApplicationPause(bool gameStatus)
    {
        SetPause(gameStatus);
    }

    public void SetPause(bool pauseStatus)
    {
        gamePause = pauseStatus;
        boardInputManager.enabled = !pauseStatus;
        panelPause.SetActive(pauseStatus);

        // A time scale of zero freezes Time.deltaTime and every WaitForSeconds in the coroutines
        // here. Update also stops its round logic through gamePause.
        Time.timeScale = pauseStatus ? 0 : 1;

        // During the countdown, the countdown digits are hidden while paused and shown again on
        // resume.
        if (!gameHasStarted)
        {
            textCount.gameObject.SetActive(!pauseStatus);
            textCountBorder.gameObject.SetActive(!pauseStatus);
        }

    }

    void SetGameOver()
    {
        boardInputManager.boardActive = false;
        gameHasStarted = false;
        textScoreOver.text = points.ToString() + "!";
        SetGameOverAd();
    }
    void SetGameOverAd()
    {
        // When the stored games-played count is exactly 3 or 40, the rank panel opens along with
        // the game-over panel. Otherwise the game-over panel appears only when the general
        // manager's object has an AdsManager component. The count only advances through
        // SetPanelGameOver.
        if (GameGeneralManager.gameGeneralManager.gamesPlayed == 3 || GameGeneralManager.gameGeneralManager.gamesPlayed == 40)
        {
            boardSounds.PlayClick();
            panelRank.SetActive(true);
            SetPanelGameOver();
        }
        else
        {
            AdsManager adsManager = GameGeneralManager.gameGeneralManager.gameObject.GetComponent<AdsManager>();
            if (adsManager != null)
            {
                SetPanelGameOver();
            }
        }
    }

    public void SetPanelGameOver()
    {
        panelGameOver.SetActive(true);
        CheckScore(points, GameGeneralManager.gameGeneralManager.selectedGameType);
        boardSounds.PlayGameOver();

    }

    void CheckScore(int score, GameType tipoJuego)
    {

        // The count is kept in PlayerPrefs under "gamesPlayed", and Save writes it out at once.
        // Score and game type are then passed to PlayServicesReport.
        GameGeneralManager.gameGeneralManager.gamesPlayed++;
        PlayerPrefs.SetInt("gamesPlayed", GameGeneralManager.gameGeneralManager.gamesPlayed);
        PlayerPrefs.Save();
        PlayServicesReport.ReportGame(tipoJuego, score);
    }

    public void ResetGame()
    {
        boardInputManager.boardActive = true;
        // Reloads the scene at build index 1 to start a fresh round. BackToMenu loads build index
        // 0.
        SceneManager.LoadScene(1);
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene(0);
    }

    void SetScreenType()
    {
        // Width in pixels per column chooses the sprite resolution. A 720-pixel-wide screen with 7
        // hard columns gives 102, which selects the 128 folder and the sheet. Easy mode with 3
        // columns gives 240, which selects 256.
        int sizeOfThisScreen = Screen.width / gameCols;


        spriteSheet = false;
            

        //set what sprites to use if its iphone4
        if (sizeOfThisScreen < 64)
        {
            spriteSheet = true;
            spriteSheetDir = "objects64sheet";
            spriteDir = "objects64/";
            svgObjectsPxFileSize = 64;
        }
        else if (sizeOfThisScreen < 128)
        {
            if (GameGeneralManager.gameGeneralManager.selectedGameType == GameType.hard)
            {
                spriteSheet = true;
                spriteSheetDir = "objects128sheet";
            }

                // spriteDir is set in the sheet branch as well, because the bomb, clock and star
                // sprites are loaded one by one from it in every mode.
                spriteDir = "objects128/";
                svgObjectsPxFileSize = 128;
        }
        else if (sizeOfThisScreen < 160)
        {
            spriteDir = "objects160/";
            svgObjectsPxFileSize = 160;
        }
        else
        {
            spriteDir = "objects256/";
            svgObjectsPxFileSize = 256;
        }
        
    }

    void SetGameMode(GameType thisGame)
    {
        // Each case sets the full difficulty profile. A GameType not listed here keeps the field
        // defaults.
        switch (thisGame)
        {
            case GameType.easy:
                minNumberOfActiveObjects = 3;
                bonusTimePerObject = 0.2f;
                matchTime = 60;
                initialNumberOfActiveObjects = 6;
                hintTime = 8;
                swap = false;
                specialInScreen = true;
                gameRows = 4;
                gameCols = 3;
                timeBetweenSpawns.min = 0.5f;
                timeBetweenSpawns.max = 2;
                break;
            case GameType.medium:
                minNumberOfActiveObjects = 6;
                bonusTimePerObject = 0.15f;
                matchTime = 60;
                initialNumberOfActiveObjects = 17;
                hintTime = 10;
                swap = false;
                // With specials turned on, specialInScreen starts false so that SpawnObject can
                // roll for specials. In hard mode the same setting also turns on random swaps.
                specialInScreen = !GameGeneralManager.gameGeneralManager.specialIsOn;
                gameRows = 8;
                gameCols = 5;
                timeBetweenSpawns.min = 0.5f;
                timeBetweenSpawns.max = 1.5f;


                break;
            case GameType.hard:
                minNumberOfActiveObjects = 9;
                bonusTimePerObject = 0.1f;
                matchTime = 60;
                initialNumberOfActiveObjects = 25;
                hintTime = 14;
                swap = GameGeneralManager.gameGeneralManager.specialIsOn;
                specialInScreen = !GameGeneralManager.gameGeneralManager.specialIsOn;
                gameRows = 11;
                gameCols = 7;
                timeSinceSwap = 0;
                timeBetweenSwap.max = 3f;
                timeBetweenSwap.min = 5;
                timeBetweenSpawns.min = 0.5f;
                timeBetweenSpawns.max = 1.2f;

                break;
        }
    }
   
    IEnumerator NewGame()
    {
        // Both first delays are drawn from the ranges that SetGameMode has just filled.
        currentSwapDelay = timeBetweenSwap.RandomInRange;
        currentSpawnDelay = timeBetweenSpawns.RandomInRange;

        board.CreateBoard(gameCols, gameRows);

        //Set all the objects positions
        lastOrientation = Screen.orientation;
        // Start height and ratio are kept for SetNewOrientation, which rebuilds the layout from
        // them after a rotation.
        height = Screen.height;

        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            board.AssignBoardPositions(gameRows, gameCols, Screen.height, Screen.width, false);
            ratio = (float)Screen.width / (float)Screen.height;
        }
        else
        {
            board.AssignBoardPositions(gameCols, gameRows, Screen.height, Screen.width, true);
            ratio = (float)Screen.height / (float)Screen.width;
        }

        // Integer division, so an object size of 128 gives a shake of 4.
        shakeAmount = board.objectSize / 32;

        // Objects are created in parallel with the countdown, and the initial spawn begins about
        // half a second later.
        StartCoroutine(CreateBoardObjects());

        textCount.gameObject.SetActive(true);
        // Started by name so that the StopCoroutine call with the same string can stop it once the
        // countdown ends.
        StartCoroutine("MoveTimeText");
       
        yield return new WaitForSeconds(0.5f);
        textCount.text = "3";
        textCountBorder.text = "3";
        boardSounds.PlayCountDown(3);
        // Each countdown step waits here while paused. The following WaitForSeconds is already
        // frozen by the zero time scale.
        if (gamePause)
        {
            yield return new WaitUntil(() => gamePause == false);
        }

        yield return new WaitForSeconds(1);
        textCount.text = "2";
        textCountBorder.text = "2";
        boardSounds.PlayCountDown(2);

        if (gamePause)
        {
            yield return new WaitUntil(() => gamePause == false);
        }

        yield return new WaitForSeconds(1);
        textCount.text = "1";
        textCountBorder.text = "1";
        boardSounds.PlayCountDown(1);
        if (gamePause)
        {
            yield return new WaitUntil(() => gamePause == false);
        }
        yield return new WaitForSeconds(1);
        textCount.gameObject.SetActive(false);
        textCountBorder.gameObject.SetActive(false);

        StopCoroutine("MoveTimeText");
        // The clock only starts after the countdown. SelectNewWord expects at least one occupied
        // common seat, and InitialSpawn has been filling seats since early in the countdown.
        matchTimeR = matchTime;
        SelectNewWord();
        gameHasStarted = true;
        boardInputManager.enabled = true;
     
    }

    IEnumerator CreateBoardObjects()
    {
        // Each seat gets one instance of this prefab. Only the sprite changes later, and specials
        // replace the component rather than the object.
        GameObject Prefab = Resources.Load<GameObject>("ObjectCommon");
        //Set the requested number of game objects (the object size and the container are all the same, just the images will change)

        for (int i = 0; i < board.Seats.Length; i++)
        {
            if (board.Seats[i].obj == null)
            {
                GameObject thisObject = Instantiate(Prefab, new Vector3(board.Seats[i].pos.x, board.Seats[i].pos.y, 0), Quaternion.identity);
                // The BoardObject sits on the first child. The parent is the object that gets
                // shown and hidden throughout this class.
                board.Seats[i].obj = thisObject.transform.GetChild(0).GetComponent<BoardObject>();
                board.Seats[i].obj.Initialize(i, svgObjectsPxFileSize);

                board.Seats[i].used = false;
                board.Seats[i].special = false;
                board.Seats[i].transition = false;
                // Seats start empty and hidden until SpawnObject activates them.
                board.Seats[i].obj.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(InitialSpawn());
  
    }

    IEnumerator InitialSpawn()
    {
        //Spawn all the initial Words with a small delay
        float timeBetweenInitialSpawns = (140 / initialNumberOfActiveObjects) * 0.01f;
        // Integer division runs before scaling. Easy gives 140/6 = 23, so 0.23 s between spawns;
        // medium gives 0.08 s and hard gives 0.05 s.
        while (numberOfActiveObjectsInScreen < initialNumberOfActiveObjects)
        {
            SpawnObject();
            yield return new WaitForSeconds(timeBetweenInitialSpawns);
        }
    }

    /// <summary>
    /// During the countdown, the clock label counts up from 0:00 toward matchTime in matchTime/190
    /// steps. With 60 s, each step adds about 0.316 s. Each step waits at least one frame, so the
    /// real speed depends on frame rate.
    /// </summary>
    IEnumerator MoveTimeText()
    {
        float movingTime = 0f;
        float timeToAdd = matchTime / 190f;
        while (movingTime < matchTime)
        {
            while (gamePause)
            {
                yield return null;
            }

            movingTime = movingTime + timeToAdd;
            int minutes = Mathf.FloorToInt(movingTime / 60F);
            int seconds = Mathf.FloorToInt(movingTime - minutes * 60);
            string niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);

            textRemainingTime.text = niceTime;

            yield return new WaitForSeconds(0.01f);
        }
    }

    void SetSprites()
    {
        // Special sprites are loaded one by one in both modes.
        spriteBomb = Resources.Load<Sprite>(spriteDir + "bomb");
        spriteClock = Resources.Load<Sprite>(spriteDir + "clock");
        spriteStar = Resources.Load<Sprite>(spriteDir + "star");

        if (spriteSheet)
        {
            spriteObjectsSheet = Resources.LoadAll<Sprite>(spriteSheetDir);
        }
        else
        {
            spriteObjects = new List<SpriteObject>();

            // Preloads minNumberOfActiveObjects + 5 random sprites, for example 8 in easy or 14 in
            // hard. Numbers are drawn independently, so duplicates can occur.
            for (int i = 0; i < minNumberOfActiveObjects + 5; i++)
            {
                spriteObjects.Add(SyncLoadSprite(Random.Range(0, totalNumberOfObjects)));
            }
        }

        
    }
    PendingRequests AsyncLoadSprite(int SpriteN)
    {
        // Starts a non-blocking load. CheckSprite moves the result into spriteObjects once the
        // request reports isDone.
        return new PendingRequests(SpriteN, Resources.LoadAsync<Sprite>(spriteDir + SpriteN.ToString()));
    }

    SpriteObject SyncLoadSprite(int SpriteNumber)
    {
        return new SpriteObject(SpriteNumber, Resources.Load<Sprite>(spriteDir + SpriteNumber.ToString()));
    }

    SpriteObject GetSprite()
    {
        if (spriteSheet)
        {
            // Sheet mode indexes the sheet directly, so the sheet needs an entry for each number
            // below totalNumberOfObjects.
            int thisSprite = Random.Range(0, totalNumberOfObjects);
            return new SpriteObject(thisSprite, spriteObjectsSheet[thisSprite]);
        }
        else
        {
            int availableSprite = AvailableSprite();
            if (availableSprite != -1)
            {
                // When fewer than four sprites are queued, a top-up starts before one is taken.
                // CheckSprite only appends to spriteObjects, so availableSprite stays a valid
                // index.
                if (spriteObjects.Count < 4)
                {
                    CheckSprite();
                }
                SpriteObject thisSprite = spriteObjects[availableSprite];
                spriteObjects.Remove(spriteObjects[availableSprite]);

                return thisSprite;
            }
            else
            {
                // With no loaded sprite queued, a top-up is started for later, and this spawn
                // falls back to a blocking load.
                CheckSprite();
                return SyncLoadSprite(Random.Range(0, totalNumberOfObjects));
            }
        }
    }
    void CheckSprite()
    {

        // Pending requests are capped at two, with at most one new request per call.
        if (pendingRequests.Count < 2)
        {
            pendingRequests.Add(AsyncLoadSprite(Random.Range(0, totalNumberOfObjects)));
        }

        for (int i = 0; i < pendingRequests.Count; i++)
        {
            if (pendingRequests[i].Request.isDone)
            {
                spriteObjects.Add(new SpriteObject(pendingRequests[i].objectNumber, (Sprite)pendingRequests[i].Request.asset));
                pendingRequests.Remove(pendingRequests[i]);
                // Steps back after a removal so the entry that shifted into slot i is checked too.
                // With pending [A done, B loading], A is moved and B is checked next.
                i--;
            }

        }
    }

    /// <summary>
    /// Returns the first queued entry whose sprite loaded, or -1 when the queue is empty or every
    /// sprite is null. Null entries are skipped and left in place.
    /// </summary>
    int AvailableSprite()
    {
        for (int i = 0; i < spriteObjects.Count; i++)
        {
            if (spriteObjects[i].objectSprite != null)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Pairs an object number with its sprite, so that a spawned object's number always matches the
    /// picture shown.
    /// </summary>
    public struct SpriteObject
    {
        public int objectNumberSprite;
        public Sprite objectSprite;
        public SpriteObject(int number, Sprite sprite) : this()
        {
            objectNumberSprite = number;
            objectSprite = sprite;
        }
    }

    /// <summary>
    /// An asynchronous sprite load together with the object number it was started for.
    /// </summary>
    struct PendingRequests
    {
        public int objectNumber;
        public ResourceRequest Request;
        public PendingRequests(int number, ResourceRequest request) : this()
        {
            objectNumber = number;
            Request = request;
        }
    }
    public void SpawnObject()
    {
        // Does nothing when no seat is free.
        if (board.CheckNumberOfAvailableSeats(board.Seats) > 0)
        {
            boardSounds.PlayPop();

            //Find an available seat position to spawn
            int randomSeat = board.CheckForRandomPosition(board.Seats);
            if (!specialInScreen)
            {
                // Gives each special a 1-in-25 chance, since Random.Range with ints returns 0 to
                // 24, and a common object 22 in 25.
                int numberForSpecial = Random.Range(0, 25);

                switch (numberForSpecial)
                {
                    case 0:
                        SpawnBomb(randomSeat);
                        break;

                    case 1:
                        SpawnClock(randomSeat);
                        break;

                    case 2:
                        SpawnStar(randomSeat);
                        break;
                    default:
                        SpawnCommon(randomSeat);
                        break;
                }
            }
            else
            {
                SpawnCommon(randomSeat);
            }
        }
    }

    void SpawnCommon(int seat)
    {
        SpriteObject SpriteObjectNumber = GetSprite();
 
        SpawnObject(seat, SpriteObjectNumber.objectNumberSprite, false, SpriteObjectNumber.objectSprite);

        // A new copy of the target word after the round has started changes the count shown on the
        // label.
        if (SpriteObjectNumber.objectNumberSprite == selectedWordNumber && gameHasStarted)
        {
            UpdateQuantity();
        }
    }
    void SpawnBomb(int seat)
    {

        // The component is swapped before the shared spawn step, so AssignGraphic runs on the new
        // special component.
        SpawnSpecial<ObjectBomb>(seat);
        SpawnObject(seat, bombNumber, true, spriteBomb);
    }

    void SpawnStar(int seat)
    {
        SpawnSpecial<ObjectStar>(seat);
        SpawnObject(seat, starNumber, true, spriteStar);
    }

    void SpawnClock(int seat)
    {
        SpawnSpecial<ObjectClock>(seat);
        SpawnObject(seat, clockNumber, true, spriteClock);
    }

    /// <summary>
    /// Shared final step of every spawn. It counts the object, marks the seat used with its special
    /// flag, shows the parent and assigns number and sprite.
    /// </summary>
    void SpawnObject(int seat, int objNum, bool special, Sprite spriteToload)
    {
        numberOfActiveObjectsInScreen++;
        board.Seats[seat].used = true;
        board.Seats[seat].special = special;

        board.Seats[seat].obj.gameObject.transform.parent.gameObject.SetActive(true);
        board.Seats[seat].obj.AssignGraphic(objNum, spriteToload);
    }

    void SpawnSpecial<T>(int seat) where T : BoardObject
    {
        GameObject AttachTo = board.Seats[seat].obj.gameObject;
        // Destroy removes the old component at the end of the frame, but the seat already points
        // at the new component. The new component is told its seat because it starts fresh.
        Destroy(board.Seats[seat].obj);
        board.Seats[seat].obj = AttachTo.AddComponent<T>();
        board.Seats[seat].obj.seat = seat;
        specialInScreen = true;
    }


    public void CommonObjectTerminate(GameObject objectTerminate, int seat)
    {
        // A match resets the hint timer and releases one pooled star and one pooled clock from the
        // object's position.
        timeSinceSelectedWord = 0;
        StartCoroutine(SpawningThings(objectTerminate.transform.position, 1, 1));

        ObjectReset(seat);
        // ObjectReset runs ReleaseSeat up to its first wait, so this seat is already unused and in
        // transition and is left out of the count. Zero means the last copy was found, so a new
        // word is chosen.
        int cantidadEncontradas = MatchedWords(selectedWordNumber);

        if (cantidadEncontradas == 0)
        {
            SelectNewWord();
        }
        else
        {
            UpdateQuantity();
        }

        boardSounds.PlaySmoke();

    }
    public void BombObjectTerminate(GameObject bombTerminate, int seat, bool founded)
    {
        ObjectReset(seat);
        // A bomb frees its seat and turns back into a common object, but gives no stars or clocks.
        ObjectResetSpecial<ObjectBomb>(bombTerminate, seat);

        if (founded)
        {
            boardSounds.PlayExplotion();
        }
    }

    public void StarObjectTerminate(GameObject starTerminate, int seat, bool founded)
    {
        ObjectReset(seat);
        ObjectResetSpecial<ObjectStar>(starTerminate, seat);

        if (founded)
        {
            timeSinceSelectedWord = 0;
            boardSounds.PlayStar();
            // A found star releases four stars and one clock. A found clock below releases one
            // star and three clocks.
            StartCoroutine(SpawningThings(starTerminate.transform.position, 4, 1));
        }
    }

    public void ClockObjectTerminate(GameObject clockTerminate, int seat, bool founded)
    {
        ObjectReset(seat);

        ObjectResetSpecial<ObjectClock>(clockTerminate, seat);
        
        if (founded)
        {
            timeSinceSelectedWord = 0;
            boardSounds.PlayClock();
            StartCoroutine(SpawningThings(clockTerminate.transform.position, 1, 3));
        }
    }

    public void ObjectReset(int seat)
    { 
        // Hides the object and clears its sprite. Clearing rdyToSwap makes any RandomSwap that is
        // flickering this object give up.
        numberOfActiveObjectsInScreen--;
        board.Seats[seat].obj.svgRenderer.sprite = null;
        board.Seats[seat].obj.gameObject.transform.parent.gameObject.SetActive(false);
        board.Seats[seat].obj.rdyToSwap = false;
        // The seat stays in transition for one second. The hint, swap, word-selection and counting
        // loops here all skip seats in that state.
        StartCoroutine(ReleaseSeat(seat));
    }

    public void ObjectResetSpecial<T>(GameObject gameObjectToReset, int seatTo) where T : BoardObject
    {
        Destroy(gameObjectToReset.GetComponent<T>());
        // The seat goes back to a plain ObjectCommon and specials may spawn again. The old
        // component is destroyed at the end of the frame.
        board.Seats[seatTo].obj = gameObjectToReset.AddComponent<ObjectCommon>();
        board.Seats[seatTo].obj.seat = seatTo;
        board.Seats[seatTo].obj.RecalculateScale();
        specialInScreen = false;
    }

    public void ObjectMissed()
    {
        boardSounds.PlayMiss();
        
        // A miss costs one second of round time. The camera shakes, the device vibrates, the word
        // label flips and the clock flashes red.
        matchTimeR--;
        mainCamera.GetComponent<BoardCamera>().Shake();
        Handheld.Vibrate();
        textWordToFind.GetComponent<Animator>().SetTrigger("Flip");
        StartCoroutine(timeMiss());
    }
    IEnumerator ReleaseSeat(int seatToClear)
    {
        board.Seats[seatToClear].transition = true;
        board.Seats[seatToClear].used = false;
        // This is scaled time, so a pause lengthens the transition.
        yield return new WaitForSeconds(1);
        board.Seats[seatToClear].transition = false;
        yield return null;
    }


    IEnumerator timeMiss()
    {
        iconClock.GetComponent<Image>().color = new Color(1, 0, 0, 1);
        textRemainingTime.color = new Color(1, 0, 0, 1);


        yield return new WaitForSeconds(0.3f);

        // After 0.3 s, the clock icon and time text go back to grey and black.
        iconClock.GetComponent<Image>().color = new Color(0.28f, 0.28f, 0.28f, 1);
        textRemainingTime.color = new Color(0, 0, 0, 1);

        yield return null;
    }
    public void AddTime()
    {
        boardSounds.PlayFlyingClock();
        // Bonus time shrinks by 1% per call. With 0.15, the first call adds 0.15, the next adds
        // 0.1485 and the one after about 0.147.
        matchTimeR += bonusTimePerObject;
        bonusTimePerObject -= bonusTimePerObject * decreasingTimeBonusPerObject;
    }

    public void AddPoints()
    {
        boardSounds.PlayFlyingStar();
        points++;
        textPoints.text = points.ToString();
    }

    public IEnumerator SpawningThings(Vector3 possToSpawn, int factorStar, int factorClock)
    {
        int max;

        // One star and one clock go out per 0.1 s step for as many steps as the larger factor.
        // With (4, 1), step 0 releases both and steps 1 to 3 release stars only.
        if (factorStar > factorClock)
        {
            max = factorStar;
        }
        else
        {
            max = factorClock;
        }

        for (int i = 0; i < max; i++)
        {
            if (i < factorStar)
            {
                GameObject star = starsPool.GetPooledObject();

                star.transform.position = possToSpawn;
                star.SetActive(true);

            }
            if (i < factorClock)
            {
                GameObject clock = clockPool.GetPooledObject();

                clock.transform.position = possToSpawn;
                clock.SetActive(true);
            }

            yield return new WaitForSeconds(0.1f);
        }
        yield return null;
    }

    IEnumerator RandomSwap()
    {

        List<int> availableSeats = new List<int>();
        for (int i = 0; i < board.Seats.Length; i++)
        {
            // Only occupied, settled, common seats can swap. Fewer than two means this swap is
            // skipped.
            if (board.Seats[i].used && !board.Seats[i].transition && !board.Seats[i].special)
            {
                availableSeats.Add(i);
            }
        }

        if (availableSeats.Count < 2)
        {
            yield break;
        }

        int randomIndex = Random.Range(0, availableSeats.Count);
        int selectedSwapObjectOne = availableSeats[randomIndex];
        // The first pick is removed before the second is drawn, so the two seats are always
        // different.
        availableSeats.RemoveAt(randomIndex);

        int selectedSwapObjectTwo = availableSeats[Random.Range(0, availableSeats.Count)];
     
        board.Seats[selectedSwapObjectOne].obj.rdyToSwap = true;
        board.Seats[selectedSwapObjectTwo].obj.rdyToSwap = true;
        
        boardSounds.PlaySwap();

        //Flickering animation
        for (int i = 0; i < 25; i++)
        {
            // Up to 25 flicker steps of 0.1 s. Once either object is reset or the round ends, the
            // remaining steps finish without waiting.
            if (gameHasStarted && board.Seats[selectedSwapObjectOne].obj.rdyToSwap && board.Seats[selectedSwapObjectTwo].obj.rdyToSwap)
            {
                board.Seats[selectedSwapObjectOne].obj.svgRenderer.color = new Color(1, 1, 1, Random.Range(0.3f, 1));
                board.Seats[selectedSwapObjectTwo].obj.svgRenderer.color = new Color(1, 1, 1, Random.Range(0.3f, 1));
                yield return new WaitForSeconds(0.1f);
            }
        }

        board.Seats[selectedSwapObjectOne].obj.svgRenderer.color = new Color(1, 1, 1, 1);
        board.Seats[selectedSwapObjectTwo].obj.svgRenderer.color = new Color(1, 1, 1, 1);
        if (board.Seats[selectedSwapObjectOne].obj.rdyToSwap && board.Seats[selectedSwapObjectTwo].obj.rdyToSwap)
        {
            boardSounds.PlaySwapFinish();
            BoardObject tempObj = board.Seats[selectedSwapObjectOne].obj;
            int tempSeat = board.Seats[selectedSwapObjectOne].obj.seat;

            // The two BoardObjects trade seats, and their seat fields are exchanged to match. If
            // seat one held A and seat two held B, A ends with seat two and B with seat one before
            // each moves to its new position.
            board.Seats[selectedSwapObjectOne].obj = board.Seats[selectedSwapObjectTwo].obj;
            board.Seats[selectedSwapObjectTwo].obj = tempObj;

            board.Seats[selectedSwapObjectTwo].obj.seat = board.Seats[selectedSwapObjectOne].obj.seat;
            board.Seats[selectedSwapObjectOne].obj.seat = tempSeat;

            board.Seats[selectedSwapObjectOne].obj.RecalculatePosition();
            board.Seats[selectedSwapObjectTwo].obj.RecalculatePosition();


            // The target's seat index follows its object to the other seat.
            if (selectedWordSeat == selectedSwapObjectOne)
            {
                selectedWordSeat = selectedSwapObjectTwo;
            }
            else if (selectedWordSeat == selectedSwapObjectTwo)
            {
                selectedWordSeat = selectedSwapObjectOne;
            }


        }
        else
        {
            // The swap was cancelled, so both flags are cleared and the objects stay put.
            board.Seats[selectedSwapObjectOne].obj.rdyToSwap = false;
            board.Seats[selectedSwapObjectTwo].obj.rdyToSwap = false;
        }
    }

    public void SelectNewWord()
    {

        List<int> availableSeats = new List<int>();
        for (int i = 0; i < board.Seats.Length; i++)
        {
            // Candidates are occupied, settled, common seats. With none available, the index
            // lookup below has nothing to pick from.
            if (board.Seats[i].used && !board.Seats[i].special && !board.Seats[i].transition)
            {
                availableSeats.Add(i);
            }
        }

        selectedWordSeat = availableSeats[Random.Range(0, availableSeats.Count)];
        selectedWordNumber = board.Seats[selectedWordSeat].obj.objectNumber;


        textWordToFind.GetComponent<Animator>().SetTrigger("New");

        // Word lists are indexed by object number, so each list needs an entry for every common
        // number.
        textWordToFind.text = QuantityAndWord(selectedWordNumber, thisWordsContainer.Words[selectedWordNumber].NameId);
        timeSinceSelectedWord = 0;
        secondLanguageDisplay = false;

    }

    int MatchedWords(int sWN)
    {
        int quantity = 0;
        for (int i = 0; i < board.Seats.Length; i++)
        {
            // Only occupied, settled seats count. Special numbers never equal a common number.
            if (board.Seats[i].used && !board.Seats[i].transition)
            {
                if (board.Seats[i].obj.objectNumber == sWN)
                {
                    quantity++;
                }
            }
        }
        return quantity;
    }

    public string GetSecondLanguage()
    {
        // Later count refreshes from UpdateQuantity stay in this language until SelectNewWord
        // resets it. This needs thisSecondWordsContainer, which Start loads only when a second
        // language is active.
        secondLanguageDisplay = true;
        return QuantityAndWord(selectedWordNumber, thisSecondWordsContainer.Words[selectedWordNumber].NameId);
    }


    public string QuantityAndWord(int objNumber, string objName)
    {
        int quantity = MatchedWords(objNumber);

        // The count is shown only when it is not exactly one. Three copies give "3 " followed by
        // the name, and zero gives "0 " followed by the name.
        if (quantity != 1)
		{
            return quantity.ToString() + " " + objName;
        }

        return objName;

    }

    public void UpdateQuantity()
    {
        // Rebuilds the label in whichever language it currently shows.
        if (secondLanguageDisplay)
        {
            textWordToFind.text = QuantityAndWord(selectedWordNumber, thisSecondWordsContainer.Words[selectedWordNumber].NameId);
        }
        else
        {
            textWordToFind.text = QuantityAndWord(selectedWordNumber, thisWordsContainer.Words[selectedWordNumber].NameId);
        }
    }

}
