/*
 * Forwards an animation event to target by SendMessage, calling methodName when it is set and
 * otherwise the name carried by the event.
 */
using UnityEngine;

public class cyrodorVC_Gameplay_AnimationEvent : MonoBehaviour
{
    public GameObject   target;
    public string       methodName;

	public void OnAnimationEvent(string meth)
    {
        string fc = (string.IsNullOrEmpty(methodName)) ? meth : methodName;

        target.SendMessage(fc);
    }
}
