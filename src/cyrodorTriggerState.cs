/*
 * Holds an inspector-filled list of animator, bool parameter name and value entries; an animation
 * event passing an index sets that entry's bool on its animator.
 */
using UnityEngine;
using System.Collections.Generic;

public class cyrodorTriggerState : MonoBehaviour 
{

	#region CLASS_MEMBERS
	//--------------------------------------

	[System.Serializable] public class OneShotTriggerKey
	{
		public Animator _Animator;
		public string _Condition;
		public bool _Value;
	};

	public List<OneShotTriggerKey> _TriggerKeys;

	//--------------------------------------
	#endregion // CLASS_MEMBERS //


	#region ANIM_EVENTS
	//--------------------------------------

	public void cyrodor_Trigger_SetAnimatorBool(int TriggerIndex)
    {
        // Does nothing outside play mode.
        if(!Application.isPlaying)  return;

		cyrodorDebug.Assert(TriggerIndex < _TriggerKeys.Count, "Too many Trigger Keys");

		// TriggerIndex selects the entry by list position, e.g. 2 is the third key.
		OneShotTriggerKey TK = _TriggerKeys[TriggerIndex];

		TK._Animator.SetBool(TK._Condition, TK._Value);

	}

	//--------------------------------------
	#endregion // ANIM_EVENTS //
}
