/*
 * Runs a drag-and-drop planting interaction. During this interaction's turn the plants become
 * draggable, and each frame every dragged plant is tested against all box colliders on every hole.
 * The last overlap found is remembered. When no touch and no key are held, a remembered plant gets
 * ON_PLANT, the hole's animators get DRAG and progress rises by one. The scene ends after the
 * third planting. Leaving the turn makes the plants undraggable again, and the god rays animator
 * is on while a plant is dragged.
 */
using UnityEngine;
using System.Collections;

public class mta_EP10_P05 : mtaVC_Interaction {


    public string _PlantingState;

    public GameObject[] _Plants;
    public GameObject[] _Holes;

    public Animator _GodRays;


    int _PlantingStateHash;
    /// <summary>
    /// Tracks whether the plants are currently draggable, so the toggle runs only once each time
    /// the turn starts or ends.
    /// </summary>
    bool _bPlantEm;
    cyrodorDragObject _ReachedPlant;
    Transform _ReachedHole;
    float _fProgression;
    bool _bHasInteracted;

    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(IsMyTurn())
        {
            // Initialization
            if(!_bPlantEm)
            {
                for(int i=0; i<_Plants.Length; i++)
                {
                    _Plants[i].GetComponent<cyrodorDragObject>().Draggable = true;
                }

                _bPlantEm = true;
            }


            if(_bPlantEm)
            {
                for (int i = 0; i < _Plants.Length; i++)
                {
                    cyrodorDragObject drago = _Plants[i].GetComponent<cyrodorDragObject>();

                    if(drago.IsDragging)
                    {
                        // Show god ray
                        _GodRays.SetBool("ON_GR", true);

                        if(!_bHasInteracted)
                        { 
                            _PlanTimer.MainAnimator.SetBool("ON_INT", true);
                            _bHasInteracted = true;
                        }

                        // graine en drag
                        drago.HasReached = false;
                        _ReachedPlant = null;
                        _ReachedHole = null;

                        for (int j = 0; j < _Holes.Length; j++)
                        {
                            BoxCollider[] bcs = _Holes[j].GetComponents<BoxCollider>();

                            for(int k=0; k<bcs.Length; k++)
                            {
                                if (bcs[k].bounds.Intersects(_Plants[i].GetComponent<BoxCollider>().bounds))
                                {
                                    drago.HasReached = true;
                                    _ReachedPlant = drago;
                                    _ReachedHole = _Holes[j].transform;
                                    // This break leaves only the collider loop; the hole loop
                                    // continues, so a later hole wins when the plant overlaps
                                    // several.
                                    break;
                                }
                            }
                        }
                    }
                }

                // Lacher la graine !
                if ( Input.touchCount==0 & !Input.anyKey)
                {
                    _GodRays.SetBool("ON_GR", false);

                    // _ReachedPlant reflects the overlap found on the last frame a plant was
                    // dragged.
                    if(_ReachedPlant != null)
                    {
                        _fProgression++;

                        _ReachedPlant.GetComponent<Animator>().SetBool("ON_PLANT", true);

                        Animator[] holeanims = _ReachedHole.GetComponentsInChildren<Animator>();
                        for(int i=0; i<holeanims.Length; i++)
                        {
                            holeanims[i].SetBool("DRAG", true);
                        }

                        // Cleared so the same release is not counted again on the following
                        // frames.
                        _ReachedPlant = null;
                        _ReachedHole = null;

                        // Progress only moves in whole steps, so passing 2.5 means the third
                        // planting.
                        if(_fProgression>2.5f)
                        {
                            StartCoroutine(__EndScene(1.5f));
                        }
                    }

                }
            }
        }
        else
        {
            if(_bPlantEm)
            {
                for (int i = 0; i < _Plants.Length; i++)
                {
                    _Plants[i].GetComponent<cyrodorDragObject>().Draggable = false;
                }

                _bPlantEm = false;
            }
           

        }
    }


    /// <summary>
    /// Only yields for one frame.
    /// </summary>
    public IEnumerator __StartGrowth()
    {
        
        yield return null;
    }


    public override float InteractionProgression()
    {
        // Progress is the number of plantings divided by three.
        return _fProgression / 3;
    }

    public override bool HasInteracted()
    {
        return _bHasInteracted;
    }


    public override void Awake()
    {
        base.Awake();
        _PlantingStateHash = mtaHelpers.BaseLayerHash(_PlantingState);
    }

    public override bool IsMyTurn()
    {
        return mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _PlantingStateHash) || base.IsMyTurn();
    }
}
