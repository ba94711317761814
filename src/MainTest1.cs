/*
 * Toggles an "isSelec" animator flag when selected and, once given a target, slides the parent
 * toward that target over about two seconds, then destroys the target.
 */
using UnityEngine;
using System;

public class MainTest1 : MonoBehaviour {

	bool isSelected = false;
	Animator _Animator ;

	GameObject myTarget;
	Vector2 targetPosition;
	Vector2 initialPosition;

	float compteur;

	// Use this for initialization
	void Start () {
		_Animator = GetComponent<Animator>();
		targetPosition = Vector2.zero;
		initialPosition = new Vector2(transform.parent.position.x, transform.parent.position.y);
	}

	public void OnSelectMonster()
	{
		isSelected = !isSelected;
		_Animator.SetBool("isSelec", isSelected);		
	}



	/// <summary>
	/// New targets are ignored while one is pending. Rand is set to 0 or 1, because integer
	/// Random.Range excludes its upper bound.
	/// </summary>
	void OnChooseTarget(GameObject target)
	{

		if(myTarget == null)
		{
			myTarget = target;
			targetPosition = new Vector2(target.transform.position.x,target.transform.position.y);
			_Animator.SetBool("Target", true);

			int rand = UnityEngine.Random.Range(0,2);
			_Animator.SetFloat("Rand", rand);
		}
	}




	// Update is called once per frame
	void Update () {

		if(myTarget)
		{
			// Halving deltaTime makes compteur reach 1 after about two seconds; for example, one
			// second in gives 0.5, which puts the parent halfway.
			compteur += Time.deltaTime/2;						
			Vector2 pos = Vector2.Lerp(initialPosition, targetPosition, compteur);
			transform.parent.position = new Vector3(pos.x, pos.y, transform.parent.position.z);

			if(compteur >= 1)
			{
				compteur = 0.0f;
				Destroy(myTarget);
				myTarget = null;
				// The arrival point becomes the next start, so a later move begins where this one
				// ended.
				initialPosition = new Vector2(transform.parent.position.x, transform.parent.position.y);
				_Animator.SetBool("Target", false);
			}
		}
		
	}
}
