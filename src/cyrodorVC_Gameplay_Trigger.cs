/*
 * Relays trigger-collider enter and exit events to the targets in the Enter and Exit options by
 * SendMessage, passing its own GameObject. A collider matches an option when it is the option's
 * triggerObject, has the option's tag, or the option sets neither. The last matching collider is
 * kept in otherTrigger, the component can switch off its own collider after a match, and Reset
 * turns it back on and plays the animator's IDLE state.
 */
using UnityEngine;
using System;

public class cyrodorVC_Gameplay_Trigger : MonoBehaviour
{
    [System.Serializable] public class TriggerOption
    {
        public GameObject   target;
        public string       fcName;
        public Collider     triggerObject;
        public string       triggerTag;
    }

    public TriggerOption    Enter;
    public TriggerOption    Stay;
    public TriggerOption    Exit;
    public bool             desactiveAfterEnter;
    public bool             desactiveAfterExit;

     public GameObject      otherTrigger;
     public Vector3         impactPosition;


     public void Reset()
     {
        collider.enabled = true;
         Animator animator = GetComponent<Animator>();
         if (animator)
             animator.Play("IDLE");
     }

     private void OnTriggerEnter(Collider other)
     {
         // && binds tighter than ||, so this reads as three alternatives joined by or.
         if (Enter.triggerObject && other == Enter.triggerObject ||
             other.CompareTag(Enter.triggerTag) ||
             (Enter.triggerObject == null && string.IsNullOrEmpty(Enter.triggerTag)))
         {
             // A disabled collider gets no more trigger events until Reset.
             if (desactiveAfterEnter)
                 collider.enabled = false;

             otherTrigger   = other.gameObject;
             Enter.target.SendMessage(Enter.fcName,gameObject);
         }
         
     }

     private void OnTriggerExit(Collider other)
     {
         // Exit handling is off while Exit.target is unset.
         if (Exit.target == null)
             return;

         if (Exit.triggerObject && other == Exit.triggerObject ||
             other.CompareTag(Exit.triggerTag) ||
             (Exit.triggerObject == null && string.IsNullOrEmpty(Exit.triggerTag)))
         {
             if (desactiveAfterExit)
                 collider.enabled = false;

             otherTrigger = other.gameObject;
             Exit.target.SendMessage(Exit.fcName,gameObject);
         }
     }
}
