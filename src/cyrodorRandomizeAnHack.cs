/*
 * Copies the animator list of the cyrodorAnimatorHack on the same object and lets animation events
 * set one bool parameter on every animator in that copy. cyrodor_SS_RandomSetTransition shuffles
 * the copy, gives each animator a random playback speed between _MinSpeed and _MaxSpeed, then sets
 * the bool; cyrodor_SS_FastSetParamValue only sets the bool. Each entry point drops a command
 * equal to the last one it handled. Start must have run before either event, since it fills the
 * array.
 */
using UnityEngine;

public class cyrodorRandomizeAnHack : MonoBehaviour {

    private Animator[]     _HackableAnimator;
    private bool           _bRunningCoroutine;
    private string         _sPreviousDelayCmd      = string.Empty;
    private string         _sPreviousImmediateCmd  = string.Empty;

    public float _MinTriggerInterval;
    public float _MaxTriggerInterval   = 0.2f;
    public float _MinSpeed             = 0.8f;
    public float _MaxSpeed             = 2.0f;

    // Initialization
    void Start( ) { 
        cyrodorAnimatorHack AnimHack = base.gameObject.GetComponent<cyrodorAnimatorHack>();
        cyrodorDebug.Assert(AnimHack!=null, "the Gameobject must have an Animhack with a valid list of animators");

        // Cloning keeps the shuffles below from reordering the array held by cyrodorAnimatorHack.
        _HackableAnimator      = (Animator[])AnimHack._AnimatorsToHack.Clone();
    }

    public void goo(int i,int j)
    {

    }

    #region ANIMATION_EVENT_CALL
    public void cyrodor_SS_RandomSetTransition(string strCommand) {

        if(_bRunningCoroutine)
            return;

        // Each entry point keeps its own last command, so the same string still passes once
        // through each of the two.
        if(strCommand == _sPreviousDelayCmd)
            return;
        _sPreviousDelayCmd = strCommand;

        // The payload is NAME:VALUE, e.g. "OPEN:true" splits into {"OPEN","true"}.
        string[] strCmd = strCommand.Split(':');
		cyrodorDebug.Assert(strCmd.Length==2,"cyrodor Animation Event: the Animation event must have the format TRANSITION_NAME:true/false");

        Reshuffle(_HackableAnimator);


		// Only the exact string "true" gives true; "True" or any other text leaves false.
		bool bValue = false;
        if(strCmd[1] == "true")         bValue = true;
        else if(strCmd[1] == "false")   bValue = false;

        _bRunningCoroutine = true;
        __TriggerAnimators(strCmd[0], bValue);
	}

    public void cyrodor_SS_FastSetParamValue(string strCommand)
    {
        if(strCommand == _sPreviousImmediateCmd)
            return;

        _sPreviousImmediateCmd = strCommand;

        string[] strCmd = strCommand.Split(':');


        bool bValue = false;
        if(strCmd[1] == "true")         bValue = true;
        else if(strCmd[1] == "false")   bValue = false;

        for(int i=0;i<_HackableAnimator.Length;++i)
        {
            _HackableAnimator[i].SetBool(strCmd[0], bValue);
        }

    }
	#endregion

	void __TriggerAnimators(string sParam, bool bParamValue)
	{
        for(int i = 0; i < _HackableAnimator.Length; ++i)
        {
            // Float Random.Range includes both ends, so each call redraws speeds in [_MinSpeed,
            // _MaxSpeed], 0.8 to 2.0 by default.
            _HackableAnimator[i].speed = UnityEngine.Random.Range(_MinSpeed,_MaxSpeed);
            _HackableAnimator[i].SetBool(sParam, bParamValue); 
        }

        _bRunningCoroutine = false;
	}

    void Reshuffle (Animator[] animatorArray) 
    {
        // Knuth shuffle algorithm
        for (int i = 0; i < animatorArray.Length; i++ )
        {
            Animator tmp = animatorArray[i];
            // The integer Random.Range excludes its upper end, so the swap partner is any index
            // from i to Length-1, i itself included, which gives each ordering equal odds; the
            // array is shuffled in place.
            int rand = Random.Range(i, animatorArray.Length);
            animatorArray[i] = animatorArray[rand];
            animatorArray[rand] = tmp;
        }
    }
}
