/*
 * Steps a group of season animators through three transitions driven by horizontal drags. Each
 * drag start raises the season index and sets TO_<index> on every element. Drag deltas accumulate
 * into a value from 0 to 1 that Update uses to scrub the current animation of every element.
 * Ending a drag resets the scrub, and the third drag end closes the scene after three seconds.
 */
using UnityEngine;


public class mta_EP07_P02 : mtaVC_Interaction {

    public string _SecondaryState;

    int _SecondaryStateHash;

    private int _iSwipeCount;

    private bool _bHasInteracted;

    public Animator[] _SeasonsElements;

    int _iSeasonIdx;

    bool _bDragging;

    float _fTotalDelta;

    /// <summary>
    /// Hashes of the three season states, checked on the first element only.
    /// </summary>
    int _iEteState = mtaHelpers.BaseLayerHash("ETE");
    int _iAutomneState = mtaHelpers.BaseLayerHash("AUTOMNE");
    int _iHiverState = mtaHelpers.BaseLayerHash("HIVERS");


    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!IsMyTurn()) return;

        // Scrubbing stops once the accumulated drag reaches 0.9.
        if (_bDragging && _fTotalDelta<0.9f)
        {
            // Only element 0's state decides whether every element gets scrubbed.
            bool bIsSeasons = mtaHelpers.IsAnimatorStateAt(_SeasonsElements[0], _iEteState) ||
                               mtaHelpers.IsAnimatorStateAt(_SeasonsElements[0], _iAutomneState) ||
                               mtaHelpers.IsAnimatorStateAt(_SeasonsElements[0], _iHiverState);

            if(bIsSeasons)
            {
                for(int i=0; i<_SeasonsElements.Length; i++)
                {
                    mtaHelpers.PlayCurrAnimInState(_SeasonsElements[i], _fTotalDelta);
                }
            }
            
        }
    }

    public override float InteractionProgression()
    {
        return (float) _iSeasonIdx / 3;
    }

    public override bool HasInteracted()
    {
        return _bHasInteracted;
    }

    public override void Awake()
    {
        base.Awake();
        _SecondaryStateHash = mtaHelpers.BaseLayerHash(_SecondaryState);
    }

    public override bool IsMyTurn()
    {
        return mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash) || base.IsMyTurn();
    }

    public void mta_ET_DragStart()
    {
        if (!IsMyTurn()) return;

        _PlanTimer.MainAnimator.SetBool(cyrodorC_PlanTimer.TR_ON_INT, true);
        _bHasInteracted = true;

        // The first drag gives index 1, so the three drags set TO_1, TO_2 and TO_3 in turn.
        _iSeasonIdx++;

        for(int i=0; i<_SeasonsElements.Length; i++)
        {
            _SeasonsElements[i].SetBool("TO_" + _iSeasonIdx.ToString(), true);
        }

        _bDragging = true;
    }

    public void mta_ET_Dragging(Vector2 vDelta)
    {
        if (!IsMyTurn()) return;

        // Leftward drags add and rightward drags subtract; 500 units of travel covers the full
        // range, for example an x delta of -50 adds 0.1.
        _fTotalDelta += (vDelta.x * -1) / 500;
        _fTotalDelta = Mathf.Clamp01(_fTotalDelta);

        Debug.Log(_fTotalDelta);
    }

    public void mta_ET_DragEnd()
    {
        if (!IsMyTurn()) return;

        _fTotalDelta = 0;
        _bDragging = false;

        // The scene ends on the drag end that follows the third drag start.
        if (_iSeasonIdx == 3)
        {
           StartCoroutine( __EndScene(3));
        }
    }
}
