/*
 * Runs one round of play. Setup prepares the pools, the color list, the level config and a queue
 * of upcoming cube colors. GameRoutine then spawns one portal per side and loops every frame: it
 * applies the latest tap, spawns cubes on a timer set by mode and difficulty level, and ends the
 * game once eight cubes are stacked and the top one has landed. _colorQueue holds one color per
 * live cube, in stack order, plus lookahead entries. SetPortals reads its distinct colors to
 * decide which portal to bring in. A tap sends the bottom cube toward the tapped side's front
 * portal; a match scores and may raise the level, while a miss ends the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : SingletonBehavior<GameManager>
{
    /// <summary>
    /// Stack cap. SpawnCube adds nothing once it is reached, and GameRoutine ends the game when the
    /// cube at index 7 has landed.
    /// </summary>
    private const int _kCubeMaxCount = 8;

    public enum GameMode
    {
        Normal = 0,
        Insane
    }

    public enum ScreenSide
    {
        Left = 0,
        Right
    }

    public delegate void CubeListChanged();
    public delegate void CubeToPortalColorMatched();
    public delegate void DifficultyLevelChanged(int difficultyLevel);

    public static event CubeToPortalColorMatched onCubeToPortalColorMatched;
    public static event CubeListChanged onCubeSpawned;
    public static event CubeListChanged onCubeListChanged;
    public static event DifficultyLevelChanged onDifficultyLevelChanged;

    [SerializeField]
    private Transform _cubeSpawnPoint;
    [SerializeField]
    private Transform _cubeGroundPoint;
    [SerializeField]
    private Transform _portalLeftSpawnPoint;
    [SerializeField]
    private Transform _portalRightSpawnPoint;

    [SerializeField]
    private float _cubeFallSpeed = 20.0f;

    [SerializeField]
    private float _horizontalSpawnOffset = 0.05f;

    [SerializeField]
    private Transform[] _portalLeftPositions = new Transform[2];
    [SerializeField]
    private Transform[] _portalRightPositions = new Transform[2];

    [SerializeField]
    private GameObject _cubeShadow;

    [SerializeField]
    private LevelConfigurator _configurator;

    /// <summary>
    /// Being static, the mode is shared by every instance and kept across scene reloads.
    /// </summary>
    private static GameMode _gameMode;

    private List<Portal> _portalsLeftList;
    private List<Portal> _portalsRightList;
    private List<Cube> _cubesList;
    /// <summary>
    /// While the game runs, entry i is the color of _cubesList[i]. Entries past the stack are
    /// colors not yet spawned.
    /// </summary>
    private List<ColorAssetManager.ColorType> _colorQueue;
    private int _cubeCount;
    private int _currentDifficultyLevel;
    private bool _isGameOver;
    private bool _isGameRunning;
    private bool _spawnImmediately;
    /// <summary>
    /// -1 means no pending tap, while 0 and 1 match the ScreenSide values so ProcessInput can cast
    /// the value directly.
    /// </summary>
    private int _userLastInput = -1;

    #region Properties

    public static GameMode CurrentGameMode { get { return _gameMode; } set { _gameMode = value; } }
    public bool IsGameOver { get { return _isGameOver; } }
    public bool IsGameRunning { get { return _isGameRunning; } }

    //returns on wich side of the screen the first cube in the list should be
    public ScreenSide CurrentCubeRightSide
    {
        // Returns Left only if the left front portal matches the head of the queue. Otherwise it
        // returns Right, including when the queue is empty or neither portal matches.
        get
        {
            if (_colorQueue.Count == 0)
            {
                return ScreenSide.Right;
            }

            if (DoCubeAndPortalColorMatch(ScreenSide.Left, _colorQueue[0]))
            {
                return ScreenSide.Left;
            }

            return ScreenSide.Right;
        }
    }

    public int CubeCount { get { return _cubeCount; } }
    public int StackedCubesCount { get { return _cubesList.Count; } }
    public int CurrentLevel { get { return _currentDifficultyLevel; } }
    public LevelConfigurator Configurator { get { return _configurator; } }

    private Vector3 CubeSpawnPosition
    {
        get
        {
            // Adds horizontal jitter. With an offset of 0.05, the x lands anywhere from 0.05 left
            // to 0.05 right of the spawn point. The y is never changed, which UpdateCubeShadow
            // relies on.
            return _cubeSpawnPoint.position + Random.Range(-_horizontalSpawnOffset, _horizontalSpawnOffset) * Vector3.right;
        }
    }

    private Vector3 PortalLeftSpawnPosition { get { return _portalLeftSpawnPoint.position; } }
    private Vector3 PortalRightSpawnPosition { get { return _portalRightSpawnPoint.position; } }
    #endregion

    private void OnEnable()
    {
        EasyTouch.On_TouchStart += OnTap;
    }

    private void OnDisable()
    {
        EasyTouch.On_TouchStart -= OnTap;
    }

    private void Start()
    {
        _cubeShadow.transform.localScale = Vector3.zero;

        // On first boot this shows the main menu and possibly a boot ad. Otherwise it goes
        // straight into a new round.
        if (LoaderManager.Instance.FirstBoot)
        {
            AudioManager.Instance.PlayMenuMusic();
            UIGame.Instance.ShowMainMenuUI();

            if (LoaderManager.Instance.FirstBoot)
            {
                StartCoroutine(WaitForBootInterstitial());
            }
        }
        else
        {
            AudioManager.Instance.PlayGameMusic();
            UIGame.Instance.ShowGameUI();
            AdManager.Instance.LoadAd(AdManager.AdPlacement.Interstitial);
            Setup();
            StartGame();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !IsGameRunning)
        {
            Application.Quit();
        }
    }

    private void OnTap(Gesture gesture)
    {
        // A touch on the right half records 1 and on the left half 0. Only the latest tap before
        // ProcessInput runs is kept.
        _userLastInput = (gesture.NormalizedPosition().x > 0.5f) ? 1 : 0;
    }

    private IEnumerator WaitForBootInterstitial()
    {
        // On the first boot that reaches here, the key is only written and no ad is shown. Later
        // boots wait for the boot ad.
        bool skippedAdOnFirstBoot = DataLoader.Instance.HasKey("SkippedAdOnFirstBoot");

        if (!skippedAdOnFirstBoot)
        {
            DataLoader.Instance.SetBool("SkippedAdOnFirstBoot", true);
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        // Polls every 0.5 s until the boot ad is ready, giving up if a load begins meanwhile.
        while (!AdManager.Instance.IsAdReady(AdManager.AdPlacement.Boot))
        {
            if (LoaderManager.Instance.IsLoading)
            {
                yield break;
            }

            yield return new WaitForSeconds(0.5f);
        }

        AdManager.Instance.ShowAd(AdManager.AdPlacement.Boot);
    }

    private void Setup()
    {
        PoolManager.Instance.Initialize();
        ColorAssetManager.Instance.InitColorList();

        Configurator.SetupFromConfigData();

        _isGameOver = false;
        _isGameRunning = true;
        _cubeCount = 0;
        _currentDifficultyLevel = 0;
        _cubesList = new List<Cube>();
        _portalsLeftList = new List<Portal>();
        _portalsRightList = new List<Portal>();
        _colorQueue = new List<ColorAssetManager.ColorType>();

        // Prefills a lookahead as long as level 0's goal. For example, a goal of 5 queues five
        // colors before any cube exists.
        for (int i = 0; i < _configurator.GetGoalAmountForDifficultyLevel(0); i++)
        {
            AddColorToQueue();
        }
    }

    private void StartGame()
    {
        // The coroutine is started by name so StopGame can stop it with the string overload.
        StartCoroutine("GameRoutine");
    }

    private void StopGame()
    {
        StopCoroutine("GameRoutine");
    }

    private IEnumerator GameRoutine()
    {
        yield return new WaitForSeconds(1.0f);

        bool autorecord = DataLoader.Instance.GetBool("AutoRecord", false);

        if (autorecord && ReplayManager.Instance.IsSupported && !ReplayManager.Instance.IsRecording)
        {
            ReplayManager.Instance.StartRecording(true);
            yield return new WaitForSeconds(2.0f);
        }

        // At level 0, GetRandomColorForLevel draws from indices 0 and 1 only, so every color
        // queued so far already has one of these two portals.
        SpawnPortal(ScreenSide.Left, ColorAssetManager.Instance.GetColorAtIndex(0));
        SpawnPortal(ScreenSide.Right, ColorAssetManager.Instance.GetColorAtIndex(1));

        yield return new WaitForSeconds(0.5f);

        float spawnTimer = 0;

        while (true)
        {
            UpdateCubeShadow();

            if (!IsGameOver)
            {
                if (_userLastInput != -1)
                {
                    ProcessInput();
                }

                spawnTimer += Time.deltaTime;

                if (_spawnImmediately)
                {
                    _spawnImmediately = false;
                    AddColorToQueue();
                    spawnTimer = 0;
                    SpawnCube(_colorQueue[StackedCubesCount]);
                }

                // Each timed spawn appends one color, so the lookahead length stays fixed. The new
                // cube takes _colorQueue[StackedCubesCount], the first entry without a cube.
                if (spawnTimer > _configurator.GetSpawnTimeForDifficultyLevel(CurrentGameMode, _currentDifficultyLevel))
                {
                    AddColorToQueue();
                    spawnTimer = 0;
                    SpawnCube(_colorQueue[StackedCubesCount]);
                }

                // Index 7 is the top of a full stack. Waiting for it to stop falling means the
                // game ends only once it lands, and IsGameOver keeps this from firing twice.
                if (StackedCubesCount == _kCubeMaxCount && !_cubesList[7].IsFalling)
                {
                    _cubesList[7].PlayShakeAndExplode();
                    UIGame.Instance.PlayFlashDottedLineAnimation();
                    GameOver();
                }
            }

            // The loop runs until StopGame. After game over, only the shadow keeps updating.
            yield return new WaitForEndOfFrame();
        }
    }

    private void UpdateCubeShadow()
    {
        float cubeRatio = 0;

        if (StackedCubesCount > 0)
        {
            var temp = _cubeShadow.transform.position;
            temp.x = _cubesList[0].transform.position.x;
            _cubeShadow.transform.position = temp;
            // The ratio is 0 at spawn height and 1 at ground level, so a bottom cube halfway down
            // gives 0.5. With no cubes it stays 0 and the shadow shrinks.
            cubeRatio = (_cubesList[0].transform.position.y - CubeSpawnPosition.y) / (_cubeGroundPoint.transform.position.y - CubeSpawnPosition.y);
        }

        var difference = Vector3.one * cubeRatio - _cubeShadow.transform.localScale;
        // Moves the scale toward its target at rate 30 per second instead of snapping. At 60 fps
        // each frame closes half the remaining gap.
        _cubeShadow.transform.localScale += difference * Time.deltaTime * 30;
    }

    private void ProcessInput()
    {
        // The tap is left pending, not cleared, so it applies as soon as the bottom cube lands.
        if (StackedCubesCount == 0 || _cubesList[0].IsFalling)
        {
            return;
        }

        ScreenSide side = (ScreenSide)_userLastInput;
        MoveFirstCubeToPortal(side);
        _userLastInput = -1;
    }

    private void SpawnPortal(ScreenSide side, ColorAssetManager.ColorType color)
    {
        Portal portal = PoolManager.Instance.GetPortalFromPool();
        portal.Setup(color);
        portal.Flip(side == ScreenSide.Right);
        portal.StartIdleAnimation();

        //if there are two portals on this side, eject the front one and move the back one forward
        if (side == ScreenSide.Left)
        {
            // With two portals on this side, the front one leaves toward the exit x and the back
            // one moves to the front slot. That frees slot 1 for the new portal.
            if (_portalsLeftList.Count == 2)
            {
                _portalsLeftList[0].Move(GetExitPortalPosition(side), true);
                _portalsLeftList.RemoveAt(0);
                _portalsLeftList[0].Move(GetFrontPortalPosition(side), false);
            }

            portal.transform.position = PortalLeftSpawnPosition;
            // The slot is chosen from the list count before the Add. A side holding one portal
            // puts the new one in slot 1.
            portal.Move(GetFirstEmptyPortalPosition(side), false);
            _portalsLeftList.Add(portal);
        }
        else
        {
            if (_portalsRightList.Count == 2)
            {
                _portalsRightList[0].Move(GetExitPortalPosition(side), true);
                _portalsRightList.RemoveAt(0);
                _portalsRightList[0].Move(GetFrontPortalPosition(side), false);
            }

            portal.transform.position = PortalRightSpawnPosition;
            portal.Move(GetFirstEmptyPortalPosition(side), false);
            _portalsRightList.Add(portal);
        }
    }

    private void SpawnCube(ColorAssetManager.ColorType colorType)
    {
        if (StackedCubesCount == _kCubeMaxCount)
        {
            return;
        }

        Cube cube = PoolManager.Instance.GetCubeFromPool();
        cube.Setup(colorType);
        cube.transform.position = CubeSpawnPosition;
        // The target height is computed before the Add, so the cube drops onto the current top of
        // the stack.
        cube.PlayFallAnimation(_cubeFallSpeed, GetStackYPositionAtIndex(StackedCubesCount));
        _cubesList.Add(cube);

        if (onCubeListChanged != null)
        {
            onCubeListChanged();
        }

        if (onCubeSpawned != null)
        {
            onCubeSpawned();
        }

        // AddColorToQueue already ran for this spawn, so SetPortals sees the newest queued color.
        SetPortals();
    }

    private void AddColorToQueue()
    {
        // If the queue already holds four distinct colors, the new color is one of them. Otherwise
        // it is random for the level and may be new. Since the queue only grows through here, it
        // never holds more than four distinct colors, one per portal slot.
        List<ColorAssetManager.ColorType> uniqueColors = GetNextUniqueColorsInQueue();
        ColorAssetManager.ColorType lastColorAdded = ColorAssetManager.ColorType.Black;

        if (uniqueColors.Count == 4)
        {
            lastColorAdded = uniqueColors[Random.Range(0, 4)];
        }
        else
        {
            lastColorAdded = ColorAssetManager.Instance.GetRandomColorForLevel(_currentDifficultyLevel);
        }

        _colorQueue.Add(lastColorAdded);
    }

    private void MoveFirstCubeToPortal(ScreenSide side)
    {
        Cube currentCube = _cubesList[0];
        // Only the front portal of the tapped side is tested.
        bool doesCubeColorMatchPortalColor = DoCubeAndPortalColorMatch(side, currentCube.CubeColor);

        if (!doesCubeColorMatchPortalColor)
        {
            // On a miss, the cube stops at the front portal's x and explodes there. On a match, it
            // slides out to the exit x and goes back to the pool.
            _cubesList[0].MoveSideways(GetFrontPortalPosition(side), true);
        }
        else
        {
            _cubesList[0].MoveSideways(GetExitPortalPosition(side));
        }

        // The bottom cube is removed first, so each remaining cube re-drops one slot lower. For
        // example, the cube that was at index 3 now falls to the height for index 2.
        _cubesList.RemoveAt(0);

        for (int i = 0; i < StackedCubesCount; i++)
        {
            _cubesList[i].PlayFallAnimation(_cubeFallSpeed, GetStackYPositionAtIndex(i));
        }

        if (doesCubeColorMatchPortalColor)
        {
            _cubeCount++;

            // The level rises when the score reaches the running total of goals. With goals 5 and
            // 8, that happens at 5 and again at 13.
            if (_cubeCount == _configurator.GetTotalCubesToLevelGoal(_currentDifficultyLevel))
            {
                MoveToNextDifficultyLevel();
            }

            if (onCubeToPortalColorMatched != null)
            {
                onCubeToPortalColorMatched();
            }

            // Dropping the head keeps queue entry i in line with _cubesList[i] after the removal.
            _colorQueue.RemoveAt(0);
            SetPortals();
        }
        else
        {
            if (side == ScreenSide.Left)
            {
                // Only the front portal that rejected the cube is squeezed.
                _portalsLeftList[0].Squeeze();
            }
            else
            {
                _portalsRightList[0].Squeeze();
            }

            GameOver();
        }

        if (onCubeListChanged != null)
        {
            onCubeListChanged();
        }
    }

    private void SetPortals()
    {
        // Needs a non-empty queue and at least one portal per side. The distinct colors come in
        // order of first appearance: [0] is the next cube's color and the last is the newest
        // distinct color.
        List<ColorAssetManager.ColorType> uniqueColors = GetNextUniqueColorsInQueue();
        ColorAssetManager.ColorType nextCubeColor = uniqueColors[0];
        ColorAssetManager.ColorType lastColorAdded = uniqueColors[uniqueColors.Count - 1];

        // True when no portal on either side shows the newest distinct color.
        bool isLastUniqueColor = !_portalsLeftList.Exists(leftPortal => leftPortal.PortalColor == lastColorAdded) &&
                            !_portalsRightList.Exists(rightPortal => rightPortal.PortalColor == lastColorAdded);

        if (isLastUniqueColor)
        {
            //either portal is open
            if (_portalsLeftList.Count == 1)
            {
                // A side holding one portal has a free back slot, so no portal has to leave.
                SpawnPortal(ScreenSide.Left, lastColorAdded);
            }
            else if (_portalsRightList.Count == 1)
            {
                SpawnPortal(ScreenSide.Right, lastColorAdded);
            }
            else //either portal has to be ejected
            {
                // A slot counts as safe to give up when its color appears nowhere in the queue.
                bool isLeftSideSafe = true;
                bool isBackLeftSideSafe = true;
                bool isRightSideSafe = true;
                bool isBackRightSideSafe = true;

                for (int i = 0; i < uniqueColors.Count; i++)
                {
                    isLeftSideSafe &= (_portalsLeftList[0].PortalColor != uniqueColors[i]);
                    isBackLeftSideSafe &= (_portalsLeftList[1].PortalColor != uniqueColors[i]);
                    isRightSideSafe &= (_portalsRightList[0].PortalColor != uniqueColors[i]);
                    isBackRightSideSafe &= (_portalsRightList[1].PortalColor != uniqueColors[i]);
                }

                // Slots are tried in the order left front, left back, right front, right back. A
                // back slot is emptied here first, so SpawnPortal sees one portal and fills that
                // back slot. If no slot is safe, no portal is spawned.
                if (isLeftSideSafe)
                {
                    SpawnPortal(ScreenSide.Left, lastColorAdded);
                }
                else if (isBackLeftSideSafe)
                {
                    _portalsLeftList[1].Move(GetExitPortalPosition(ScreenSide.Left), true);
                    _portalsLeftList.RemoveAt(1);
                    SpawnPortal(ScreenSide.Left, lastColorAdded);
                }
                else if (isRightSideSafe)
                {
                    SpawnPortal(ScreenSide.Right, lastColorAdded);
                }
                else if (isBackRightSideSafe)
                {
                    _portalsRightList[1].Move(GetExitPortalPosition(ScreenSide.Right), true);
                    _portalsRightList.RemoveAt(1);
                    SpawnPortal(ScreenSide.Right, lastColorAdded);
                }
            }

            return;
        }
        
        {
            // isLastUniqueColor is false here, so the new portal reuses the front color. On a side
            // with two portals, this swaps them: the back portal moves to the front and the old
            // front color returns at the back.
            if (_portalsLeftList[0].PortalColor != nextCubeColor && _portalsRightList[0].PortalColor != nextCubeColor)
            {
                // The left side is used only when its back portal holds the next color. Otherwise
                // the right side is rotated or given a second portal.
                if (_portalsLeftList.Count == 2 && _portalsLeftList[1].PortalColor == nextCubeColor)
                {
                    SpawnPortal(ScreenSide.Left, isLastUniqueColor ? lastColorAdded : _portalsLeftList[0].PortalColor);
                }
                else
                {
                    SpawnPortal(ScreenSide.Right, isLastUniqueColor ? lastColorAdded : _portalsRightList[0].PortalColor);
                }
            }
        }
    }

    private List<ColorAssetManager.ColorType> GetNextUniqueColorsInQueue()
    {
        // Duplicates are dropped while order of first appearance is kept. For example, Red, Red,
        // Pink, Red gives Red, Pink.
        List<ColorAssetManager.ColorType> uniqueColors = new List<ColorAssetManager.ColorType>();

        for (int i = 0; i < _colorQueue.Count; i++)
        {
            if (!uniqueColors.Contains(_colorQueue[i]))
            {
                uniqueColors.Add(_colorQueue[i]);
            }
        }

        return uniqueColors;
    }

    private void MoveToNextDifficultyLevel()
    {
        // Once the last level is reached, it stays there and no event fires.
        if (_currentDifficultyLevel == _configurator.LevelCount -1)
        {
            return;
        }
        _currentDifficultyLevel++;

        if (onDifficultyLevelChanged != null)
        {
            onDifficultyLevelChanged(_currentDifficultyLevel);
        }
    }

    private bool DoCubeAndPortalColorMatch(ScreenSide screenSide, ColorAssetManager.ColorType cubeColor)
    {
        if (screenSide == ScreenSide.Left)
        {
            return _portalsLeftList[0].PortalColor == cubeColor;
        }
        else
        {
            return _portalsRightList[0].PortalColor == cubeColor;
        }
    }

    #region Position Utilities
    private float GetStackYPositionAtIndex(int stackIndex)
    {
        // Each stack slot sits 0.78 units above the one below. Index 2 is ground y + 1.56.
        return _cubeGroundPoint.position.y + 0.78f * stackIndex;
    }

    private float GetLastStackYPosition()
    {
        return GetStackYPositionAtIndex(StackedCubesCount);
    }

    private float GetFrontPortalPosition(ScreenSide side)
    {
        if (side == ScreenSide.Left)
        {
            return _portalLeftPositions[0].position.x;
        }
        else
        {
            return _portalRightPositions[0].position.x;
        }
    }

    private float GetBackPortalPosition(ScreenSide side)
    {
        if (side == ScreenSide.Left)
        {
            return _portalLeftPositions[1].position.x;
        }
        else
        {
            return _portalRightPositions[1].position.x;
        }
    }

    private float GetFirstEmptyPortalPosition(ScreenSide side)
    {
        if (side == ScreenSide.Left)
        {
            // The slot index is the list count, so callers place a portal only while the side
            // holds fewer than two.
            return _portalLeftPositions[_portalsLeftList.Count].position.x;
        }
        else
        {
            return _portalRightPositions[_portalsRightList.Count].position.x;
        }
    }

    private float GetExitPortalPosition(ScreenSide side)
    {
        if (side == ScreenSide.Left)
        {
            // The exit x is the side's spawn x, so ejected portals and matched cubes leave toward
            // where portals enter.
            return PortalLeftSpawnPosition.x;
        }
        else
        {
            return PortalRightSpawnPosition.x;
        }
    }
    #endregion

    #region Game Over
    private void GameOver()
    {
        StartCoroutine(GameOverRoutine());
    }

    private IEnumerator GameOverRoutine()
    {
        // The flags are set first, so GameRoutine stops taking input and spawning on the next
        // frame.
        _isGameOver = true;
        _isGameRunning = false;

        AudioManager.Instance.PlayMenuMusic(3f);

        // Insane and Normal modes report under different event names, with the score as the value.
        string gameAnalyticsScoreEvent = (CurrentGameMode == GameMode.Insane) ? "GameScore" : "GameScoreEasy";
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gameAnalyticsScoreEvent, CubeCount);

        yield return new WaitForSeconds(2.0f);

        UILoadingTransition.Instance.PlayEnter();

        if (ReplayManager.Instance.IsRecording)
        {
            ReplayManager.Instance.StopRecording(false);
        }

        yield return new WaitForSeconds(1.0f);

        StopGame();

        AdManager.Instance.ShowAd(AdManager.AdPlacement.Interstitial);

        // Waits frame by frame while the ad is showing, so the reset below runs after it closes.
        while (AdManager.Instance.IsShowingAd())
        {
            yield return new WaitForEndOfFrame();
        }

        _cubeShadow.transform.localScale = Vector3.zero;
        UIPaint.Instance.Reset();
        // This destroys the pool's GameObject along with every pooled cube and portal parented to
        // it.
        PoolManager.Instance.Flush();
        UIGame.Instance.ShowGameOver();

        UILoadingTransition.Instance.PlayExit();
    }
    #endregion
}
