/*
 * Turns a finger drag around an anchor into a scrub value. While the finger holds the touch disc,
 * the disc follows it. Once the disc is more than 1.1 units from the anchor, CalculateLapse adds
 * the signed angle the finger sweeps around the anchor to _fTotalDelta. GetScrubDelta maps that
 * total onto 0..1 over _NbRotations turns. On release, ReturnToOrigin slides the disc back and
 * clamps the total. _bAcquired keeps a drag alive after the finger leaves the disc, _bCaptureMd
 * marks that the reference direction is set, and _bExecutingReturn stops the return from starting
 * twice.
 */
using UnityEngine;
using System.Collections;

public class mtaPadLapse : MonoBehaviour
{
    public Camera _SceneCamera;

    public Transform _TouchDisc;
    public Transform _Guide;
    public Transform _AnchorPoint;
    public LineRenderer _Line;

    public float _NbRotations = 1.0f;
    float _fRotUpper;

    public bool IsDragging { get; private set; }
    float _fTotalDelta;
    bool _bCaptureMd;
    Vector2 mdVector;
    bool _bExecutingReturn;
    bool _bAcquired;

    // Use this for initialization
    void Start()
    {
        _Line.material = new Material(Shader.Find("Diffuse"));
        _Line.SetColors(Color.white, Color.white);

        // For example, _NbRotations of 2 gives a range of 720 degrees.
        _fRotUpper = _NbRotations * 360.0f;
    }

    void Update()
    {
        // Line, guide and dragging flag are cleared every frame and set again only on frames where
        // a drag is in progress.
        _Line.enabled = false;
        IsDragging = false;
        _Guide.gameObject.SetActive(false);

        if (mtaHelpers.IsFingerDown())
        {
            // Once the disc has been touched, _bAcquired keeps the drag going even if the finger
            // slides off the disc.
            if (mtaHelpers.GameObjectTouched(_SceneCamera, _TouchDisc.gameObject) || _bAcquired)
            {
                _Guide.gameObject.SetActive(true);
                IsDragging = true;
                _bAcquired = true;
                Vector3 v = _SceneCamera.ScreenToWorldPoint(Input.mousePosition);
                Vector3 v3 = new Vector3();
                v3 = v;
                // The disc keeps its own depth, so it only moves in its plane.
                v3.z = _TouchDisc.position.z;
                _TouchDisc.position = v3;
                float fRadius = Vector3.Distance(_AnchorPoint.position, _TouchDisc.position);
                // Within 1.1 units of the anchor no angle is added and no line is drawn, because
                // near the centre the direction is unstable.
                if (fRadius > 1.1f)
                {
                    if (!_bCaptureMd)
                    {
                        Vector2 v2Anchor = _SceneCamera.WorldToScreenPoint(_AnchorPoint.position);
                        Vector2 v2Finger = _SceneCamera.WorldToScreenPoint(v);
                        // The direction from finger to anchor in screen space is stored as the
                        // reference for the next CalculateLapse call.
                        mdVector = (v2Anchor - v2Finger).normalized;
                        _bCaptureMd = true;
                        IsDragging = true;
                    }

                    bool bBreak = CalculateLapse();

                    UpdateLine(bBreak);
                    _bExecutingReturn = false;
                }
            }
        }
        else
        {
            _bAcquired = false;
            // The flag lets only one return coroutine start per release.
            if (!_bExecutingReturn) StartCoroutine(ReturnToOrigin());
        }

    }

    IEnumerator ReturnToOrigin()
    {
        _bExecutingReturn = true;
        float fRadius = 100.0f;
        do
        {
            // The disc closes a share of the remaining gap each frame; at 60 fps, deltaTime times
            // 10 is about one sixth.
            _TouchDisc.position = Vector3.Lerp(_TouchDisc.position, _AnchorPoint.position, Time.deltaTime * 10.0f);
            fRadius = Vector3.Distance(_AnchorPoint.position, _TouchDisc.position);
            yield return new WaitForEndOfFrame();
        }
        while (fRadius > 0.01f);
        _TouchDisc.position = _AnchorPoint.position;
        _bCaptureMd = false;
        // Overshoot from the drag is dropped here, so a total of -30 becomes 0 and the next drag
        // starts from the range edge.
        _fTotalDelta = Mathf.Clamp(_fTotalDelta, 0.0f, _fRotUpper);
    }

    void UpdateLine(bool bBreak)
    {
        _Line.enabled = true;

        if (bBreak)
        {
            _Line.SetPosition(0, _AnchorPoint.position);
            // Point 1 is left where it was on the last in-range frame, so the line bends there
            // while the total is out of range.
            _Line.SetPosition(2, _TouchDisc.position);
        }
        else
        {
            _Line.SetPosition(0, _AnchorPoint.position);
            _Line.SetPosition(1, _TouchDisc.position);
            _Line.SetPosition(2, _TouchDisc.position);
        }
    }

    bool CalculateLapse()
    {
        Vector3 v = _SceneCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector2 v2Finger = _SceneCamera.WorldToScreenPoint(v);
        Vector2 v2Anchor = _SceneCamera.WorldToScreenPoint(_AnchorPoint.position);
        Vector2 v2NewVector = (v2Anchor - v2Finger).normalized;
        // Vector2.Angle is unsigned, from 0 to 180. The z of the cross product gives the sign: an
        // old direction of (1,0) and a new one of (0,1) give z = -1, so the step counts as -90.
        float fAngle = Vector2.Angle(v2NewVector, mdVector);
        Vector3 cross = Vector3.Cross(v2NewVector, mdVector);
        if (cross.z < 0) fAngle = -fAngle;
        _fTotalDelta += fAngle;
        mdVector = v2NewVector;

        // The total is not clamped during a drag; the return value only tells UpdateLine whether
        // it has left the 0.._fRotUpper range.
        if (mtaHelpers.IsWithin(_fTotalDelta, 0.0f, _fRotUpper))
        {
            return false;
        }

        return true;
    }

    public float GetScrubDelta()
    {
        // For example, 540 of 720 gives 0.75, and any negative total gives 0.
        return Mathf.Clamp01(_fTotalDelta / _fRotUpper);
    }

    public bool IsTimeLapsing()
    {
        return IsDragging;
    }
}
