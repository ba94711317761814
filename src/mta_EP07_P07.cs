/*
 * Completes once two distinct bull objects have been swiped. Each new bull's animators get ON_INT,
 * and repeat swipes on the same bull are ignored by tracking the instance ID of its first child
 * animator. Progress is the count of distinct bulls divided by two.
 */
using UnityEngine;
using System.Collections.Generic;

public class mta_EP07_P07 : mtaVC_Interaction {

    public string _SecondaryState;

    int _SecondaryStateHash;


    bool _bHasInteracted;

    List<int> _BullAnimatorIds = new List<int>();

    public override float InteractionProgression()
    {

        return (float)_BullAnimatorIds.Count / 2;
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

    public void mta_ET_BullSwipe(GameObject goBull)
    {

        if (!IsMyTurn()) return;

        _bHasInteracted = true;
        _PlanTimer.MainAnimator.SetBool(cyrodorC_PlanTimer.TR_ON_INT, true);

        _bHasInteracted = true;

        Animator[] abull = goBull.GetComponentsInChildren<Animator>();
        // A bull is identified by the first Animator found under goBull, so goBull needs at least
        // one Animator.
        if (mtaHelpers.ListContains(ref _BullAnimatorIds, abull[0].GetInstanceID())) return; 

        
        _BullAnimatorIds.Add(abull[0].GetInstanceID());

        for(int i = 0; i < abull.Length; i++)
        {
            abull[i].SetBool("ON_INT", true);
        }
        // The second distinct bull ends the scene after two seconds.
        if(_BullAnimatorIds.Count == 2)
        {
           StartCoroutine( __EndScene(2));
        }
        




    }
}
