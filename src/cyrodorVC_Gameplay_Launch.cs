/*
 * Makes an object draggable and throwable by touch. While dragged it follows the finger in X and Y
 * with gravity off and its collider set as a trigger; on release it gets a force from the last
 * touch samples, a spin, and messages to Target. Collisions then report to Target: the first one
 * before launch as ready, a "Cible" hit before any other contact as success, after which the
 * object shrinks away, and anything else as impact. Vector3.zero marks "no sample yet" in the
 * touch fields, and Reset restores the object for another throw.
 */
using UnityEngine;
using System.Collections;

public class cyrodorVC_Gameplay_Launch : MonoBehaviour
{

    private Vector3  currentTouchPosition, lastTouchPosition, lastlastTouchPosition, initialScale;
    public Transform  StartPoint;
    public GameObject        Target;
    public string           fcNameLimite;
    public string           fcNameLancer;
    public string           fcNameReussite;
    public string           fcNameReady;
    public string           fcNameImpact;
    private bool            alreadyLaunched, hasTouchedGround;
    private float           distance    = 60;
    private bool            firstCollision = true;

    // Use this for initialization
    void Start ()
    {
        initialScale         = transform.localScale;
        currentTouchPosition = Vector3.zero;
        lastTouchPosition    = Vector3.zero;
	}

    public void DragObjet(Gesture gesture)
    {
        if (alreadyLaunched)
        { return; }

            collider.isTrigger      = true;
            rigidbody.useGravity    = false;
            currentTouchPosition    = gesture.GetTouchToWorldPoint(10);

            // The first drag event only records a sample; movement starts with the second.
            if (lastTouchPosition != Vector3.zero)
            {
                Vector3 delta = (currentTouchPosition - lastTouchPosition);

                // Z is dropped so the object stays in its plane.
                delta = new Vector3(delta.x, delta.y, 0);

                transform.Translate(delta, Space.World);
            }

            lastlastTouchPosition = lastTouchPosition;            
            lastTouchPosition = currentTouchPosition;
    }

	public void DragObjetEnd(Gesture gesture)
    {
        // Set before the sample check, so even a release without drag movement blocks further
        // drags until Reset.
        alreadyLaunched         = true;
        currentTouchPosition    = gesture.GetTouchToWorldPoint(10);

        if (lastTouchPosition != Vector3.zero)
        {
            // After a single drag event there is no sample two back, so the last one is used.
            Vector3 delta = (currentTouchPosition - (lastlastTouchPosition != Vector3.zero ? lastlastTouchPosition : lastTouchPosition));

            delta = new Vector3(delta.x, delta.y, 0);

            collider.isTrigger = false;
            rigidbody.useGravity = true;
            rigidbody.AddForce(delta * 60f);
            rigidbody.AddTorque(0, 0, -200);

            if (!string.IsNullOrEmpty(fcNameLancer))
                Target.SendMessage(fcNameLancer);

            //Gérer la distance limite
            if (StartPoint && Target && Vector3.Distance(StartPoint.position, currentTouchPosition) > distance)
            {
                Debug.Log(" distance : " + Vector3.Distance(StartPoint.position, currentTouchPosition));
                Target.SendMessage(fcNameLimite);
            }
        }

        // Cleared so the next drag begins without a stale sample.
        lastTouchPosition = Vector3.zero;
	}

    private void OnCollisionEnter(Collision collision)
    {
        if (!alreadyLaunched)
        {
            if (!string.IsNullOrEmpty(fcNameReady) && firstCollision)
                Target.SendMessage(fcNameReady);

            firstCollision = false;

            return;
        }

        GameObject G = collision.gameObject;

        // Once anything other than a Cible is hit, hasTouchedGround makes later Cible hits count
        // as impacts.
        if (G.CompareTag("Cible") && !hasTouchedGround)
        {
            StartCoroutine(Disparaitre(G.transform.position));

            if (!string.IsNullOrEmpty(fcNameReussite))
                Target.SendMessage(fcNameReussite);
        }
        else
        {
            hasTouchedGround = true;

            if (!string.IsNullOrEmpty(fcNameImpact))
                Target.SendMessage(fcNameImpact);
        }
    }

    private IEnumerator Disparaitre(Vector3 target)
    {
        // Kinematic so physics does not fight the scripted move.
        rigidbody.isKinematic = true;

        // Each frame scale and position both cover a 2·deltaTime share of the remaining way; at 60
        // fps that is about 3.3% per frame, until scale x drops under 0.01 and the object is
        // deactivated.
        while (transform.localScale.x > 0.01f)
        {
            transform.localScale    = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 2f);
            transform.position      = Vector3.Lerp(transform.position, target, Time.deltaTime * 2f);
            yield return null;
        }

        gameObject.SetActive(false);
    }

    public void Reset()
    {
        transform.localScale    = initialScale;
        gameObject.SetActive(true);

        alreadyLaunched             = false;
        hasTouchedGround            = false;
        firstCollision              = true;
        rigidbody.isKinematic       = false;

        lastlastTouchPosition = lastTouchPosition = currentTouchPosition = Vector3.zero;
    }
}
