/*
 * Switches which of three panels is shown and keeps the score texts in step with GameManager's
 * cube count. It pops up the achievement for each new difficulty level for two seconds, listening
 * to GameManager's static events only while enabled. The play buttons store the chosen mode on
 * GameManager and hand off to LoaderManager, which reloads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The menu, game and game-over panels, the score, the level achievements and the play buttons.
/// </summary>
public class UIGame : SingletonBehavior<UIGame>
{
    [SerializeField]
    private GameObject _mainMenuPanel;
    [SerializeField]
    private GameObject _gamePanel;
    [SerializeField]
    private GameObject _gameOverPanel;

    [SerializeField]
    private Text _scoreText;
    [SerializeField]
    private Text _finalScoreText;

    [SerializeField]
    private GameObject _achievementPanel;
    [SerializeField]
    private Text _achievementText;
    [SerializeField]
    private Image _achievementIcon;

    [SerializeField]
    private GameObject _dashedLine;

    private void OnEnable()
    {
        GameManager.onCubeToPortalColorMatched += UpdateScore;
        GameManager.onDifficultyLevelChanged += ShowAchievement;
    }

    private void OnDisable()
    {
        GameManager.onCubeToPortalColorMatched -= UpdateScore;
        GameManager.onDifficultyLevelChanged -= ShowAchievement;
    }

    public void ShowMainMenuUI()
    {
        ShowPanel(_mainMenuPanel);
    }

    public void ShowGameUI()
    {
        UpdateScore();
        ShowPanel(_gamePanel);
    }

    public void ShowGameOver()
    {
        _finalScoreText.text = GameManager.Instance.CubeCount.ToString();
        ShowPanel(_gameOverPanel);
    }

    public void PlayFlashDottedLineAnimation()
    {
        StartCoroutine(FlashDottedLineRoutine());
    }

    /// <summary>
    /// The play buttons of the menu and game-over panels, with the game mode as a number.
    /// </summary>
    public void OnPlayButtonPressed(int gameMode)
    {
        // CurrentGameMode is set on the type, so the chosen mode outlives the scene reload that
        // LoadGame then starts.
        GameManager.CurrentGameMode = (GameManager.GameMode)gameMode;
        LoaderManager.Instance.LoadGame();
    }

    private void ShowPanel(GameObject panel)
    {
        // Exactly one panel ends up active, any other argument turns all three off, and every
        // switch hides the achievement.
        _mainMenuPanel.SetActive(panel == _mainMenuPanel);
        _gamePanel.SetActive(panel == _gamePanel);
        _gameOverPanel.SetActive(panel == _gameOverPanel);
        _achievementPanel.SetActive(false);
    }

    private void UpdateScore()
    {
        _scoreText.text = GameManager.Instance.CubeCount.ToString();
    }

    private void ShowAchievement(int difficultyLevel)
    {
        _achievementText.text = GameManager.Instance.Configurator.GetAchievementName(difficultyLevel);
        _achievementIcon.sprite = GameManager.Instance.Configurator.GetAchievementIcon(difficultyLevel);
        _achievementPanel.SetActive(true);

        // Stopping by name first restarts the two-second timer, so two levels reached 0.5 s apart
        // keep the panel up until 2 s after the second.
        StopCoroutine("HideAchievementRoutine");
        StartCoroutine("HideAchievementRoutine");
    }

    private IEnumerator HideAchievementRoutine()
    {
        yield return new WaitForSeconds(2.0f);

        _achievementPanel.SetActive(false);
    }

    private IEnumerator FlashDottedLineRoutine()
    {
        // Three cycles of 0.15 s off and 0.15 s on take 0.9 s and end with the line shown.
        for (int i = 0; i < 3; i++)
        {
            _dashedLine.SetActive(false);
            yield return new WaitForSeconds(0.15f);
            _dashedLine.SetActive(true);
            yield return new WaitForSeconds(0.15f);
        }
    }
}
