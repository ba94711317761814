/*
 * Controls one pooled hot-air puff. It rises either from its marker at a random offset or from a
 * gap position handed over by the manager. After Stop, it waits 1 to 3 seconds and then
 * relaunches.
 */
using UnityEngine;
using System.Collections;

public class mta_EP03_P08_AIR_CHAUD : MonoBehaviour
{
	
	public mta_EP03_P08_GAMEPLAY manager;
	
	public Transform repere;
	public Transform nextRepere;
	
	private Animator myAnim;
	private SpriteRenderer sprite;
	
	private Vector3 fuitePosition;
	private bool bloque;
	
	void Awake()
	{
		bloque = false;
		
		myAnim = GetComponent<Animator>();
		sprite = gameObject.GetComponentInChildren<SpriteRenderer>();
		
		Activated(false);
	}
	
	public void Launch(Vector3 pos)
	{
		if(pos == Vector3.zero)
		{
			// A zero position means there is no gap, so the puff starts 0.1 to 3 units to the
			// right of its marker.
			transform.position = repere.position + Random.Range(0.1f, 3f)*Vector3.right;
		}
		else
		{
			// A given position pins the puff to it on later relaunches until Reset.
			bloque = true;
			transform.position = pos;
		}
		
		Activated(true);
	}
	public void Stop()
	{
		Activated(false);
		StartCoroutine( ReLaunch() );
	}
	
	IEnumerator ReLaunch()
	{
		float randWait = Random.Range(1f, 3f);
		yield return new WaitForSeconds(randWait);
		
		if(bloque)
		{
			Launch(fuitePosition);
		}
		else
		{
			Vector3 direction = manager.positionFuite - repere.position;
			Vector3 section = nextRepere.position - repere.position;
			
			// The gap is claimed only if it lies ahead of this marker along its right axis and
			// closer than the next marker. Clearing it on the manager keeps other puffs from
			// taking it too.
			if(manager.positionFuite != Vector3.zero 
			   && Vector3.Dot(repere.right, direction) > 0
			   && section.sqrMagnitude > direction.sqrMagnitude)
			{
				fuitePosition = manager.positionFuite;
				manager.positionFuite = Vector3.zero;
				Launch(fuitePosition);
			}
			else
			{
				Launch(Vector3.zero);
			}	
		}
	}
	
	void CheckAbove()
	{
		// Casts 25 units up against layer mask 256 and passes the result to the animator.
		if ( Physics.Raycast( transform.position, Vector3.up, 25.0f, 256) ) 
		{
			myAnim.SetBool("CloudAbove", true);
		}
		else
		{
			myAnim.SetBool("CloudAbove", false);
		}
	}
	
	public void Activated(bool on)
	{
		myAnim.enabled = on;
		if(on) myAnim.Play("MONTEE");
		sprite.gameObject.SetActive(on);
	}
	public void Reset()
	{
		bloque = false;
		fuitePosition = Vector3.zero;
	}
}
