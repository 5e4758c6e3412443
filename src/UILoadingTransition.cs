using UnityEngine;

/// <summary>
/// The full-screen curtain drawn over loads and resets.
/// </summary>
public class UILoadingTransition : SingletonBehavior<UILoadingTransition>
{
    [SerializeField]
    private GameObject _curtain;

    public void PlayEnter()
    {
        _curtain.SetActive(true);
    }

    public void PlayExit()
    {
        _curtain.SetActive(false);
    }
}
