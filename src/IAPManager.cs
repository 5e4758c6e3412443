using UnityEngine;

/// <summary>
/// Creates the platform's purchase service at start and hands it to the shop.
/// </summary>
public class IAPManager : SingletonBehavior<IAPManager>
{
    [SerializeField]
    private string[] _productIDs;

    private IAPService _service;

    public string[] ProductIDs { get { return _productIDs; } }
    public IAPService Service { get { return _service; } }

    private void Start()
    {
#if UNITY_ANDROID
        _service = new IAPGooglePlay();
#else
        _service = new IAPDummy();
#endif
        _service.RegisterToEvents();
        _service.Init();
    }

    private void OnDestroy()
    {
        _service.DeregisterFromEvents();
    }
}
