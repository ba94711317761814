/*
 * Abstract base for scrubbers: it holds the shared alpha, dragging state, camera and rotation
 * count. It also declares the progress queries that subclasses implement and provides the Fader
 * coroutine.
 */
using System.Collections;
using UnityEngine;

public abstract class mtaVCScrubber : MonoBehaviour
{
    protected enum eScrubberAlpha
    {
        Visible,
        Invisible,
        Fading
    }

    public float ScrubberAlpha
    {
        get;
        protected set;
    }
    public bool IsDragging
    {
        get;
        protected set;
    }
	
    protected eScrubberAlpha _ScrubberAlpha;
    public abstract bool IsTimeLapsing();
    public abstract float GetScrubDelta();
    public abstract void RollToPosition();
    public abstract float GetTotalDelta();
    public abstract float GetUpperLimit();

    /// <summary>
    /// Each frame, eases ScrubberAlpha toward 1 at speed 2 or toward 0 at speed 1, then snaps to
    /// the target once within 0.05. If the requested state differs from _ScrubberAlpha, the
    /// coroutine records the new state after one step and stops, so only calls repeating the last
    /// target keep running. Fading sets target 0 and speed 0.
    /// </summary>
    protected IEnumerator Fader(eScrubberAlpha eScrub)
    {
        float fTo = 0.0f;
        float fSpeed = 0.0f;

        switch (eScrub)
        {
            case eScrubberAlpha.Visible:
                {
                    fTo = 1.0f;
                    fSpeed= 2.0f;
                }
                break;
            case eScrubberAlpha.Invisible:
                {
                    fTo = 0.0f;
                    fSpeed= 1.0f;
                }
                break;
        }
        float fDiff = Mathf.Abs(fTo-ScrubberAlpha);
        while (fDiff > 0.05f)
        {
            ScrubberAlpha = Mathf.Lerp(ScrubberAlpha, fTo, Time.deltaTime * fSpeed);
            fDiff = Mathf.Abs(fTo-ScrubberAlpha);
            if (eScrub != _ScrubberAlpha)
            {
                _ScrubberAlpha = eScrub;
                yield break;
            }
            yield return null;
        }

        ScrubberAlpha = fTo;
    }
    public Camera SceneCamera;
    /// <summary>
    /// The number of full turns; the ring scrubber's upper limit is 360 times this value.
    /// </summary>
    public int _fRotations = 1;

}
