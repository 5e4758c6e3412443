/*
 * Holds per-level tuning rows set in the inspector and answers lookups by level index. Every index
 * passed in must lie in 0..LevelCount-1. SetupFromConfigData replaces each row's two spawn times
 * with values from app config lists, so it runs before any spawn time is read. The other fields
 * keep their inspector values.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelConfigurator
{
    [System.Serializable]
    public struct DifficultyLevelData
    {
        public float normalSpawnTime;
        public float insaneSpawnTime;
        public int goalToNextLevel;
        public string achievementName;
        public Sprite achievementIcon;
        public Color backgroundColor;
        public Color scoreColor;
        public Color dashedLineColor;
    }

    [SerializeField]
    protected List<DifficultyLevelData> _configurationList = new List<DifficultyLevelData>();

    public int LevelCount { get { return _configurationList.Count; } }

    public void SetupFromConfigData()
    {
        // Both lists are read in step with the rows and must have at least LevelCount entries.
        List<float> normalSpawnTimes = AppConfigurator.Instance.GetGameDataList<float>("LevelNormalSpawnRates");
        List<float> insaneSpawnTimes = AppConfigurator.Instance.GetGameDataList<float>("LevelInsaneSpawnRates");

        for (int i = 0; i < _configurationList.Count; i++)
        {
            // Because DifficultyLevelData is a struct, the row is copied, edited and written back.
            // Assigning a field through the list indexer would not compile.
            var level = _configurationList[i];
            level.normalSpawnTime = normalSpawnTimes[i];
            level.insaneSpawnTime = insaneSpawnTimes[i];
            _configurationList[i] = level;
        }
    }

    public float GetSpawnTimeForDifficultyLevel(GameManager.GameMode gameMode, int difficultyLevel)
    {
        if (gameMode == GameManager.GameMode.Insane)
        {
            return _configurationList[difficultyLevel].insaneSpawnTime;
        }

        return _configurationList[difficultyLevel].normalSpawnTime;
    }

    public int GetGoalAmountForDifficultyLevel(int difficultyLevel)
    {
        return _configurationList[difficultyLevel].goalToNextLevel;
    }

    /// <summary>
    /// Sums the goals of levels 0 through level inclusive. With goals 5, 8 and 12, level 1 gives
    /// 13.
    /// </summary>
    public int GetTotalCubesToLevelGoal(int level)
    {
        int goalAmount = 0;
        for (int i = 0; i <= level; i++)
        {
            goalAmount += _configurationList[i].goalToNextLevel;
        }
        return goalAmount;
    }

    public string GetAchievementName(int level)
    {
        return _configurationList[level].achievementName;
    }

    public Sprite GetAchievementIcon(int level)
    {
        return _configurationList[level].achievementIcon;
    }

    public Color GetBackgroundColorForDifficultyLevel(int difficultyLevel)
    {
        return _configurationList[difficultyLevel].backgroundColor;
    }

    public Color GetScoreColorForDifficultyLevel(int difficultyLevel)
    {
        return _configurationList[difficultyLevel].scoreColor;
    }
    
    public Color GetLineColorForDifficultyLevel(int difficultyLevel)
    {
        return _configurationList[difficultyLevel].dashedLineColor;
    }
}
