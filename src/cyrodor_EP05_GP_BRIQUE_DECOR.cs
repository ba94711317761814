/*
 * A scrolling decor piece. Init activates it, lists its tree slots, sends its path points to the
 * manager's camera spline, places pooled trees unless isFirst, and points every child trigger at
 * the manager. Update resets the piece once its fin leaves the camera's view on the left. Reset
 * gives its trees back to the manager's pool and, unless isFirst, deactivates the piece and
 * returns it to the decor pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class cyrodor_EP05_GP_BRIQUE_DECOR : MonoBehaviour {

	public Transform debut;
	public Transform fin;
	public bool isFirst;

	private cyrodor_EP05_GAMEPLAY manager;

	public Transform arbresRoot;
	private List<Transform> arbresEmplacements = new List<Transform>();
	private List<GameObject> arbresCrees	= new List<GameObject>();
	private List<int> emplacementsDispo 		= new List<int>();

	public Transform trajectoireRoot;
	
	[HideInInspector]
	public List<Vector3> trajectoirePoints;

    public void Init(cyrodor_EP05_GAMEPLAY m)
	{
		gameObject.SetActive(true);

		manager = m;

		if(!isFirst && arbresRoot != null)
		{
			// Cleared first so a repeat Init does not duplicate slots.
			emplacementsDispo.Clear();
			arbresEmplacements.Clear();
			// INIT
			for(int i =0; i < arbresRoot.childCount; i++)
			{
				arbresEmplacements.Add(arbresRoot.GetChild(i));
				emplacementsDispo.Add(i);
			}
		}

		for(int i = 0; i < trajectoireRoot.childCount; i++)
		{
			// World positions read at placement time; Reset clears them, so each placement adds
			// them once.
			trajectoirePoints.Add(trajectoireRoot.GetChild(i).position);
		}

		manager.AddTrajectoirePoints(trajectoirePoints);

		if(!isFirst) InitElements();

		cyrodorVC_Gameplay_Trigger2D[] triggers = GetComponentsInChildren<cyrodorVC_Gameplay_Trigger2D>();
		foreach(cyrodorVC_Gameplay_Trigger2D trigger in triggers)
		{
			trigger.Enter.target = manager.gameObject;
			if(trigger.Enter.fcName == "TriggerSol")
			{
				// Ground triggers get the bird's collider as their matching collider.
				trigger.Enter.triggerObject = manager.oiseau.collider2D;
			}

			// Re-enables colliders that were switched off after a previous hit.
			trigger.Reset();
		}
	}

	void Update()
	{
		if(manager && manager.myCam)
		{
			if(manager.myCam.WorldToViewportPoint(fin.position).x < 0)
			{
				Reset();
			}
		}
	}

	void InitElements()
	{
		if(manager.arbresPool.Count > 0)
		{
			// One tree is placed first if any are pooled. Then Random.Range(0, slots) more are
			// placed, capped by pool size: with 4 slots, 0 to 3 more, so the slots always suffice.
			PlacerArbre(manager.arbresPool[0], 0);
		}

		int nbArbresAPlacer = Random.Range(0, emplacementsDispo.Count);
		nbArbresAPlacer = Mathf.Clamp(nbArbresAPlacer, 0, manager.arbresPool.Count);

		for(int arbreIndex = 0; arbreIndex < nbArbresAPlacer; arbreIndex++)
		{
			PlacerArbre(manager.arbresPool[0], 0);
			
		}
	}

	/// <summary>
	/// Takes the tree at the given pool index and puts it in a random free slot, then removes that
	/// slot so no two trees share one.
	/// </summary>
	void PlacerArbre(GameObject arbre, int indice)
	{
		arbresCrees.Add(arbre);
		manager.arbresPool.RemoveAt(indice);

		// PLACEMENT
		Transform arbreParent = null;

		int randomInt = Random.Range(0, emplacementsDispo.Count);

		arbreParent = arbresEmplacements[emplacementsDispo[randomInt]];
		emplacementsDispo.RemoveAt(randomInt);

		arbre.transform.parent = arbreParent;
		arbre.transform.localPosition = Vector3.zero;
		
		arbre.SetActive(true);

		cyrodorVC_Gameplay_Trigger2D[] triggers = arbre.GetComponentsInChildren<cyrodorVC_Gameplay_Trigger2D>();
		foreach(cyrodorVC_Gameplay_Trigger2D trigger in triggers)
		{
			trigger.Enter.target = manager.gameObject;
			trigger.Reset();
		}
	}

	/// <summary>
	/// Grows a pooled tree on the target with the Pousse flag; tracking it in arbresCrees lets
	/// ResetArbres return it.
	/// </summary>
	public void FairePousserArbre(Transform cible)
	{
		GameObject arbre = manager.arbresPool[0];
		arbresCrees.Add(arbre);
		manager.arbresPool.RemoveAt(0);

		arbre.transform.parent = cible;
		arbre.transform.localPosition = Vector3.zero;
		
		if(arbre.GetComponent<Animator>())
			arbre.GetComponent<Animator>().SetBool("Pousse", true);

		arbre.SetActive(true);
	}

	public void FailCrotteSol(cyrodorVC_Gameplay_Trigger2D sol)
	{
	}

	/// <summary>
	/// Returns every tree this piece took, whether placed or grown, to the shared pool under
	/// elementsDefaultRoot.
	/// </summary>
	void ResetArbres()
	{
		foreach(GameObject arbre in arbresCrees)
		{
			manager.arbresPool.Add(arbre);

			arbre.transform.parent = manager.elementsDefaultRoot;
			arbre.SetActive(false);

			Animator animA = arbre.GetComponent<Animator>();
			if(animA)
				animA.SetBool("Pousse", false);
		}
		arbresCrees.Clear();
	}

	/// <summary>
	/// Also called from the manager's Accueil for every placed piece; an isFirst piece stays active
	/// and in the current list.
	/// </summary>
	public void Reset()
	{
		trajectoirePoints.Clear();
		ResetArbres();

		if(isFirst) return;

		gameObject.SetActive(false);
		manager.BackToPool(this);
	}

}
