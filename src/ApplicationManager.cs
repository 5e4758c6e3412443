using UnityEngine;

/// <summary>
/// Lives on the persistent "Application" object: loads the configuration, tells its listeners, then has the
/// boot ad loaded.
/// </summary>
public class ApplicationManager : SingletonBehavior<ApplicationManager>
{
    public delegate void ApplicationConfigured();

    public static event ApplicationConfigured onApplicationConfigured;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        AppConfigurator.Instance.Load();

        if (onApplicationConfigured != null)
        {
            onApplicationConfigured();
        }

        AdManager.Instance.LoadAd(AdManager.AdPlacement.Boot);
    }
}
