/*
 * Oscillates the object back and forth along one direction through its starting point, like a
 * shake. Each period is split into four quarters: out to shakeRadius, back to the start, out the
 * opposite way, and back again. The object moves at constant speed and reverses direction at the
 * quarter boundaries. Play begins at Start, either at once or after a delay, and stops after
 * duration unless looping.
 */
using UnityEngine;
using System.Collections;
using System;

public class GotchaShakePosition : MonoBehaviour
{
    public float shakeFrequency;
    public float shakeRadius;
    public float duration;
    public float startDelay;
    public bool isLooping;
    public Vector3 shakeDirection;
    public bool randomDirection;
    public bool playOnStart;

    bool isPlaying;
    float startTime;
    Vector3 startPosition;
    
    /// <summary>
    /// These values are derived only in Init. Changing the public fields after Start does not alter
    /// the motion.
    /// </summary>
    float period;
    float quaterPeriod;
    float moveSpeed;
    Vector3 nowDirection;
    float nowTime;
    /// <summary>
    /// Counts completed quarters in the current cycle. It is reset to 0 after the fourth.
    /// </summary>
    int quaterCounter;

    // Use this for initialization
    void Start()
    {
        Init();
        if (playOnStart)
        {
            if (startDelay <= 0)
                ImmediatePlay();
            else
                StartCoroutine(DelayPlay(startDelay));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isPlaying)
        {
            if (!isLooping)
            {
                // Only non-looping shakes end. Reset puts the object back at its start position.
                if (Time.time - startTime >= duration)
                {
                    Reset();
                    return;
                }
            }

            nowTime += Time.deltaTime;
            if (nowTime >= quaterPeriod)
            {
                nowTime = 0f;
                quaterCounter++;
                // With starting direction d, quarter 0 moves +d out to the radius. Case 1 flips to
                // -d, heading back to the start. Case 2 keeps -d, going out the opposite side.
                // Case 3 flips to +d, returning. Case 4 starts the next cycle.
                switch (quaterCounter)
                {
                    case 1:
                    case 3:
                        nowDirection *= -1;
                        break;
                    case 2:
                        break;
                    case 4:
                        quaterCounter = 0;
                        // nowTime drops any frame overshoot, so small drift builds up over a
                        // cycle. Snapping to startPosition removes it.
                        transform.position = startPosition;
                        if(randomDirection)
                            nowDirection = RandomOnUnitCircle();
                        break;
                }
            }
            transform.localPosition += nowDirection * moveSpeed * Time.deltaTime;
        }
    }
    
    void Init()
    {
        // The clamp keeps the frequency positive, which keeps period finite and avoids division by
        // zero.
        shakeFrequency = Mathf.Clamp(shakeFrequency, 0.001f, 10f);
        isPlaying = false;
        startTime = Time.time;
        startPosition = transform.position;
        
        period = 1f / shakeFrequency;
        quaterPeriod = period / 4;
        // Covers shakeRadius in one quarter. For example, frequency 2 gives period 0.5 and quarter
        // 0.125, so radius 0.1 gives speed 0.8.
        moveSpeed = shakeRadius / quaterPeriod;
        quaterCounter = 0;

        //設定方向
        if (randomDirection || shakeDirection == Vector3.zero)
        {
            nowDirection = RandomOnUnitCircle();
        }
        else
        {
            // Normalize changes the public field in place, so the step size depends only on
            // moveSpeed.
            shakeDirection.Normalize();
            nowDirection = shakeDirection;
        }
    }

    void Reset()
    {
        isPlaying = false;
        transform.position = startPosition;
        quaterCounter = 0;
    }

    public void ImmediatePlay()
    {
        startTime = Time.time;
        startPosition = transform.position;
        nowTime = 0;
        quaterCounter = 0;
        isPlaying = true;
    }

    IEnumerator DelayPlay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        startTime = Time.time;
        startPosition = transform.position;
        nowTime = 0;
        quaterCounter = 0;
        isPlaying = true;

        StopCoroutine("DelayPlay");
    }

    Vector3 RandomOnUnitCircle()
    {
        // Normalizing makes the random direction unit length, lying in the XY plane with z set to
        // zero.
        Vector2 vec2d = UnityEngine.Random.insideUnitCircle.normalized;
        return new Vector3(vec2d.x, vec2d.y, 0);
    }

}
