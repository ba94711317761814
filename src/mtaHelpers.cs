using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared helpers: base-layer animator states, and the game's only raw touch access (first touch,
/// or the mouse when there is no touch).
/// </summary>
public static class mtaHelpers
{
    #region ANIMATOR

    public static string strAnimBaseLayer
    {
        get { return "Base Layer."; }
    }

    public static int BaseLayerHash(string sStateName)
    {
        return Animator.StringToHash(strAnimBaseLayer + sStateName);
    }

    public static bool IsAnimatorStateAt(Animator animator, int iStateHash)
    {
        return animator.GetCurrentAnimatorStateInfo(0).nameHash == iStateHash;
    }

    // Replays the current state of layer 0 from the given normalized time.
    public static void PlayCurrAnimInState(Animator animator, float fNormalizedTime)
    {
        animator.Play(animator.GetCurrentAnimatorStateInfo(0).nameHash, 0, fNormalizedTime);
    }

    public static float GetAnimatorPlaybackTime(Animator animator)
    {
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }

    #endregion

    #region TOUCH

    static int _iDeltaFrame = -1;
    static Vector3 _v3LastMousePos;
    static Vector2 _v2MouseDelta;

    public static bool IsFingerDown()
    {
        if (Input.touchCount > 0)
        {
            TouchPhase phase = Input.GetTouch(0).phase;
            return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }
        return Input.GetMouseButton(0);
    }

    public static Vector3 FingerPosition()
    {
        if (Input.touchCount > 0)
        {
            Vector2 v2Pos = Input.GetTouch(0).position;
            return new Vector3(v2Pos.x, v2Pos.y, 0.0f);
        }
        return Input.mousePosition;
    }

    /// <summary>
    /// The first touch's movement this frame, or the mouse's movement since the frame of the
    /// previous call (zero on the frame the button goes down). Several calls in one frame give the
    /// same value.
    /// </summary>
    public static void GetDeltaPosition(ref Vector2 v2Delta)
    {
        if (Input.touchCount > 0)
        {
            v2Delta = Input.GetTouch(0).deltaPosition;
            return;
        }

        if (_iDeltaFrame != Time.frameCount)
        {
            Vector3 v3MousePos = Input.mousePosition;
            if (_iDeltaFrame == -1 || Input.GetMouseButtonDown(0))
                _v2MouseDelta = Vector2.zero;
            else
                _v2MouseDelta = new Vector2(v3MousePos.x - _v3LastMousePos.x, v3MousePos.y - _v3LastMousePos.y);
            _v3LastMousePos = v3MousePos;
            _iDeltaFrame = Time.frameCount;
        }
        v2Delta = _v2MouseDelta;
    }

    // True when the finger is down and the first collider under it belongs to go.
    public static bool GameObjectTouched(Camera camera, GameObject go)
    {
        if (!IsFingerDown())
            return false;

        RaycastHit hit;
        if (Physics.Raycast(camera.ScreenPointToRay(FingerPosition()), out hit))
            return hit.collider.gameObject == go;
        return false;
    }

    /// <summary>
    /// The object under the finger, null without a finger or a hit. The ray starts at depth
    /// fBypassZ, so whatever lies in front of that depth is passed through.
    /// </summary>
    public static GameObject GetTouchedObject(Camera camera, float fBypassZ)
    {
        if (!IsFingerDown())
            return null;

        Ray ray = camera.ScreenPointToRay(FingerPosition());
        Vector3 v3Origin = ray.origin;
        v3Origin.z = fBypassZ;

        RaycastHit hit;
        if (Physics.Raycast(v3Origin, ray.direction, out hit))
            return hit.collider.gameObject;
        return null;
    }

    #endregion

    #region MATH

    // Bounds included.
    public static bool IsWithin(float fValue, float fMin, float fMax)
    {
        return fValue >= fMin && fValue <= fMax;
    }

    public static bool Approximately(float fA, float fB, float fEpsilon)
    {
        return Mathf.Abs(fA - fB) <= fEpsilon;
    }

    // Keeps a normalized time short of the state's end: 0 to 0.99.
    public static float Clamp099(float fValue)
    {
        return Mathf.Clamp(fValue, 0.0f, 0.99f);
    }

    public static bool ListContains<T>(ref List<T> list, T item)
    {
        return list.Contains(item);
    }

    #endregion

    // Licence check: asynchronous scene loading needs Unity Pro.
    public static bool HasProLicense()
    {
        return Application.HasProLicense();
    }
}
