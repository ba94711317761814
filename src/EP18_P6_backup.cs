/*
 * Drives one interactive scene through Animator bools. Touching the Phalene starts a move that
 * Update checks every frame, and touching the wheel toggles the machinery, its smoke and
 * Bouleau_texture's unclean state. UpdatePhalene reads the base-layer states of Phalene_behaviour
 * and Root_mouvement. It starts a fail when Bouleau_texture.IsCleared is false for
 * Phalene_controller while it is more than 5 units from Phalene_copine, and it ends the fail or
 * success once the matching animation state is reached. Move gates all per-frame work, and Success
 * keeps the success start from firing twice.
 */
using UnityEngine;
using UnityEngine.Events;

public class EP18_P6_backup : MonoBehaviour {

	public Animator Machinerie;
	public ParticleSystem Fumee_cheminee;
	public GameObject Nuage_fumeeBG;
	public GameObject Nuage_fumeeFG;
	private bool MachineOFF = false;
	/// <summary>
	/// Captured in Start so that turning the machine back on restores the rate after it was set to
	/// zero.
	/// </summary>
	private float MachineEmission;

	public Animator Root_mouvement;
	public Animator Phalene_behaviour;
	public Animator Episode_behaviour;
	public Transform Phalene_controller;
	public Transform Phalene_copine;
	private bool Move = false;
	private bool Success = false;

	public mtaTexturePaint Bouleau_texture;

	void Start () {
		MachineEmission = Fumee_cheminee.emissionRate;
	}

	void Update () {
		UpdatePhalene();
	}

	private void UpdatePhalene(){
		if(!Move)
			return;

		AnimatorStateInfo phaleneState = Phalene_behaviour.GetCurrentAnimatorStateInfo(0);
		AnimatorStateInfo rootState = Root_mouvement.GetCurrentAnimatorStateInfo(0);

		// Reaching PHALENE_NEW ends a fail: the fail flags are cleared, the root is sent to reset,
		// and per-frame checks stop until the next touch.
		if(phaleneState.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "PHALENE_NEW")){
			Debug.Log("Fin Fail");
			Phalene_behaviour.SetBool("On_FAIL", false);
			Root_mouvement.SetBool("On_MOVE", false);
			Root_mouvement.SetBool("On_RESET", true);
			Move = false;
		}
		else if(!Bouleau_texture.IsCleared(Phalene_controller)){
			float distance = Vector3.Distance(Phalene_controller.position, Phalene_copine.position);
			if(distance > 5f){
				Debug.Log("Debut Fail");
				Phalene_behaviour.SetBool("On_FAIL", true);
				Root_mouvement.SetBool("On_FAIL", true);
			}
		}

		// Success starts only once, when the root is in ROOT_HAPPY while the Phalene idles. It
		// ends at PHALENE_END, which also sets ON_NEXT on the episode animator.
		if(!Success
		   && rootState.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "ROOT_HAPPY")
		   && phaleneState.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "PHALENE_IDLE")){
			Debug.Log("Debut Success");
			Phalene_behaviour.SetBool("On_SUCCES", true);
			Success = true;
		}
		else if(phaleneState.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "PHALENE_END") && Success){
			Debug.Log("Fin Success");
			Phalene_behaviour.SetBool("On_SUCCES", false);
			Episode_behaviour.SetBool("ON_NEXT", true);
			Move = false;
		}
	}

	public void cyrodor_ET_OnTouchPhaleneB(){
		Debug.Log("Touch Phalene");
		// Touches are ignored unless the root is in ROOT_IDLE, so a move cannot restart mid-run.
		if(Root_mouvement.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "ROOT_IDLE"))
			return;

		Move = true;
		Root_mouvement.SetBool("On_MOVE", true);
		Root_mouvement.SetBool("On_FAIL", false);
		Root_mouvement.SetBool("On_RESET", false);
	}

	public void cyrodor_ET_OnTouchRoueB(){
		// Each touch flips the state. While off, the smoke clouds and the Machinerie animator are
		// disabled, chimney emission is zero and SetRemainUnclean receives false.
		MachineOFF = !MachineOFF;
		Nuage_fumeeBG.SetActive(!MachineOFF);
		Nuage_fumeeFG.SetActive(!MachineOFF);
		Machinerie.enabled = !MachineOFF;

		if(MachineOFF){
			Fumee_cheminee.emissionRate = 0f;
			Bouleau_texture.SetRemainUnclean(false);
		}
		else{
			Fumee_cheminee.emissionRate = MachineEmission;
			Bouleau_texture.SetRemainUnclean(true);
		}
	}
}
