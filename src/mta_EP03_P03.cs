/*
 * Counts swipe events during this interaction's turn and lights a fire on the third one. Each
 * strike sets ON_INT on the main and fire animators. Progress is the number of strikes divided by
 * three.
 */
using UnityEngine;
using System.Collections;

public class mta_EP03_P03 : mtaVC_Interaction {

    public string _LightFireState;

    public Animator _FireAnimator;
    

    int _LightFireStateHash;
    int _iStrikeCount;
    bool _bHasInteracted;


    private void Start()
    {
 
    }

    private void Update()
    {
       
    }

    public override bool HasInteracted()
    {
        return _bHasInteracted;
    }

    public override float InteractionProgression()
    {
        return (float)_iStrikeCount/3;
    }

    public override void Awake()
    {
        base.Awake();
        _LightFireStateHash = mtaHelpers.BaseLayerHash(_LightFireState);
    }

    public override bool IsMyTurn()
    {

        // The light-fire state of the main animator also counts as this interaction's turn.
        return base.IsMyTurn() || mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _LightFireStateHash);
    }

    // Event swipe
    public void mta_ET_StrikeForFire()
    {
        if (!IsMyTurn()) return;
        _iStrikeCount++;

        _bHasInteracted = true;

        _PlanTimer.MainAnimator.SetBool("ON_INT", true);
        _FireAnimator.SetBool("ON_INT", true);

        // Only the third strike starts the coroutine; later strikes still raise the count.
        if(_iStrikeCount == 3)
        {
            
            StartCoroutine(LightThefire());
        }
    }

    IEnumerator LightThefire()
    {
        // Waits half a second before the fire animation and completion.
        yield return new WaitForSeconds(0.5f);
        _FireAnimator.SetBool("ON_LINEAR", true);
        IsInteractionComplete = true;
        yield return null;
    }
}
