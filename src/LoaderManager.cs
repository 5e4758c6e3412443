using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Loads the game scene behind the loading transition. The scene the app opens with shows the menu; every
/// scene loaded from here runs a round.
/// </summary>
public class LoaderManager : SingletonBehavior<LoaderManager>
{
    [SerializeField]
    private float _transitionTime = 0.5f;

    private bool _firstBoot = true;
    private bool _isLoading;

    public bool FirstBoot { get { return _firstBoot; } }
    public bool IsLoading { get { return _isLoading; } }

    public void LoadGame()
    {
        StartCoroutine(LoadGameRoutine());
    }

    private IEnumerator LoadGameRoutine()
    {
        _isLoading = true;
        UILoadingTransition.Instance.PlayEnter();

        yield return new WaitForSeconds(_transitionTime);

        _firstBoot = false;
        SceneManager.LoadScene("Game");

        yield return null;

        UILoadingTransition.Instance.PlayExit();
        _isLoading = false;
    }
}
