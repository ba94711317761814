/*
 * Ring-shaped time scrubber. Dragging a finger around the ring's screen centre rotates the object
 * about z and accumulates a signed angle, _fTotalDelta, kept within 0 to 360 × _fRotations.
 * mta_ET_OnRotateWheelStart must run first, because it sets the reference direction and
 * _bFinderDown that mta_ET_OnRotateWheel compares against. Update handles first touch on the knob,
 * fades the ring and the hint arrows, and writes the angle to the game manager's ScrubberPosition
 * every frame. While the RollToPosition coroutine runs, Update ignores input.
 */
using System.Collections;
using UnityEngine;

public class mtaRingScrubber :mtaVCScrubber
{
    private mtaRingScrubber()
    {
        // The ring starts fully opaque.
        ScrubberAlpha = 1.0f;
    }
    public enum TimeLapseMode
    {
        Scrubber,
        RotateFD,
        RotateBK
    }
    public GameObject _Knob;
    public SpriteRenderer _RingSpriteRenderer;
    public SpriteRenderer _Arrows;
    bool _bArrowsShown = true;

   
    void Awake()
    {
        if (mtaSingleton<mtaGameManager>.Instance.HasCurrentUser)
        {
            // Restores the saved angle and turns the object to match; a positive angle is a
            // negative z rotation.
            _fTotalDelta = mtaSingleton<mtaGameManager>.Instance.ScrubberPosition;
            gameObject.transform.Rotate(Vector3.forward, -_fTotalDelta);
            mtaPlayerData Data = mtaSingleton<mtaGameManager>.Instance.GetPlayerData();
            // After more than five plays, the hint arrows start hidden.
            if (Data != null)
                if (Data.PlayCount > 5)
                {
                    Color arrowCol = _Arrows.material.color;
                    arrowCol.a = 0.0f;
                    _Arrows.material.color = arrowCol;
                    _bArrowsShown = false;
                }
        }
        // For example, _fRotations of 2 gives an upper limit of 720 degrees.
        _fUpperLimit = 360.0f * _fRotations;
    }
    void Start()
    {
        // World units per screen pixel. For example, orthographic size 5 on a 1000-pixel-high view
        // gives 10/1000 = 0.01.
        _fPixelRatio = (this.SceneCamera.orthographicSize*2.0f) / SceneCamera.pixelHeight;
        
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!_bIsRolling)
        {
            // Any touch count other than one ends the drag.
            if (Input.touchCount != 1)
                IsDragging = false;

            bool bShouldShow = true;
            if (mtaHelpers.IsFingerDown())
            {
                // Before the first drag, only a touch on the knob starts dragging.
                if (!_bHasTouchedAtLeastOnce)
                    if (mtaHelpers.GameObjectTouched(SceneCamera, _Knob))
                    {
                        IsDragging = true;
                        _bHasTouchedAtLeastOnce = true;
                    }

                bShouldShow = true;
                _fLastFingerDownTime = Time.timeSinceLevelLoad;
                // The position passed here is ignored, because the handler reads the finger
                // position itself. It does nothing unless _bFinderDown was set by
                // mta_ET_OnRotateWheelStart.
                mta_ET_OnRotateWheel(mtaHelpers.FingerPosition());
            }
            else
            {       //Finger is not down anymore
                _bFinderDown = false;
                // After five seconds without a finger down, the ring fades out.
                if (Time.timeSinceLevelLoad - _fLastFingerDownTime > 5.0f)
                    bShouldShow = false;
            }
            // Until the knob has been touched once, the ring stays visible.
            if (!_bHasTouchedAtLeastOnce)
                bShouldShow = true;
            
            if (bShouldShow)
                StartCoroutine(Fader(eScrubberAlpha.Visible));
            else
            {
                StartCoroutine(Fader(eScrubberAlpha.Invisible));
            }
            SetAlpha(ScrubberAlpha);

            // The arrows fade only once, after the first knob touch.
            if (_bHasTouchedAtLeastOnce && _bArrowsShown)
            {
                StartCoroutine(__FadeArrows());
                _bArrowsShown = false;
            }

        }
	    if (mtaSingleton<mtaGameManager>.Instance.HasCurrentUser)
		    mtaSingleton<mtaGameManager>.Instance.ScrubberPosition = _fTotalDelta;
	}
   

    public void mta_ET_OnRotateWheel(Vector2 fromLine)
    {
        if (mtaSingleton<mtaGameManager>.Instance.IsPaused())
            return;

        if (!_bFinderDown)
            return;

        fromLine= mtaHelpers.FingerPosition();
        Vector2 vOrigin = SceneCamera.WorldToScreenPoint(gameObject.transform.position);


        float fDistance = Vector2.Distance(fromLine, vOrigin)* _fPixelRatio;
        // Within 1.1 world units of the centre, the direction is unreliable, so the drag stops
        // until the next start event.
        if (fDistance < 1.1f)
        {
            _bFinderDown = false;
            return;
        }

        Vector2 vToDestinationDir = (vOrigin - fromLine).normalized;

        // Vector2.Angle is unsigned, so the sign of the cross product's z tells which way the
        // direction turned from the previous one.
        float fAngleDelta = Vector2.Angle(vToDestinationDir, _mdVector);
           
        Vector3 cross = Vector3.Cross(vToDestinationDir, _mdVector);

        if (cross.z < 0.0f)
            fAngleDelta = -fAngleDelta;
        float fTmpAngle = _fTotalDelta + fAngleDelta;
        bool bIsInBound = mtaHelpers.IsWithin(fTmpAngle, 0.0f, _fUpperLimit);
       
        // Inside the range, the object turns by the delta, and the new direction becomes the
        // reference for the next frame.
        if (bIsInBound)
        {
            gameObject.transform.Rotate(Vector3.forward, -fAngleDelta);
            _fTotalDelta += fAngleDelta;
            _mdVector = vToDestinationDir;
          
            IsDragging = true;
        }
        else
        {
            // For example, with a limit of 360, a total of 355 and a delta of +10, 365 is out of
            // range, so the total becomes 360. The transform resets to identity and the reference
            // direction resets to straight down.
            _fTotalDelta = Mathf.Clamp(fTmpAngle, 0.0f, _fUpperLimit);
            gameObject.transform.rotation = Quaternion.identity;
            _mdVector = -Vector2.up;
            IsDragging = true;
        }
    }

    public void mta_ET_OnRotateWheelStart(Vector2 fromLine)
    {
        if (mtaSingleton<mtaGameManager>.Instance.IsPaused())
            return;

        Vector2 vOrigin = SceneCamera.WorldToScreenPoint(gameObject.transform.position);
        _mdVector = (vOrigin - fromLine).normalized;

        
        _bFinderDown = true;

    }

    private Vector2 _mdVector = new Vector2();
    private float _fTotalDelta  = 0.0f;
    private float _fLastFingerDownTime;

    private bool _bHasTouchedAtLeastOnce;
    private bool _bIsRolling;
    private float _fPixelRatio;
    private bool _bFinderDown; 
    private float _fUpperLimit;

    #region VCScrubber interface
    override public float GetScrubDelta()
    {
        // For example, 180 of 360 gives 0.5.
        return Mathf.Clamp01(_fTotalDelta/_fUpperLimit);
    }
    override public float GetTotalDelta()
    {
        return _fTotalDelta;
    }
    override public float GetUpperLimit()
    {
        return _fUpperLimit;
    }
    override public bool IsTimeLapsing()
    {
        return IsDragging;
    }

    #endregion

    IEnumerator __FadeArrows()
    {
        // After a one-second pause, alpha eases toward zero by deltaTime × 10 each fixed step,
        // then snaps to zero below 0.05.
        yield return new WaitForSeconds(1.0f);
        Color arrowCol = _Arrows.material.color;
        float fAlpha = arrowCol.a;
        while (fAlpha > 0.05f)
        {
            fAlpha = Mathf.Lerp(fAlpha, 0.0f, Time.deltaTime * 10.0f);
            arrowCol.a = fAlpha;
            _Arrows.material.color = arrowCol;
            yield return new WaitForFixedUpdate();
        }
        arrowCol.a = 0.0f;
        _Arrows.material.color = arrowCol;
        yield return null;
    }
    private void SetAlpha(float fAlpha)
    {
        Color col = _RingSpriteRenderer.material.color;
        col.a = fAlpha;
        _RingSpriteRenderer.material.color = col;
    }

	public override void RollToPosition () 
    {
        StartCoroutine(__RollTo());
	}
    IEnumerator __RollTo()
    {
        // The target is read when the coroutine starts, before Update overwrites ScrubberPosition
        // with the current angle.
        float fAngle = mtaSingleton<mtaGameManager>.Instance.ScrubberPosition;
        _bIsRolling = true;
        while(true)
        {
            // IsDragging stays true during the roll, so IsTimeLapsing reports true until the
            // target is reached within 0.1.
            IsDragging = true;
            _fTotalDelta = Mathf.Lerp(_fTotalDelta, fAngle, Time.deltaTime * 10.0f);
            if (mtaHelpers.Approximately(fAngle, _fTotalDelta, 0.1f))
            {
                IsDragging = false;
                _bIsRolling = false; 
                // The transform is only set once the roll ends; during the roll, only the angle
                // value changes.
                gameObject.transform.rotation = Quaternion.identity;
                gameObject.transform.Rotate(Vector3.forward, -_fTotalDelta);
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
        
    }

}
