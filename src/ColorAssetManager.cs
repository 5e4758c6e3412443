using UnityEngine;
using System;
using System.Collections.Generic;

public class ColorAssetManager : SingletonBehavior<ColorAssetManager>
{
    private const int _kColorCount = 10;

    public enum ColorType
    {
        Red = 0,
        Orange,
        LightGreen,
        Pink,
        Purple,
        DarkBlue,
        LightBlue,
        Black,
        Yellow,
        DarkGreen
    }

    [Serializable]
    public struct ColorAssets
    {
        public ColorType colorType;
        public Color color;
    }

    public List<ColorType> _availableColorsList;

    [SerializeField]
    private List<ColorAssets> _colorAssetsList = new List<ColorAssets>();

    /// <summary>
    /// Get the color value from ColorType
    /// </summary>
    /// <param name="colorType">The color type</param>
    /// <returns>The color object</returns>
    public Color GetColorValue(ColorType colorType)
    {
        // List.Find returns a default struct when no entry matches, so an unconfigured type yields
        // a zero Color, not an error.
        return _colorAssetsList.Find(cAsset => cAsset.colorType == colorType).color;
    }

    public ColorType GetColorAtIndex(int index)
    {
        return _availableColorsList[index];
    }

    /// <summary>
    /// Get a random color type for the level.
    /// The higher the difficulty level, the more colors it will have access to.
    /// </summary>
    /// <param name="difficultyLevel">The level.</param>
    /// <returns>A random ColorType from the available colors.</returns>
    public ColorType GetRandomColorForLevel(int difficultyLevel)
    {
        // Index range grows with difficulty: level 0 picks from the first 2 shuffled colors, level
        // 3 from the first 5. Throws once 2 + difficultyLevel exceeds the list size.
        return _availableColorsList[UnityEngine.Random.Range(0, 2 + difficultyLevel)];
    }

    /// <summary>
    /// Appends without clearing, so a second call on the same instance doubles the list; the
    /// shuffle gives each run a different color order.
    /// </summary>
    public void InitColorList()
    {
        for (int i = 0; i < _kColorCount; i++)
        {
            _availableColorsList.Add((ColorType)i);
        }

        _availableColorsList.Shuffle();
    }
}
