/*
 * Lets the player drag a sprite with a finger and drop it onto one of the holdings managed by
 * mta_EP11_P06. mta_ET_GrabCheval starts the drag. While the finger stays down, Update moves the
 * transform to the finger's world position and asks the master's TestZone which free holding lies
 * under it. It sets the animator flag COOL for the intended zone and PAS_COOL for any other zone.
 * On release with COOL set, the piece stays where it was dropped, occupies that holding, raises
 * the master's progress once and stops reacting; otherwise it returns to its start position when
 * the animator reaches ANIM_BACK_TO_POSITION.
 */
using UnityEngine;

public class mtaChevalGrab : MonoBehaviour {

    public mta_EP11_P06 _MasterInteraction;

    public mtaChevalHoldings.Zone _IntendedZone;

    bool _bHoldingCheavle;

    Animator _ChevalAnimator;
    Transform _ChevalTransform;

    mtaChevalHoldings _Holding;

    int _iOrderLayer;

    bool _bFinised;

    Vector3 _vMovingPos = new Vector3();
    Vector3 _vOriginalPos = new Vector3();  

    void Start ()
    {

        _ChevalAnimator = gameObject.GetComponentInParent<Animator>();
        // GetComponentInChildren checks this object before its children, so this is the object's
        // own transform.
        _ChevalTransform = gameObject.GetComponentInChildren<Transform>();
        // Saved so the sorting order can be restored after a drag raises it to 100.
        _iOrderLayer = gameObject.GetComponentInChildren<SpriteRenderer>().sortingOrder;

        _vOriginalPos = _ChevalTransform.position;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!_MasterInteraction.IsMyTurn()) return;

        if (_bFinised) return;

        if (!mtaHelpers.IsFingerDown())
        {
            // Lifting the finger ends the hold, and the release branch below runs in this same
            // frame.
            _bHoldingCheavle = false;
        }

        if ( !_bHoldingCheavle)
        {
            // lacher posé
            if (_ChevalAnimator.GetBool("COOL"))
            {
                // _vMovingPos still holds the last dragged position, so the piece stays where the
                // finger left it.
                _ChevalTransform.position = _vMovingPos;
                
                // _Holding is the holding cached by the last CurrentZone call during the drag.
                _Holding.Occupy(gameObject.GetComponentInChildren<SpriteRenderer>().sprite);

                if(!_bFinised)
                {
                    _MasterInteraction.IncrementProgress();
                    _bFinised = true;
                }
            }


            // flag not mendatory
            if(_ChevalAnimator.GetBool("PAS_COOL") )
            {
                _ChevalAnimator.SetBool("PAS_COOL", false);
                _ChevalAnimator.SetBool("COOL", false);
            }

            // Set on every frame without a hold, so the animator stays in its released pose until
            // the next grab.
            _ChevalAnimator.SetBool("RELEASE", true);
            _ChevalAnimator.SetBool("DRAG", false);
            gameObject.GetComponentInChildren<SpriteRenderer>().sortingOrder = _iOrderLayer;

            // The piece jumps back to its start position only once the animator has entered the
            // return state.
            if (mtaHelpers.IsAnimatorStateAt(_ChevalAnimator, mtaHelpers.BaseLayerHash("ANIM_BACK_TO_POSITION")))
            {
                _ChevalTransform.position = _vOriginalPos;
            }

        }
        else
        {
            Vector3 screenPos = mtaHelpers.FingerPosition();


            // The z passed as depth is then overwritten with the current z, so dragging never
            // changes the piece's depth.
            _vMovingPos = _MasterInteraction._PlanTimer.SceneCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, _ChevalTransform.position.z ) );
            _vMovingPos.z = _ChevalTransform.position.z;
            _ChevalTransform.position = _vMovingPos;


            // test position
            mtaChevalHoldings.Zone zone = CurrentZone(_vMovingPos);

            // TestZone returns Middle when no free holding contains the point, so both verdict
            // flags are cleared.
            if ( zone == mtaChevalHoldings.Zone.Middle )
            {
                _ChevalAnimator.SetBool("PAS_COOL", false);
                _ChevalAnimator.SetBool("COOL", false);
            }
            else if (zone == _IntendedZone)
            {
                _ChevalAnimator.SetBool("COOL", true);
            }
            else
            {
                _ChevalAnimator.SetBool("PAS_COOL", true);
            }
        }
    }


    public void mta_ET_GrabCheval()
    {
        if (!_MasterInteraction.IsMyTurn()) return;


        // Draws the dragged piece above the other sprites; Update restores the saved order on
        // release.
        GetComponentInChildren<SpriteRenderer>().sortingOrder = 100;

        _bHoldingCheavle = true;

        _ChevalAnimator.SetBool("DRAG", true);
        _ChevalAnimator.SetBool("RELEASE", false);

        _MasterInteraction.Interacted();
    }

    /// <summary>
    /// As a side effect, this caches the holding under the point in _Holding, which is null when
    /// the zone is Middle.
    /// </summary>
    mtaChevalHoldings.Zone CurrentZone(Vector3 pos)
    {
       
        mtaChevalHoldings.Zone iZone;
        _Holding = _MasterInteraction.TestZone(pos, out iZone);

        return iZone;
    }
}
