/*
 * A pooled falling block. Setup colors the block and its trail, and PlayFallAnimation tweens it
 * down to a target height. When that tween ends, the block plays a landing sound and hides its
 * trail. MoveSideways slides it to a portal's x position. The completion callback then either
 * returns it to the pool or, on a game-over move, runs the shake-and-explode routine, which also
 * ends by returning it to the pool. _isFalling is set when a fall starts and cleared only in the
 * fall callback; GameManager reads it before it acts on input or on a full stack.
 */
using UnityEngine;
using System.Collections;

public class Cube : MonoBehaviour
{
    [SerializeField]
    protected AudioClip _cubeGroundSFX;
    [SerializeField]
    protected AudioClip _shakeSFX;
    [SerializeField]
    protected AudioClip _explodeSFX;
    [SerializeField]
    protected ParticleSystem _cubeExplosionFXPrefab;

    [SerializeField]
    protected TrailRenderer _trails;

    protected ColorAssetManager.ColorType _color;
    protected SpriteRenderer _spriteRenderer;
    protected bool _isFalling;

    /// <summary>
    /// Caches the SpriteRenderer on first access. Setup reads Sprite2D before it touches
    /// _spriteRenderer directly, so the field is filled by then.
    /// </summary>
    protected SpriteRenderer Sprite2D
    {
        get
        {
            if (_spriteRenderer == null)
            {
                _spriteRenderer = GetComponent<SpriteRenderer>();
            }

            return _spriteRenderer;
        }
    }

    public bool IsFalling { get { return _isFalling; } }
    public ColorAssetManager.ColorType CubeColor { get { return _color; } }

    public void Setup(ColorAssetManager.ColorType color)
    {
        _color = color;
        Sprite2D.color = ColorAssetManager.Instance.GetColorValue(_color);
        _trails.material.color = Sprite2D.color;
        // Cubes set up later draw above earlier ones. For example, at 12.34 seconds since startup
        // the sorting order is round(123.4) = 123.
        _spriteRenderer.sortingOrder = Mathf.RoundToInt(Time.realtimeSinceStartup * 10.0f);

        // The trail is hidden after each landing, so it is switched back on for every reuse from
        // the pool.
        _trails.gameObject.SetActive(true);
    }

    public void PlayFallAnimation(float fallSpeed, float targetY)
    {
        // Stopping the named tween first lets a cube that is still dropping be retargeted when the
        // stack below it shifts down.
        iTween.StopByName(gameObject, "FallAnimation");

        Hashtable ht = new Hashtable();
        ht.Add("name", "FallAnimation");
        ht.Add("speed", fallSpeed);
        ht.Add("y", targetY);
        // A cube already moving keeps a linear ease, so a retarget does not restart it from rest.
        // A resting cube accelerates with easeInQuad instead.
        ht.Add("easetype", (_isFalling ? iTween.EaseType.linear : iTween.EaseType.easeInQuad));
        ht.Add("oncomplete", "OnFallAnimationEnded");

        _isFalling = true;
        iTween.MoveTo(gameObject, ht);
    }

    public void MoveSideways(float targetXPosition, bool isGameOver = false)
    {
        iTween.StopByName(gameObject, "MoveAnimation");
        Hashtable ht = new Hashtable();
        ht.Add("name", "MoveAnimation");
        ht.Add("x", targetXPosition);
        ht.Add("speed", 20);
        ht.Add("easetype", iTween.EaseType.easeOutSine);
        ht.Add("oncomplete", "OnMoveAnimationCompleted");
        // iTween hands this flag back to OnMoveAnimationCompleted, which decides between exploding
        // and returning to the pool.
        ht.Add("oncompleteparams", isGameOver);
        iTween.MoveTo(gameObject, ht);
    }

    public void PlayShakeAndExplode()
    {
        StartCoroutine(ShakeAndExplodeRoutine());
    }

    protected IEnumerator ShakeAndExplodeRoutine()
    {
        // Stops every tween on the cube, so a fall or move does not compete with the shake.
        iTween.Stop(gameObject);
        transform.localScale = new Vector3(1.1f, 0.9f, 1.0f);

        Hashtable ht = new Hashtable();
        ht.Add("x", 0.2f);
        ht.Add("time", 1f);

        iTween.ShakeScale(gameObject, ht);

        AudioManager.Instance.Play(_shakeSFX, 0);
        yield return new WaitForSeconds(1.0f);

        AudioManager.Instance.Play(_explodeSFX, 0);

        Vector3 cubeExplosionSpawnPoint = transform.position + Vector3.up * 0.35f;
        ParticleSystem cubeExplosionFX = Instantiate(_cubeExplosionFXPrefab, cubeExplosionSpawnPoint, Quaternion.identity) as ParticleSystem;
        cubeExplosionFX.startColor = ColorAssetManager.Instance.GetColorValue(CubeColor);
        cubeExplosionFX.Play();

        // Pooling deactivates the cube, so this is the routine's final step.
        PoolManager.Instance.ReturnCubeToPool(this);
    }

    protected void OnMoveAnimationCompleted(bool isGameOver)
    {
        if (isGameOver)
        {
            PlayShakeAndExplode();
        }
        else
        {
            PoolManager.Instance.ReturnCubeToPool(this);
        }
    }

    protected void OnFallAnimationEnded()
    {
        _isFalling = false;
        AudioManager.Instance.Play(_cubeGroundSFX, 0);
        // The trail is hidden 0.1 s after landing, leaving a brief tail behind the cube.
        StartCoroutine(DisableTrails());
    }

    private IEnumerator DisableTrails()
    {
        yield return new WaitForSeconds(0.1f);
        _trails.gameObject.SetActive(false);
    }
}
