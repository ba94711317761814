/*
 * Moves its object with a dragged touch, in X and Y only. Each drag event turns the touch into a
 * world point and adds the change since the previous point to the current position, which
 * LateUpdate then applies. The end call clears the stored point so that the next drag starts
 * without a jump.
 */
using UnityEngine;

public class cyrodorDragObject : MonoBehaviour {
    Vector3 dragPosition;
    Vector3 lastTouchPosition;
    Vector3 currentTouchPosition;

    Vector3 vDragDelta;
    bool _bHasDragged;

    public bool Draggable { get; set;}
    public bool IsDragging { get; private set; }
    public bool HasReached { get; set; }

    void Start() {
        currentTouchPosition = Vector3.zero;
        lastTouchPosition = Vector3.zero;
        Draggable = true;
        HasReached = false;
    }

    void LateUpdate() {
        if (_bHasDragged) {
            transform.position = dragPosition;
        }
    }

    public void cyrodor_ET_DragObject(Gesture gesture) {
        if (!Draggable) { return; }

        MoveDragObjectTo(gesture.GetTouchToWorldPoint(10.0f));

        _bHasDragged = true;
    }

    public void MoveDragObjectTo(Vector3 vNextSpot) {
        currentTouchPosition = vNextSpot;
        IsDragging = true;
        dragPosition = transform.position;

        // A zero last point marks the first event of a drag, which only records the point; a touch
        // landing exactly on the world origin is treated the same way.
        if (lastTouchPosition != Vector3.zero) {
            vDragDelta = currentTouchPosition - lastTouchPosition;
            vDragDelta.z = 0;
            dragPosition += vDragDelta;
        }
        lastTouchPosition = currentTouchPosition;
    }

    public void cyrodor_ET_DragObjetEnd() {
        lastTouchPosition = Vector3.zero;
        currentTouchPosition = Vector3.zero;
        IsDragging = false;
        _bHasDragged = false;
    }
}
