/*
 * Lets a touch drag pull one joint of the SpringJoint2D chain under this object's parent.
 * OnDragStart picks the spring nearest the touch, other than firstJoint, and remembers its start
 * position; each OnDrag moves that joint's transform with the finger, damping large steps and
 * refusing moves that would lift it to or above its start; OnDragEnd lets go. Start must run first
 * to collect the springs.
 */
using UnityEngine;
using System.Collections;

public class cyrodor_EP06_GAMEPLAY_PIS : MonoBehaviour
{
    public SpringJoint2D firstJoint;

    private Vector3 currentTouchPosition, lastTouchPosition;

    private Transform currentJoint;
    private Vector3 initialCurrentJointPosition;
    private SpringJoint2D[] springs;

    private Vector3 initialDragPosition, delta;

    private bool isDragging, isHighlight;

	// Use this for initialization
	void Start ()
    {
        currentTouchPosition    = Vector3.zero;
        lastTouchPosition       = Vector3.zero;

        // Searches from the parent, so springs in sibling objects are candidates too.
        springs = transform.parent.GetComponentsInChildren<SpringJoint2D>();
	}

    public void OnDragStart(Gesture gesture)
    {
        isDragging  = true;
        isHighlight = false;

        initialDragPosition     = gesture.GetTouchToWorldPoint(35);
        lastTouchPosition       = initialDragPosition;

        currentJoint = ClosestJoint(initialDragPosition);

        initialCurrentJointPosition = currentJoint.position;
    }

    public void OnDrag(Gesture gesture)
    {
        currentTouchPosition = gesture.GetTouchToWorldPoint(35);

        // Last minus current, so subtracting it below moves the joint with the finger.
        delta = lastTouchPosition - currentTouchPosition;

        lastTouchPosition = currentTouchPosition;

        // Steps whose squared length is over 0.25 are rescaled to length 0.25 / length: a step of
        // 1 becomes 0.25 and a step of 2 becomes 0.125, so fast swipes move the joint less.
        if (delta.sqrMagnitude > 0.25f)
            delta = delta * 0.25f / delta.sqrMagnitude;

        // A step is skipped whole, X included, if it would put the joint at or above its starting
        // height.
        if (currentJoint.position.y - delta.y < initialCurrentJointPosition.y)
            currentJoint.position -= delta;
    }

    public void OnDragEnd()
    {
        isDragging  = false;

        lastTouchPosition   = Vector3.zero;

        currentJoint = null;
    }

    private Transform ClosestJoint(Vector3 pos)
    {
        float min = Mathf.Infinity;
        Transform closest = null;

        for (int i = 0; i < springs.Length; ++i)
        {
            float dist = (springs[i].transform.position - pos).magnitude;
             
            // The strict comparison keeps the first of equally near springs.
            if (min > dist && springs[i] != firstJoint)
             {
                 min = dist;
                 closest = springs[i].transform;
             }
        }

        return closest;
    }

    public void HighlightPis()
    {
        isHighlight = true;
    }

    private IEnumerator Highlight()
    {
        while(isHighlight)
            yield return null;
    }
}
