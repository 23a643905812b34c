using System.Collections;
using UnityEngine;

/// <summary>
/// On the game camera. A shake started during another one extends it.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public static CameraShake Instance;

    float timeLeft;
    float magnitude;
    bool shaking;
    Vector3 origin;

    void Awake()
    {
        Instance = this;
    }

    public void Shake(float duration, float magnitude)
    {
        timeLeft = Mathf.Max(timeLeft, duration);
        this.magnitude = magnitude;
        if (!shaking)
        {
            StartCoroutine(DoShake());
        }
    }

    IEnumerator DoShake()
    {
        shaking = true;
        origin = transform.localPosition;
        while (timeLeft > 0)
        {
            transform.localPosition = origin + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0);
            timeLeft -= Time.deltaTime;
            yield return null;
        }
        Stop();
    }

    // Deactivation ends the coroutine, so the camera goes back here too.
    void OnDisable()
    {
        if (shaking)
        {
            Stop();
        }
    }

    void Stop()
    {
        transform.localPosition = origin;
        timeLeft = 0;
        shaking = false;
    }
}
