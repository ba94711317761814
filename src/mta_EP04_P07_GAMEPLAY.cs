/*
 * Runs a three-step swipe sequence on the Cube and Ver animators. Update infers the current step
 * from the cube's entry states, resetting turn flags when the step changes, and turns horizontal
 * swipes into cube rotation while a turn state is active. The accumulated rotation scrubs the turn
 * animations and, after a full 360 degrees, raises OnNext. Interaction maps a given object to an
 * animator flag, using currentStep to choose the Ver step. Start must run before Update, because
 * Update indexes the hash dictionaries that Start fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class mta_EP04_P07_GAMEPLAY : MonoBehaviour {
    public Animator Episode;

    public mtaVC_Gameplay_DragManager DragManager;

    public GameObject soleil;

    public GameObject nuage;

    public GameObject vers;

    public GameObject spores;

    public GameObject graine;

    public Animator Cube;

    private Transform CubeTransform;

    public Animator Ver;

    public GameObject DraggableVer;

    public MeshRenderer CubeRenderer;

    private Vector2 InitialTextureOffset;

    public mtaVC_Gameplay_Swipe swipe;

    private bool obtainGraine;

    private float deltaRotation;

    private int currentStep = 1;

    /// <summary>
    /// States during which swipes rotate the cube; searched by value, and ProgressionVers is also
    /// read by key.
    /// </summary>
    private Dictionary<string, int> hStatesForTurnHash = new Dictionary<string, int>();

    /// <summary>
    /// Entry states of each step plus the final state, compared with the cube's current state.
    /// </summary>
    private Dictionary<string, int> hFirstStatesInStep = new Dictionary<string, int>();

    /// <summary>
    /// Idle states that precede a turn; a swipe here asks both animators to start turning.
    /// </summary>
    private Dictionary<string, int> hStatesBeforeTurnHash = new Dictionary<string, int>();

    private void Start() {
        this.CubeTransform = this.Cube.transform;
        this.hStatesForTurnHash.Add("TempsQuiPasse1", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "TempsQuiPasse1"));
        this.hStatesForTurnHash.Add("TempsQuiPasse2", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "TempsQuiPasse2"));
        this.hStatesForTurnHash.Add("TempsQuiPasse3", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "TempsQuiPasse3"));
        this.hStatesForTurnHash.Add("ProgressionVers", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "ProgressionVers"));
        this.hFirstStatesInStep.Add("EnterStep1", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "Idle1"));
        this.hFirstStatesInStep.Add("EnterStep2", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "Idle3"));
        this.hFirstStatesInStep.Add("EnterStep3", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "Idle5"));
        this.hFirstStatesInStep.Add("Fin", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "GrandArbre"));
        this.hStatesBeforeTurnHash.Add("Before1", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "Idle2"));
        this.hStatesBeforeTurnHash.Add("Before2", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "Idle4"));
        this.hStatesBeforeTurnHash.Add("Before3", Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "Idle6"));
    }

    /// <summary>
    /// Objects are matched by reference against the assigned fields; any other object does nothing.
    /// </summary>
    public void Interaction(GameObject objet) {
        if (objet == this.soleil) {
            this.Cube.SetBool("SoleilOK", true);
        } else if (objet == this.nuage) {
            this.Cube.SetBool("NuageOK", true);
        } else if (objet == this.vers) {
            this.Ver.SetBool("ON", true);
            // Sets the Ver step flag matching currentStep and clears the lower-step flags.
            if (this.currentStep == 1) {
                this.Ver.SetBool("Step1", true);
            } else if (this.currentStep == 2) {
                this.Ver.SetBool("Step1", false);
                this.Ver.SetBool("Step2", true);
            } else if (this.currentStep == 3) {
                this.Ver.SetBool("Step1", false);
                this.Ver.SetBool("Step2", false);
                this.Ver.SetBool("Step3", true);
            }
        } else if (objet == this.spores) {
            this.Cube.SetBool("SporesOK", true);
        } else if (objet == this.graine) {
            this.Cube.SetBool("GraineOK", true);
        }
    }

    private void ResetOnTransition() {
        // Clears the accumulated rotation so a turn from one step does not carry into the next.
        this.deltaRotation = 0f;
        this.Cube.SetBool("IsTurning", false);
        this.Ver.SetBool("IsTurning", false);
        this.Cube.SetBool("OnNext", false);
    }

    private void Update() {
        AnimatorStateInfo cubeStateInfo = this.Cube.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo verStateInfo = this.Ver.GetCurrentAnimatorStateInfo(0);
        if (cubeStateInfo.nameHash == this.hFirstStatesInStep["EnterStep1"]) {
            // ResetOnTransition runs only on the first frame a new step's entry state is seen;
            // currentStep starts at 1, so the initial Idle1 causes no reset.
            if (this.currentStep != 1) {
                this.ResetOnTransition();
            }
            this.currentStep = 1;
        } else if (cubeStateInfo.nameHash == this.hFirstStatesInStep["EnterStep2"]) {
            if (this.currentStep != 2) {
                this.ResetOnTransition();
            }
            this.currentStep = 2;
        } else if (cubeStateInfo.nameHash == this.hFirstStatesInStep["EnterStep3"]) {
            if (this.currentStep != 3) {
                this.ResetOnTransition();
            }
            this.currentStep = 3;
        } else if (cubeStateInfo.nameHash == this.hFirstStatesInStep["Fin"]) {
            this.Episode.SetBool("ON_EXIT", true);
        }

        // obtainGraine makes Obtain be set once, the first time the cube reaches Idle5.
        if (!this.obtainGraine && cubeStateInfo.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "Idle5")) {
            this.obtainGraine = true;
            this.graine.GetComponent<Animator>().SetBool("Obtain", true);
        }
        float deltaSwipe = this.swipe.deltaSwipe;
        // Swipes of magnitude 2 or less, or made while DragManager holds an object, are ignored;
        // once a swipe is acted on, deltaSwipe is zeroed so it is not applied again.
        if (Mathf.Abs(deltaSwipe) > 2f && DragManager.currentDraggableObjet == null) {
            if (this.hStatesForTurnHash.ContainsValue(cubeStateInfo.nameHash) || this.hStatesForTurnHash.ContainsValue(verStateInfo.nameHash)) {
                // Each swipe unit turns the cube 0.2 degrees, opposite in sign to what
                // deltaRotation accumulates; a delta of 50 rotates by -10 degrees and adds 10.
                this.CubeTransform.Rotate(0f, -deltaSwipe * 0.2f, 0f, Space.Self);
                this.deltaRotation += deltaSwipe * 0.2f;
            } else if (this.hStatesBeforeTurnHash.ContainsValue(cubeStateInfo.nameHash) && Mathf.Abs(this.deltaRotation) < 360f) {
                this.Cube.SetBool("IsTurning", true);
                this.Ver.SetBool("IsTurning", true);
            }
            this.swipe.deltaSwipe = 0f;
        }

        // A full turn in either direction raises OnNext; if Ver is in ProgressionVers, the
        // sequence jumps straight to Idle5 with VersOK set.
        if (Mathf.Abs(this.deltaRotation) >= 360f) {
            Cube.SetBool("OnNext", true);
            if (verStateInfo.nameHash == hStatesForTurnHash["ProgressionVers"]) {
                Cube.SetBool("VersOK", true);
                Ver.Play("FINISH");
                Cube.Play("Idle5");
            }

            deltaRotation = 0f;
            this.Cube.SetBool("IsTurning", false);
            this.Ver.SetBool("IsTurning", false);
        }
        else if (this.hStatesForTurnHash.ContainsValue(cubeStateInfo.nameHash)) {
            // Scrubs the cube's turn state by rotation; for example, 184 degrees plays it at 0.5.
            this.Cube.Play(cubeStateInfo.nameHash, 0, Mathf.Abs(this.deltaRotation) / 368f);
        }
        else if (this.hStatesForTurnHash.ContainsValue(verStateInfo.nameHash)) {
            // When only Ver is in a turn state, ProgressionVers and the cube's ConqueteVers are
            // scrubbed together by the same fraction.
            this.Ver.Play(this.hStatesForTurnHash["ProgressionVers"], 0, Mathf.Abs(this.deltaRotation) / 368f);
            this.Cube.Play("ConqueteVers", 0, Mathf.Abs(this.deltaRotation) / 368f);
        }


        if (verStateInfo.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "APPARITION")) {
            // Cleared once APPARITION is reached, so ON acts as a one-shot request.
            this.Ver.SetBool("ON", false);
        }

        if (this.Ver.IsInTransition(0)) {
            // In step 3, a transition to anything but ProgressionVers clears IsTurning, while
            // entering ProgressionVers clears OnNext and the rotation so its turn starts from
            // zero.
            if (this.Ver.GetBool("Step3")) {
                if (this.Ver.GetNextAnimatorStateInfo(0).nameHash != this.hStatesForTurnHash["ProgressionVers"]) {
                    this.Ver.SetBool("IsTurning", false);
                } else {
                    this.Cube.SetBool("OnNext", false);
                    this.deltaRotation = 0f;
                }
            }

            // Entering HIDE resets DraggableVer through its mtaVC_Gameplay_DragDrop component.
            if (this.Ver.GetNextAnimatorStateInfo(0).nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "HIDE")) {
                this.DraggableVer.GetComponent<mtaVC_Gameplay_DragDrop>().OnReset();
            }
        }
    }
}
