/*
 * Gives an animated object a randomized idle and reacts to touch. Awake jumps the current state to
 * a random point and sets a random speed, Start picks a random BlendIDL, and each touch sets
 * ON_TAP and rerolls BlendFF, BlendIDL and speed. Update clears ON_TAP once the animator leaves
 * the state it was in at the time of the touch.
 */
using UnityEngine;

public class cyrodorTouchToBehave : MonoBehaviour {

    public bool IsInteractive;

    private Animator _animator;
    static int tr_ON_TAP = Animator.StringToHash("ON_TAP");
    private int _iTouchState;

	void Awake () {
        _animator = GetComponent<Animator>();
        int stateHash = _animator.GetCurrentAnimatorStateInfo(0).nameHash;
        _animator.Play(stateHash, 0, Random.Range(0.0f,1.0f));
        _animator.speed = Random.Range(0.5f,1.0f);
    }

    void Start () {
        int idX = Random.Range(0, 4);
        _animator.SetFloat("BlendIDL", (float)idX);
    }

	void Update () {
        if (_animator.GetCurrentAnimatorStateInfo(0).nameHash != _iTouchState) {
            _animator.SetBool(tr_ON_TAP, false);
        }
	}

    public void cyrodor_OnTouch() {
        _iTouchState = _animator.GetCurrentAnimatorStateInfo(0).nameHash;
        _animator.SetBool(tr_ON_TAP, true);

        int idX = Random.Range(0, 4);
        _animator.SetFloat("BlendFF", (float)idX);

        idX = Random.Range(0, 4);
        _animator.SetFloat("BlendIDL", (float)idX);
        _animator.speed = Random.Range(0.6f,1.0f);
    }
}
