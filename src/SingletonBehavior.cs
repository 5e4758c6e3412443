using UnityEngine;

/// <summary>
/// Base of the managers: Instance is the live component of type T, found among the loaded objects, and found
/// again once a scene load destroyed the old one.
/// </summary>
public class SingletonBehavior<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }

            return _instance;
        }
    }
}
