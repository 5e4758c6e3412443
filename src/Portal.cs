/*
 * Controls one coloured portal sprite. Setup tints its back and cover, and Move slides it
 * horizontally with sorting order tied to its distance from x = 0. The idle and squeeze animations
 * scale the back sprite and shadow through iTween. An exit move ends by returning the portal to
 * the pool.
 */
using UnityEngine;
using System.Collections;

public class Portal : MonoBehaviour
{
    [SerializeField] protected ColorAssetManager.ColorType _color;

    [SerializeField] protected SpriteRenderer _backRenderer;
    [SerializeField] protected SpriteRenderer _coverRenderer;
    [SerializeField] protected GameObject _shadow;

    public ColorAssetManager.ColorType PortalColor
    {
        get { return _color; }
    }

    public void Setup(ColorAssetManager.ColorType color)
    {
        _color = color;
        _backRenderer.color = ColorAssetManager.Instance.GetColorValue(_color);
        _coverRenderer.color = ColorAssetManager.Instance.GetColorValue(_color);
    }

    public void Flip(bool flip)
    {
        // Mirroring uses a negative x scale, and either branch resets the other axes to one.
        transform.localScale = flip ? new Vector3(-1f, 1f, 1f) : Vector3.one;
    }

    public void StartIdleAnimation()
    {
        Hashtable iTweenParams = new Hashtable();
        iTweenParams.Add("name", "ScaleAnimation");
        iTweenParams.Add("scale", Vector3.one * 1.05f);
        iTweenParams.Add("time", 1f);
        iTweenParams.Add("easetype", iTween.EaseType.easeOutSine);
        iTweenParams.Add("looptype", iTween.LoopType.pingPong);

        iTween.ScaleTo(_backRenderer.gameObject, iTweenParams);

        // The same table is reused, so the shadow loops with identical timing but scales to 0.6.
        iTweenParams["scale"] = Vector3.one * 0.6f;

        iTween.ScaleTo(_shadow, iTweenParams);
    }

    public void Move(float targetXPosition, bool isExit = false)
    {
        // Stopping the previous move by name lets a new target interrupt a slide that is still
        // running.
        iTween.StopByName(gameObject, "MoveAnimation");

        Hashtable iTweenParams = new Hashtable();
        iTweenParams.Add("name", "MoveAnimation");
        iTweenParams.Add("x", targetXPosition);
        iTweenParams.Add("time", 0.25f);
        iTweenParams.Add("easetype", iTween.EaseType.easeOutBack);
        if(isExit)
        {
            iTweenParams.Add("oncomplete", "OnExitAnimationCompleted");
        }

        iTween.MoveTo(gameObject, iTweenParams);

        // Portals farther from x = 0 draw behind nearer ones. At x = 2.4 both sprites get order
        // -2; at x = -0.4 they get 0.
        _backRenderer.sortingOrder = -Mathf.RoundToInt(Mathf.Abs(targetXPosition));
        _coverRenderer.sortingOrder = _backRenderer.sortingOrder;
    }

    public void Squeeze()
    {
        StartCoroutine("SqueezeRoutine");
    }

    protected void OnExitAnimationCompleted()
    {
        PoolManager.Instance.ReturnPortalToPool(this);
    }

    protected void PlaySqueezeAnimation(float squeezeAmount, float time)
    {
        // Stopping every tween on the back sprite ends the looping idle scale before the squeeze
        // starts.
        iTween.Stop(_backRenderer.gameObject);

        Hashtable iTweenParams = new Hashtable();
        iTweenParams.Add("name", "SqueezeAnimation");
        iTweenParams.Add("scale", Vector3.one * squeezeAmount);
        iTweenParams.Add("time", time);

        iTween.ScaleTo(_backRenderer.gameObject, iTweenParams);
    }

    /// <summary>
    /// Shrinks to 0.85 over 0.15 s and waits 1 s, then dips to 0.6 in 0.1 s, then grows back to
    /// full size over 0.5 s. The idle loop is not restarted here.
    /// </summary>
    protected IEnumerator SqueezeRoutine()
    {
        PlaySqueezeAnimation(0.85f, 0.15f);

        yield return new WaitForSeconds(1f);

        PlaySqueezeAnimation(0.6f, 0.1f);

        yield return new WaitForSeconds(0.1f);

        PlaySqueezeAnimation(1f, 0.5f);
    }
}
