/*
 * Counts taps on distinct objects. For each tapped object, it walks up the hierarchy to the first
 * ancestor whose name starts with ZONE_E, ZONE_N or ZONE_O and adds one to that zone's count. A
 * zone's third counted tap starts a coroutine that, one second later, sets ON_TAP on every
 * animator under the zone. When the total across the three zones equals _MinimumInteractionsCount,
 * the scene ends after _ExitDelay.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
public class mta_EP11_P02 : mtaVC_Interaction
{
    public string _SecondaryState;
    int _SecondaryStateHash;

    int _iNorthTreesCount;
    int _iEastTreesCount;
    int _iWestTreesCount;
    bool _bHasInteracetd;

    // Nb Interactions minimas
    public int _MinimumInteractionsCount = 1;

    // Pause à la fin avant de sortir de la scene
    public float _ExitDelay = 3.0f;

    List<int> _TouchedGo = new List<int>();

    public override void Awake()
    {
        base.Awake();
        // Full-path hash of the state inside the Base Layer, as compared against the main
        // animator's state.
        _SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
    }

    public void mta_ET_MultipleObjects(GameObject go)
    {
        if (!IsMyTurn()) return;
        _bHasInteracetd = true;
        _PlanTimer.MainAnimator.SetBool("ON_INT", true);

        int gid = go.GetInstanceID();

        // Repeat taps are recognised by the tapped object's own instance ID, so different children
        // of one tree count separately.
        bool bAlreadyTouched = mtaHelpers.ListContains(ref _TouchedGo, gid);

        // Gerer les tap répétés sur le meme arbre
        if (!bAlreadyTouched)
        {
            _TouchedGo.Add(gid);
            // A tap outside any zone is still recorded but adds to no count.
            ProcessParentNode(go.transform);

            int count = _iNorthTreesCount + _iEastTreesCount + _iWestTreesCount;

            // An equality check, so the exit starts only once, when the total reaches the minimum.
            if (count == _MinimumInteractionsCount)
            {
                StartCoroutine(__EndScene(_ExitDelay));
            }
        }
    }

    void ProcessParentNode(Transform trTree)
    {
        // The node itself is tested before its parent, so a tapped object can be a zone itself.
        if (trTree.name.StartsWith("ZONE_E"))
        {
            _iEastTreesCount++;
            CleanForest(_iEastTreesCount, trTree.gameObject);
        }
        else if (trTree.name.StartsWith("ZONE_N"))
        {
            _iNorthTreesCount++;
            CleanForest(_iNorthTreesCount, trTree.gameObject);
        }
        else if (trTree.name.StartsWith("ZONE_O"))
        {
            _iWestTreesCount++;
            CleanForest(_iWestTreesCount, trTree.gameObject);
        }
        else if (trTree.parent != null)
        {
            ProcessParentNode(trTree.parent);
        }
    }

    void CleanForest(int iNbTreesCleaned, GameObject goZone)
    {
        // Only the third tap in a zone triggers the clean-up; later taps there do not restart it.
        if (iNbTreesCleaned == 3)
        {
            StartCoroutine(__CleanForest(goZone));
        }

        if (iNbTreesCleaned > 3)
        {
            iNbTreesCleaned = 3;
        }
    }

    public override bool HasInteracted()
    {
        return _bHasInteracetd;
    }


    public override float InteractionProgression()
    {
        int count = _iNorthTreesCount + _iEastTreesCount + _iWestTreesCount;
        // For example, with a minimum of 6 and three counted taps, progress is 0.5.
        return ((float) count) / (float)_MinimumInteractionsCount;
    }

    public override bool IsMyTurn()
    {
        return base.IsMyTurn() || mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash);
    }


    IEnumerator __CleanForest(GameObject goZone)
    {
        yield return new WaitForSeconds(1.0f);

        var zoneAimators = goZone.GetComponentsInChildren<Animator>();
        for (int i = 0; i < zoneAimators.Length; i++)
        {
            zoneAimators[i].SetBool("ON_TAP", true);
        }

        // Requires an Animator on the zone object itself.
        goZone.GetComponent<Animator>().SetBool("ON_TAP", true);
        yield return null;
    }

    
}
