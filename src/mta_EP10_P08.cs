/*
 * Drives a physical mill. A lever controller reports whether the handle is up, and Update mirrors
 * that into the main animator's ON_INT and ON_DOWN flags. Turn-on and turn-off events record the
 * time and set _fTurn to 1 or 0 after a one-second delay. FixedUpdate applies torque scaled by
 * _fTurn and _TorqueMux to every mill rigidbody, with some bodies turning the opposite way, and
 * marks the interaction complete once the time held multiplied by _fTurn exceeds 6.5. Start gives
 * all the bodies the shared mass and angular drag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class mta_EP10_P08 : mtaVC_Interaction {
    
    public mta_EP10_P08_MANETTE_CTRL _ManetteCtrl;

    // Etat de synchro avec l'animator principal
        // Pret Interagir
        // Analyse interaction
        // Passage positif / abandon interation négative
    public string _PullLeverState;
    /// <summary>
    /// Hash of the lever state, used by IsMyTurn.
    /// </summary>
    int _PullLeverStateHash;

    
    public Rigidbody _WheatMill;
    public List<Rigidbody> _WheatMillParts;
    public Rigidbody _WheatMillTrunk;
    public Rigidbody _WheatMillPicots;
    public Rigidbody _WheatMillCage;

    bool _bHasInteracted;

    float _fTurn;

    float _fHoldUpTime;

    bool _bHoldingUp; 

    public float _TorqueMux = 1.0f;
    public float _Mass = 1.0f;
    public float _AngularDrag = 0.1f;


	void Start ()
    {
        SetMillProperties();
	}





    private void Update()
    {
        // levier
        if (_ManetteCtrl.IsManetteUp)
        {
            _PlanTimer.MainAnimator.SetBool("ON_INT", true);
            _PlanTimer.MainAnimator.SetBool("ON_DOWN", true);
        }
        else
        {
            _PlanTimer.MainAnimator.SetBool("ON_INT", false);
            _PlanTimer.MainAnimator.SetBool("ON_DOWN", false);
            
        }
    }

    // Update is called once per frame
    void FixedUpdate ()
    {
        // Zero while the mill is off, so no torque is applied.
        float fPower = _TorqueMux * _fTurn;

        //vis sans fin
        _WheatMill.AddRelativeTorque(transform.up * fPower, ForceMode.Force);
        // grosse room
        _WheatMillTrunk.AddRelativeTorque(transform.up * fPower * -1.0f, ForceMode.Force);
        // roue sur grosse room
        _WheatMillPicots.AddRelativeTorque(transform.up * fPower, ForceMode.Force);
        // cage roue
        _WheatMillCage.AddRelativeTorque(transform.forward * fPower * -1.0f, ForceMode.Force);


        for (int i = 0; i < _WheatMillParts.Count; i++)
        {
            _WheatMillParts[i].AddRelativeTorque(transform.forward * fPower * -1.0f, ForceMode.Force);
        }

        
        // Real time since the last on or off event, unaffected by the time scale.
        float fTimeHolded = Time.realtimeSinceStartup - _fHoldUpTime;

        // The time is recorded at the event, so the one-second wait before _fTurn becomes 1 counts
        // too: with _fTurn at 1 the mill completes 6.5 seconds after turn-on.
        if((fTimeHolded * _fTurn) > 6.5f)
        {
            IsInteractionComplete = true;
        }
	}

    void SetMillProperties()
    {
        SetProperty(_WheatMill);
        SetProperty(_WheatMillTrunk);
        SetProperty(_WheatMillPicots);
        SetProperty(_WheatMillCage);

        for (int i = 0; i < _WheatMillParts.Count; i++)
        {
            SetProperty(_WheatMillParts[i]);
        }
    }

    /// <summary>
    /// Mass and angular drag come from the inspector values, so all mill bodies share them.
    /// </summary>
    void SetProperty(Rigidbody rb)
    {
        rb.mass = _Mass;
        rb.angularDrag = _AngularDrag;
    }

    IEnumerator __TurnMillControl(float fTurn)
    {
        yield return new WaitForSeconds(1.0f);
        _fTurn = fTurn;
    }

    public void mta_EVT_TurnOnMill()
    {
        _bHasInteracted = true;
        // Repeated turn-on events without a release keep the first start time.
        if(!_bHoldingUp)
        {
            _bHoldingUp = true;
            _fHoldUpTime = Time.realtimeSinceStartup;
        }
        

        Debug.Log("holdup");
        // Each event starts its own coroutine with the same delay, so values take effect one
        // second later, in event order.
        StartCoroutine(__TurnMillControl(1.0f));
    }

    public void mta_EVT_TurnOffMill()
    {

        _bHoldingUp = false;
        

        Debug.Log("release");
        // Restarting the clock on release makes the progress measure start again from the next
        // turn-on.
        _fHoldUpTime = Time.realtimeSinceStartup;
        StartCoroutine(__TurnMillControl(0.0f));
    }

    public override float InteractionProgression()
    {
        
        float fTimeHolded = Time.realtimeSinceStartup - _fHoldUpTime;
        // Uses the same formula as completion, so progress reaches 1.0 at the completion
        // threshold.
        return fTimeHolded * _fTurn / 6.5f; } 

    public override bool HasInteracted()
    {
        return _bHasInteracted; 
    }

    public override void Awake()
    {
        base.Awake();
        _PullLeverStateHash = mtaHelpers.BaseLayerHash(_PullLeverState);
    }

    public override bool IsMyTurn()
    {
        return mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _PullLeverStateHash) || base.IsMyTurn();
    }
}
