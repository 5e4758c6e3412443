/*
 * Recolours the background, score text and dashed line from the configurator's per-level colours
 * each time GameManager reports a new difficulty level, but only while enabled. Reset paints level
 * 0's colours without any event.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paints the background, the score and the dashed line in the colours of the difficulty level.
/// </summary>
public class UIPaint : SingletonBehavior<UIPaint>
{
    [SerializeField]
    private SpriteRenderer _background;
    [SerializeField]
    private Text _scoreText;
    [SerializeField]
    private SpriteRenderer _dashedLine;

    private void OnEnable()
    {
        GameManager.onDifficultyLevelChanged += Paint;
    }

    private void OnDisable()
    {
        GameManager.onDifficultyLevelChanged -= Paint;
    }

    public void Reset()
    {
        Paint(0);
    }

    private void Paint(int difficultyLevel)
    {
        // The configurator is fetched from GameManager on each paint rather than kept here.
        LevelConfigurator configurator = GameManager.Instance.Configurator;

        _background.color = configurator.GetBackgroundColorForDifficultyLevel(difficultyLevel);
        _scoreText.color = configurator.GetScoreColorForDifficultyLevel(difficultyLevel);
        _dashedLine.color = configurator.GetLineColorForDifficultyLevel(difficultyLevel);
    }
}
