/*
 * A single swipe finishes the step: it sets ON_INT on the main animator, starts the scene ending
 * after _WaitForExit seconds and marks progress complete. One second after that wait, ON_INT and
 * ON_EXIT are cleared.
 */
using UnityEngine;
using System.Collections;

public class cyrodor_EP22_P02 : mtaVC_Interaction {

    public string _SecondaryState;
    public float _WaitForExit = 1f;
    private int _SecondaryStateHash;

    private float _fProgression;


    public override void Awake() {
        base.Awake();
        _SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
    }

    public override bool HasInteracted() {
        // Progress is only ever 0 or 1, so interacted means the swipe has happened.
        return _fProgression > 0;
    }

    public override float InteractionProgression() {
        return _fProgression;
    }

    public override bool IsMyTurn() {
        return (mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash) || base.IsMyTurn());
    }

    public void cyrodor_ET_SwipeTractor() {
        _PlanTimer.MainAnimator.SetBool("ON_INT", true);

        StartCoroutine(__EndScene(_WaitForExit));

        _fProgression = 1;

        StartCoroutine(__ResetFlags());
    }

    private IEnumerator __ResetFlags() {
        yield return new WaitForSeconds(_WaitForExit + 1.0f);
        _PlanTimer.MainAnimator.SetBool("ON_INT", false);
        _PlanTimer.MainAnimator.SetBool("ON_EXIT", false);
    }

}
