using UnityEngine;

/// <summary>
/// Tweens local position, local scale and, if Rotate, world rotation from the values captured by
/// Reset to the targets over Duration seconds.
/// </summary>
public class GameObjectInterpolator : MonoBehaviour
{
    public Vector3 TargetPosition;
    public Quaternion TargetRotation = Quaternion.identity;
    public Vector3 TargetScale = Vector3.one;

    public float Duration;
    public float EaseExponent = 2;
    public EaseMode Easing;

    public bool Rotate;

    public bool DestroyOnFinish;
    public bool ResetEveryTick; // copies the current position, rotation & scale of the gameobject every tick

    public Callback OnFinished;
    public delegate void Callback(GameObject obj);

    private Vector3 startPosition;
    private Quaternion startRotation;
    private Vector3 startScale;
    private float time;

    public void Start()
    {
        Reset();
    }

    public void Reset()
    {
        startPosition = transform.localPosition;
        startRotation = transform.rotation;
        startScale = transform.localScale;
        time = 0;
    }

    public void Update()
    {
        time += Time.deltaTime;

        // After Duration this branch runs once: the component then disables itself, so OnFinished
        // fires once.
        if (time > Duration)
        {
            // just finish:
            transform.localPosition = TargetPosition;
            if (Rotate)
            {
                transform.rotation = TargetRotation;
            }
            transform.localScale = TargetScale;
            if (DestroyOnFinish)
            {
                // Removes only this component; Destroy is deferred, so OnFinished below still runs
                // this frame.
                Destroy(this);
            }
            if (OnFinished != null)
            {
                OnFinished(gameObject);
            }
            enabled = false;
        }
        else
        {
            float t = time / Duration;
            t = ApplyEase(t);

            // interpolate:
            transform.localPosition = Vector3.Lerp(startPosition, TargetPosition, t);
            if (Rotate)
            {
                transform.rotation = Quaternion.Lerp(startRotation, TargetRotation, t);
            }
            transform.localScale = Vector3.Lerp(startScale, TargetScale, t);

            if (ResetEveryTick)
            {
                // Re-capturing the start each frame makes every step move a fraction of the
                // remaining distance; the elapsed time is kept, so the tween still ends on schedule.
                float elapsed = time;
                Reset();
                time = elapsed;
            }
        }

    }

    public void JumpToEnd()
    {
        // Next Update adds deltaTime, pushing time past Duration into the snap branch.
        time = Duration;
    }

    private float ApplyEase(float t)
    {
        switch (Easing)
        {
            case EaseMode.None:
                {
                    return t;
                }

            case EaseMode.In:
                {
                    return Mathf.Pow(t, EaseExponent);
                }

            case EaseMode.Out:
                {
                    // Mirror of In: at t = 0.5 with exponent 2 this gives 0.75, In gives 0.25.
                    return 1 - Mathf.Pow(1 - t, EaseExponent);
                }

            case EaseMode.Both:
                {
                    // EaseExponent is not used here.
                    return Mathf.SmoothStep(0, 1, t);
                }

        }

        return t;
    }
}
