/*
 * Sets one bool parameter on each Animator in a list when cyrodor_ET_TriggerAnimator is called;
 * each entry carries its own Animator, parameter name and value.
 */
using UnityEngine;
using System.Collections.Generic;

public class cyrodorTouchToTriggerAnimators : MonoBehaviour {
    
    public List<Trigger> _AnimatorToTrigger;

    public cyrodorTouchToTriggerAnimators() { }

    public void cyrodor_ET_TriggerAnimator() {
        for (int idX = 0; idX < _AnimatorToTrigger.Count; idX++) {
            _AnimatorToTrigger[idX].TriggerIt();
        }
    }

    [System.Serializable]
    public class Trigger {
        public Animator _Animator;
        public string _Parameter;
        public bool _Enabled;

        public void TriggerIt() {
            _Animator.SetBool(_Parameter, _Enabled);
        }
    }
}
