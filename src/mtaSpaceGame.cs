/*
 * Runs a small touch-driven mini-game: while enabled, holding a finger pushes the Leika body
 * toward the touched world point and spins it slightly.
 */
using UnityEngine;
#pragma warning disable 0168
#pragma warning restore 0219

public class mtaSpaceGame : MonoBehaviour
{
    public bool EnabledGame { get; set; }

    // Sat Ligne Force
    public Camera SceneCamera;
    public GameObject LeikaGO;

    Transform LeikaTr;
    Rigidbody2D LeikaRB;

    public float ffPos;

    void Start()
    {
        LeikaRB = LeikaGO.GetComponent<Rigidbody2D>();
        LeikaTr = LeikaGO.GetComponent<Transform>();

        EnabledGame = true;
    }

    void Update()
    {
        if (!EnabledGame)
            return;

        if (mtaHelpers.IsFingerDown())
        {
            Vector3 tapPoint = mtaHelpers.FingerPosition();
            // ffPos is the depth from the camera used to project the touch. z is then zeroed, so
            // the direction stays in the 2D plane.
            Vector3 TouchPos = SceneCamera.ScreenToWorldPoint(new Vector3(tapPoint.x, tapPoint.y, ffPos));
            TouchPos.z = 0.0f;
            Vector2 TouchDir = new Vector2();
            // The direction is normalized, so the force has magnitude one whatever the distance.
            TouchDir = (Vector2)(TouchPos - LeikaTr.position).normalized;

            LeikaRB.AddForce(TouchDir);
            LeikaRB.AddTorque(-0.1f);
        }
    }
}
