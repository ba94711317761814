/*
 * Runs a Phalene sequence with two touch controls. Touching the Roue toggles the machinery, its
 * smoke and whether the Bouleau paint texture stays unclean; touching the Phalene from ROOT_IDLE
 * starts it moving. While it moves, Update checks the animators each frame. Straying more than 5
 * units from the companion over an uncleared spot sets the fail bools, and reaching PHALENE_NEW
 * requests a reset. ROOT_HAPPY together with PHALENE_IDLE starts success, which sets ON_NEXT on
 * the episode animator at PHALENE_END.
 */
using UnityEngine;

public class mta_EP_18_P6 : MonoBehaviour
{
    public Animator Machinerie;
    public ParticleSystem Fumee_cheminee;
    public GameObject Nuage_fumeeBG;
    public GameObject Nuage_fumeeFG;
    private bool MachineOFF;
    private float MachineEmission;

    public Animator Root_mouvement;
    public Animator Phalene_behaviour;
    public Animator Episode_behaviour;
    public Transform Phalene_controller;
    public Transform Phalene_copine;
    private bool Move;
    private bool Success;

    public mtaTexturePaint Bouleau_texture;
    
    // Use this for initialization
    void Start()
    {
        // Saved so that switching the machine back on restores the original smoke emission rate.
        MachineEmission = Fumee_cheminee.emissionRate; 
    }
    
    // Update is called once per frame
    void Update()
    {
        UpdatePhalene();
    }

    void UpdatePhalene()
    {
        if (!Move)
        {
            return;
        }
        AnimatorStateInfo mPhaleneCurrentBehaviour = Phalene_behaviour.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo mRootCurrentBehaviour = Root_mouvement.GetCurrentAnimatorStateInfo(0);
        // Checked first: PHALENE_NEW clears the move and fail bools and requests a reset, and
        // clearing Move means a new touch is needed.
        if (mPhaleneCurrentBehaviour.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer+"PHALENE_NEW"))
        {
            Debug.Log("Fin Fail");
            Phalene_behaviour.SetBool("On_FAIL", false);
            Root_mouvement.SetBool("On_MOVE", false);
            Root_mouvement.SetBool("On_RESET", true);
			Move = false;
        }
        else if(!Bouleau_texture.IsCleared(Phalene_controller))
        {
            float mDist = Vector3.Distance(Phalene_controller.transform.position, Phalene_copine.transform.position);
            // Checked only while the Phalene is over an uncleared spot; within 5 units of the
            // companion nothing happens.
            if (mDist > 5)
            {
                Debug.Log("Debut Fail");
                Phalene_behaviour.SetBool("On_FAIL", true);
                Root_mouvement.SetBool("On_FAIL", true);
            }
        }

        // Success latches, so On_SUCCES is set once, and the PHALENE_END branch needs it to be set
        // first.
        if (!Success && mRootCurrentBehaviour.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer+"ROOT_HAPPY") && mPhaleneCurrentBehaviour.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer+"PHALENE_IDLE"))
        {
            Debug.Log("Debut Success");
            Phalene_behaviour.SetBool("On_SUCCES", true);
            Success = true;
        }
        else if(mPhaleneCurrentBehaviour.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer+"PHALENE_END") && Success)
        {
            Debug.Log("Fin Success");
            Phalene_behaviour.SetBool("On_SUCCES", false);
            Episode_behaviour.SetBool("ON_NEXT", true);
			Move = false;
        }
    }

    public void mta_ET_OnTouchPhalene()
    {
        Debug.Log("Touch Phalene");
        // Touches outside ROOT_IDLE are ignored, so a move cannot restart during motion or a
        // reset.
        if (Root_mouvement.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash(mtaHelpers.strAnimBaseLayer+"ROOT_IDLE"))
        {
            return;
        }
        Move = true;
        Root_mouvement.SetBool("On_MOVE", true);
        Root_mouvement.SetBool("On_FAIL", false);
        Root_mouvement.SetBool("On_RESET", false);
    }

    public void mta_ET_OnTouchRoue()
    {
        MachineOFF = !MachineOFF;
        Nuage_fumeeBG.SetActive(!MachineOFF);
        Nuage_fumeeFG.SetActive(!MachineOFF);
        Machinerie.enabled = !MachineOFF;

        if (MachineOFF)
        {
            Fumee_cheminee.emissionRate = 0;
            Bouleau_texture.SetRemainUnclean(false);
        }
        else
        {
            Fumee_cheminee.emissionRate = MachineEmission;
            Bouleau_texture.SetRemainUnclean(true);
        }
    }
}
