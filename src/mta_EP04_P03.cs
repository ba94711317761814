/*
 * Coordinates a list of mta_EP04_PlantGrowth components as one interaction. When it is this
 * object's turn, every plant is allowed to grow. Swipe events, and after OnNext every Update, call
 * HasInteracted, which averages the plants' progression and sets IsInteractionComplete once all
 * have grown.
 */
using UnityEngine;
using System.Collections.Generic;

public class mta_EP04_P03 : mtaVC_Interaction {
    private bool _bHasInteracted;

    public string _SwipeToGrownState;
    int _SwipeToGrownStateHash;

    bool _bHasAllGrown;
    float _fGrowthProgression;
    bool _bIsLinear;

    public List<mta_EP04_PlantGrowth> _PlantGrowthComponent = new List<mta_EP04_PlantGrowth>();

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        if (IsMyTurn()) {
            for (int i = 0; i < _PlantGrowthComponent.Count; ++i)
                _PlantGrowthComponent[i].CanBeGrown = true;
        }

        if (_bIsLinear) {
            // Called for its side effects on progression and completion; the return value is
            // ignored.
            HasInteracted();

            if (_bHasAllGrown)
                IsInteractionComplete = true;
        }
    }

    public override bool HasInteracted() {
        bool bAnyGrown = false;
        bool bAll = true;

        float fProgressionSum = 0f;

        for (int i = 0; i < _PlantGrowthComponent.Count; ++i) {
            bool bHasGrown = _PlantGrowthComponent[i].HasGrown();

            // bAnyGrown means at least one plant has grown; bAll means every plant has grown.
            bAnyGrown |= bHasGrown;
            bAll &= bHasGrown;

            fProgressionSum += _PlantGrowthComponent[i].GrowthProgression();
        }

        if (bAll) {
            IsInteractionComplete = true;
            _bHasAllGrown = bAll;
        }

        // Average of per-plant progression; for example, plants at 1, 0.5 and 0 give 0.5.
        _fGrowthProgression = (fProgressionSum / _PlantGrowthComponent.Count);

        // True only after a swipe has been accepted and at least one plant has grown.
        return bAnyGrown & _bHasInteracted;
    }

    #region ET
    public void mta_ET_HasTouchedPlant(Vector2 vDelta) {
        // Swipes with magnitude below 1 are ignored.
        if (vDelta.magnitude < 1f)
            return;

        if (!_bHasInteracted) {
            // ON_INT is set only on the first accepted swipe.
            _PlanTimer.MainAnimator.SetBool("ON_INT", true);
            _bHasInteracted = true;
        }

        HasInteracted();
    }
    #endregion

    public override void OnNext() {
        base.OnNext();

        for (int i = 0; i < _PlantGrowthComponent.Count; ++i) {
            _PlantGrowthComponent[i].OnNext();
        }

        // From here on, Update polls completion every frame instead of waiting for swipe events.
        _bIsLinear = true;
    }
    
    public override void Awake() {
        base.Awake();
        _SwipeToGrownStateHash = Animator.StringToHash("Base Layer." + _SwipeToGrownState);
    }

    public override float InteractionProgression() {
        return _fGrowthProgression;
    }

    public override bool IsMyTurn() {
        // The configured swipe state on the plan timer counts as this object's turn, in addition
        // to the base rule.
        if (_PlanTimer.GetCurrentStateHash() == _SwipeToGrownStateHash)
            return true;

        return base.IsMyTurn();
    }
}
