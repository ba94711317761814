/*
 * Forwards 2D trigger enter and exit events by SendMessage to a target object, passing this
 * trigger's own GameObject. A collider matches when it is the configured collider, has the
 * configured tag, or when neither filter is set. Reset makes the trigger usable again.
 */
using UnityEngine;

public class cyrodorVC_Gameplay_Trigger2D : MonoBehaviour {

	[System.Serializable]
	public class TriggerOption {
		public GameObject target;
		public string fcName;
		public Collider2D triggerObject;
		public string triggerTag;
	}

	public TriggerOption Enter;

	public TriggerOption Stay;

	public TriggerOption Exit;
	
	public bool desactiveAfterEnter = false;
	public bool desactiveAfterExit = false;

	public GameObject otherTrigger;

	public Vector3 impactPosition;

	void OnTriggerEnter2D(Collider2D other)
	{
		if ((Enter.triggerObject && other == Enter.triggerObject) || 
			(other.CompareTag(Enter.triggerTag)) ||
            (Enter.triggerObject == null && string.IsNullOrEmpty(Enter.triggerTag) ))
		{
            if(desactiveAfterEnter) GetComponent<Collider2D>().enabled = false;

			// Stored before the message so the receiver, which gets only this GameObject, can read
			// which collider fired.
			otherTrigger = other.gameObject;

			Enter.target.SendMessage(Enter.fcName, gameObject, SendMessageOptions.RequireReceiver);
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		// Exit messages are optional, so a null target skips the event.
		if(Exit.target == null) return;

		if ((Exit.triggerObject && other == Exit.triggerObject) || 
			(other.CompareTag(Exit.triggerTag)) ||
            (Exit.triggerObject == null && string.IsNullOrEmpty(Exit.triggerTag) ))
		{
			if(desactiveAfterExit) GetComponent<Collider2D>().enabled = false;

			otherTrigger = other.gameObject;

			Exit.target.SendMessage(Exit.fcName, gameObject, SendMessageOptions.RequireReceiver);
		}
	}

	public void Reset()
	{
		// Undoes a desactiveAfterEnter or desactiveAfterExit switch-off and clears the last
		// collider, then returns any Animator to IDLE.
		GetComponent<Collider2D>().enabled = true;
		otherTrigger = null;

		Animator animator = GetComponent<Animator>();
		if(animator)
			animator.Play("IDLE");
	}
}
