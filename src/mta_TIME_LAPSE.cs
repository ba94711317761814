/*
 * Globe time-lapse control driven by horizontal drags. In Scrubber mode, each frame's touch delta
 * x moves _fAngle, which is damped beyond the lower limit and _fAngleUpper. The angle is published
 * as ScrubberPosition and turned into the globe's y rotation. Nothing runs until GrabTimeLapse
 * supplies a camera. LateUpdate slides the parent sideways as the angle passes either limit, and
 * the shadow sprite and globe renderer fade together.
 */
using System.Collections;
using UnityEngine;


// Time Lapse scratch control
public class mta_TIME_LAPSE : MonoBehaviour
{
    private mta_TIME_LAPSE()
    {
        ScrubberAlpha = 1.0f;
    }
    public enum Direction
    {
        Reverse = -1,
        Stopped = 0,
        Forward = 1
    }
    public enum TimeLapseMode
    {
        Scrubber,
        Disabled,
        Rotate
    }
    public enum eScrubberAlpha
    {
        Visible,
        Invisible,
        Fading
    }

    public float ScrubberAlpha
    {
        get;
        private set;
    }
    public bool IsDragging
    {
        get;
        private set;
    }

    public Direction RotationDirection
    {
        get;
        private set;
    }

    private Camera _SceneCamera;

    public void SetMode(TimeLapseMode eMode)
    {
        _eCurrentMode = eMode;
    }
    // Variables
    public float _fLerpSpeed = 1.0f;
    public float _fScrubFactor = 3.0f;
    public float _DeltaMultiplier = 1.0f;


    private float _fScrubDelta;
    private float _fToDeltaTouch;
    private float _fAngle;
    private float _fAngleLower;
    /// <summary>
    /// Start multiplies this by _fScrubFactor; the default 3 gives 3240.
    /// </summary>
    private float _fAngleUpper = 1080.0f;
    private float _fOrigAngleUpper = 1080.0f;

    private Vector3 _vDefaultParentPos;
    /// <summary>
    /// How far past a limit a drag can go before damping reduces further movement to zero.
    /// </summary>
    private static float _fScratchExtreme = 300.0f;

    private void Awake()
    {
        // Resumes from the saved scrubber position.
        _fAngle = mtaSingleton<mtaGameManager>.Instance.ScrubberPosition;
    }
    public SpriteRenderer _ShadowSpriteRenderer;
    private Renderer _GlobeMeshRenderer;
    TimeLapseMode _eCurrentMode = TimeLapseMode.Scrubber;
    float _fLastFingerDownTime;
    bool _bHasTouchedAtLeastOnce = false;
    private eScrubberAlpha _ScrubberAlpha;

    private void SetAlpha(float fAlpha)
    {
        Color col = _ShadowSpriteRenderer.material.color;
        col.a = fAlpha;
        _ShadowSpriteRenderer.material.color = col;
        col = _GlobeMeshRenderer.material.color;
        col.a = fAlpha;
        _GlobeMeshRenderer.material.color = col;
    }
    // Use this for initialization
    void Start()
    {
        _fAngleUpper *= _fScrubFactor;
        // Keeps the scaled limit so Update can restore it after Disabled mode sets the limit to 1.
        _fOrigAngleUpper = _fAngleUpper;
        // The resting parent position that Scaler offsets from.
        _vDefaultParentPos = this.transform.parent.position;
        IsDragging = false;
        _GlobeMeshRenderer = this.renderer;

        _fLastFingerDownTime = Time.timeSinceLevelLoad;
    }

