/*
 * Coordinates the horse drag. It holds the drop holdings and answers zone queries from dragged
 * pieces. It records the interaction and the progress that the pieces report. It ends the scene
 * two seconds after every holding is occupied.
 */
using UnityEngine;

public class mta_EP11_P06 : mtaVC_Interaction
{
    public string _SecondaryState;
    int _SecondaryStateHash;

    public mtaChevalHoldings[] _Holdings;



    float _fProgression;
    bool _bHasInteracted;
    bool _bEnding;

    public override void Awake()
    {
        base.Awake();
        _SecondaryStateHash = UnityEngine.Animator.StringToHash("Base Layer." + _SecondaryState);
    }

    public override bool HasInteracted()
    {
        return _bHasInteracted;
    }

    public void Interacted()
    {
        _PlanTimer.MainAnimator.SetBool("ON_INT", true);
        _bHasInteracted = true;
    }

    public void IncrementProgress()
    {
        _fProgression++;
    }


    void Update ()
    {
        // Returning at the first free holding skips the end check; an empty holdings array passes
        // at once.
        for(int i=0; i<_Holdings.Length; i++)
        {
            // Un emplacement
            if(!_Holdings[i].IsOccupied()) return;

            
        }

        // tous les emplacements ont été accueillis par un cheval
        if (!_bEnding)
        {
            // The flag makes sure the end coroutine starts only once.
            _bEnding = true;

            StartCoroutine(__EndScene(2));
        }
        
    }

    public override float InteractionProgression()
    {
        // Progress is the number of successful drops divided by four.
        return _fProgression / 4;
    }

    public override bool IsMyTurn()
    {
        // Compares the full-path hash of the state in layer 0 with the Base Layer hash built in
        // Awake.
        if (_PlanTimer.MainAnimator.GetCurrentAnimatorStateInfo(0).nameHash == _SecondaryStateHash)
        {
            return true;
        }

        return base.IsMyTurn();
    }
    

    public mtaChevalHoldings TestZone(Vector3 pos, out mtaChevalHoldings.Zone zone)
    {
        // The first free holding in array order whose bounds contain the point wins.
        for(int i=0; i<_Holdings.Length; i++)
        {
            if(_Holdings[i].IsInsideHolding(pos))
            {
                zone = _Holdings[i]._Zone;
                return _Holdings[i];
            }
        }

        // release on middle zone 
        zone = mtaChevalHoldings.Zone.Middle;
        return null;
    }
    
}
