/*
 * Lets the user grow one plant by swiping, with swipe strength setting the plant animator's speed
 * in the growth state. _iLastState becomes 1 while that state plays and 2 once it is left, which
 * is what HasGrown reports. After OnNext, linear mode plays the state at normal speed without
 * swiping.
 */
using UnityEngine;

public class mta_EP04_PlantGrowth : MonoBehaviour {
    public string _SwipeGrowthState;
    int _SwipeGrowthStateHash;
    Animator _PlantAnimator;
    
    private bool _bHasTouched;
    private float _fSpeed;
    private int _iLastState; // Has not grown, is now growing, has grown
    private bool _bIsInLinearMode;

    public bool CanBeGrown {
        get;
        set;
    }

    private void Awake() {
        _SwipeGrowthStateHash = Animator.StringToHash("Base Layer." + _SwipeGrowthState);
    }

    // Use this for initialization
    void Start() {
        _PlantAnimator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {
        if (_PlantAnimator.GetCurrentAnimatorStateInfo(0).nameHash == _SwipeGrowthStateHash) {
            // Outside linear mode, the speed holds the last swipe's value, so with no swipe yet it
            // is 0 and playback stays still.
            _PlantAnimator.speed = _bIsInLinearMode ? 1f : _fSpeed;
            _iLastState = 1;
        }
        else {
            _PlantAnimator.speed = 1f;

            // Only leaving the growth state after being in it marks the plant grown.
            if (_iLastState == 1)
                _iLastState = 2;
        }
    }

    public void OnNext() {
        _PlantAnimator.SetBool("ON_SWIPE", true);
        _bIsInLinearMode = true;
    }

    #region ET
    public void mta_ET_SwipeToGrow(Vector2 vDelta) {
        // Ignored until the parent interaction sets CanBeGrown.
        if (!CanBeGrown)
            return;

        if (!_bHasTouched) {
            _bHasTouched = true;
            _PlantAnimator.SetBool("ON_SWIPE", true);
        }

        // Swipe length over 10 becomes playback speed; a swipe of 15 plays at 1.5.
        _fSpeed = vDelta.magnitude / 10f;
    }
    #endregion

    public bool HasGrown() {
        return (_iLastState == 2);
    }

    public float GrowthProgression() {
        // Linear mode reports 0 progression regardless of the animator state.
        if (_bIsInLinearMode) return 0f;
        if (mtaHelpers.IsAnimatorStateAt(_PlantAnimator, _SwipeGrowthStateHash)) return mtaHelpers.GetAnimatorPlaybackTime(_PlantAnimator);
        else if (HasGrown()) return 1f;

        return 0f;
    }
}