    // Update is called once per frame
    void Update()
    {
        if (_SceneCamera == null)
            return;

        // With a limit of 1, GetScrubDelta is near 1 for any angle of 1 or more.
        if (_eCurrentMode != TimeLapseMode.Disabled)
            _fAngleUpper = _fOrigAngleUpper;
        else
            _fAngleUpper = 1.0f;

        CalculateInteraction();
    }
    public bool IsTimeLapsing()
    {
        if (!IsDragging)
            return false;
        Vector2 delta = new Vector2();
        mtaHelpers.GetDeltaPosition(ref delta);

        // Reports time-lapsing only while dragging and only when this frame's touch moved more
        // than 0.25.
        if (delta.magnitude > 0.25f)
            return true;
        else
            return false;
    }
    private void CalculateInteraction()
    {
        bool bShouldShow = true;
        if (mtaHelpers.IsFingerDown())
        {
            // Any finger-down on the globe starts a drag, not only the first one.
            if (mtaHelpers.GameObjectTouched(_SceneCamera, gameObject))
            {
                IsDragging = true;
                _bHasTouchedAtLeastOnce = true;
            }

            bShouldShow = true;
            _fLastFingerDownTime = Time.timeSinceLevelLoad;
        }
        else
        {
            if (Time.timeSinceLevelLoad - _fLastFingerDownTime > 5.0f)
                bShouldShow = false;
        }

        if (!_bHasTouchedAtLeastOnce)
            bShouldShow = true;

        RotationDirection = Direction.Stopped;
        // The drag continues while a finger is down, even after it leaves the globe.
        if (mtaHelpers.IsFingerDown() && IsDragging)
        {
            if (_eCurrentMode == TimeLapseMode.Scrubber)
            {
                Vector2 delta = new Vector2();
                mtaHelpers.GetDeltaPosition(ref delta);
                _fToDeltaTouch = delta.x * _DeltaMultiplier;
                float fTmpAngle = _fAngle;
                fTmpAngle += _fToDeltaTouch;

                // Damping past the upper limit. For example, upper 3240, angle 3240 and delta 30
                // give 3270, which is 30 over. The factor is 1 − 30/300 = 0.9, the delta becomes
                // 27, and the doubled step gives 3294.
                if (fTmpAngle > _fAngleUpper)
                {
                    float dist = fTmpAngle - _fAngleUpper;
                    float lerpFactor = dist / _fScratchExtreme;
                    lerpFactor = 1.0f - Mathf.Clamp01(lerpFactor);
                    _fToDeltaTouch = _fToDeltaTouch * lerpFactor;
                    fTmpAngle = _fAngle + _fToDeltaTouch * 2.0f;
                }
                else if (fTmpAngle < _fAngleLower)
                {
                    // Mirrors the upper case. For example, angle 0 and delta −30 give dist −30 and
                    // factor 0.9, so the angle becomes −54.
                    float dist = fTmpAngle - _fAngleLower;
                    float lerpFactor = dist / -_fScratchExtreme;
                    lerpFactor = 1.0f - Mathf.Clamp01(lerpFactor);
                    _fToDeltaTouch = _fToDeltaTouch * lerpFactor;
                    fTmpAngle = _fAngle + _fToDeltaTouch * 2.0f;
                }

                // The equality branch is only reached when the angles are equal, leaving the
                // direction Stopped.
                if (_fAngle > fTmpAngle)
                    RotationDirection = Direction.Reverse;
                else if (_fAngle < fTmpAngle)
                    RotationDirection = Direction.Forward;
                else if (Mathf.Approximately(_fAngle, fTmpAngle))
                    RotationDirection = Direction.Stopped;
                _fAngle = fTmpAngle;
            }
        }
        else
        {
            IsDragging = false;
        }

        if (bShouldShow)
        {
            StartCoroutine(Fader(eScrubberAlpha.Visible));
            
        }
        else
        {
            StartCoroutine(Fader(eScrubberAlpha.Invisible));
            
        }
        SetAlpha(ScrubberAlpha);
        // The angle is published every frame, even when not dragging.
        mtaSingleton<mtaGameManager>.Instance.ScrubberPosition = _fAngle;
        Vector3 euler = this.transform.eulerAngles;
        // For example, angle 300 gives a y rotation of −(140 + 100) = −240.
        euler.y = -(140.0f + (_fAngle / 3.0f));
        transform.eulerAngles = euler;
    }

    void LateUpdate()
    {
        Scaler();
    }

    public void Scaler()
    {
        // The parent can shift at most 9 units either side.
        float factor = 9.0f;
        if (_fAngle < _fAngleLower)
        {

            float dist = _fAngle;
            // Distance is measured from 0 rather than _fAngleLower. For example, angle −270 gives
            // −270 / −2700 = 0.1, moving the parent 0.9 units left.
            float lerpFactor = dist / -(_fScratchExtreme * factor);
            Vector3 target = new Vector3(_vDefaultParentPos.x - factor, _vDefaultParentPos.y, this._vDefaultParentPos.z);
            target = Vector3.Lerp(_vDefaultParentPos, target, lerpFactor);
            this.transform.parent.position = target;
        }
        else if (_fAngle > _fAngleUpper)
        {
            float dist = _fAngle - _fAngleUpper;
            // For example, 270 past the upper limit gives 0.1, moving the parent 0.9 units right.
            // Vector3.Lerp clamps the factor at 1.
            float lerpFactor = dist / (_fScratchExtreme * factor);
            Vector3 target = new Vector3(_vDefaultParentPos.x + factor, _vDefaultParentPos.y, this._vDefaultParentPos.z);
            target = Vector3.Lerp(_vDefaultParentPos, target, lerpFactor);
            this.transform.parent.position = target;
        }
        else
        {
            this.transform.parent.position = _vDefaultParentPos;
        }
    }
    public void GrabTimeLapse(GameObject go, Camera cam)
    {
        // Only the camera is stored, and setting it lets Update run.
        this._SceneCamera = cam;
    }
    public float GetScrubDelta()
    {
        // For example, 1620 of 3240 gives 0.5. Modes other than Scrubber always report 0.
        _fScrubDelta = _fAngle / _fAngleUpper;
        _fScrubDelta = Mathf.Clamp01(_fScrubDelta);
        if (_eCurrentMode == TimeLapseMode.Scrubber)
            return Mathf.Clamp01(_fScrubDelta);
        else
            return 0.0f;
    }
    public float GetScrubFactor()
    {
        return _fScrubFactor;
    }
    public void Rotate()
    {
        // Advances the angle by one unit per second of frame time on each call.
        _fAngle += 1.0f * Time.deltaTime;
    }
    public float GetAngle()
    {
        return _fAngle;
    }
    /// <summary>
    /// Same fade logic as the base scrubber's Fader, applied to this class's own state.
    /// </summary>
    private IEnumerator Fader(eScrubberAlpha eScrub)
    {
        float fTo = 0.0f;
        float fSpeed = 0.0f;

        switch (eScrub)
        {
            case eScrubberAlpha.Visible:
                {
                    fTo = 1.0f;
                    fSpeed = 2.0f;
                }
                break;
            case eScrubberAlpha.Invisible:
                {
                    fTo = 0.0f;
                    fSpeed = 1.0f;
                }
                break;
        }
        float fDiff = Mathf.Abs(fTo - ScrubberAlpha);
        while (fDiff > 0.05f)
        {
            ScrubberAlpha = Mathf.Lerp(ScrubberAlpha, fTo, Time.deltaTime * fSpeed);
            fDiff = Mathf.Abs(fTo - ScrubberAlpha);
            if (eScrub != _ScrubberAlpha)
            {
                _ScrubberAlpha = eScrub;
                yield break;
            }
            yield return null;
        }

        ScrubberAlpha = fTo;
    }
}
