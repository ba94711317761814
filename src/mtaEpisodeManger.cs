/*
 * Sets up the badge display for a list of episode badges and records which periods are fully
 * achieved. Start picks one of two coroutines, depending on the game manager's EnableAllBadges
 * flag. Each coroutine handles one badge per physics step. For each badge it sets Animator bools
 * on the badge and its three stars, using the player's saved episode for that badge's scene. It
 * also writes the game manager's PeriodProgression entry for the badge's period. SetBadgeParameter
 * and SetStarParam locate the Animator through fixed child indices in each badge's hierarchy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class mtaEpisodeManger : MonoBehaviour {

           
    /// <summary>
    /// Every value except Invalid is used directly as an index into PeriodProgression, so
    /// AgeDeGlace is index 0 and NouvelAlliance is index 5; Invalid (-1) is skipped whenever
    /// progression is written.
    /// </summary>
    [System.Serializable]
    public enum Period {
        Invalid = -1,
        AgeDeGlace = 0,
        Neolithique,
        Rome,
        Moyenage,
        Indus,
        NouvelAlliance
    }

    [System.Serializable]
    public class BadgeID
    {
        public GameObject Badge;
        /// <summary>
        /// Passed to FindEpisode to fetch the player's saved episode for this badge; a null result
        /// means no progress is stored for it.
        /// </summary>
        public int SceneId;
        public Period Period = Period.Invalid;
    }


    public List<BadgeID> _BadgeCollection = new List<BadgeID>();

	// Use this for initialization
	void Start () { 

        if (mtaSingleton<mtaGameManager>.Instance.EnableAllBadges)
            StartCoroutine(__EnableAllBadges());
        else
            StartCoroutine(__SetUpBadges());
       
    }

    IEnumerator __EnableAllBadges()
    {
        mtaPlayerData playerData = mtaSingleton<mtaGameManager>.Instance.GetPlayerData();

        for(int i = 0; i < _BadgeCollection.Count; i++)
        {
            GameObject goBadge = _BadgeCollection[i].Badge;
            SetBadgeParameter(goBadge, "TO_ENABLE", true);
            SetBadgeParameter(goBadge, "TO_NEXT", true);       // default - stop at anim - enable when possible

            mtaPlayerData.Episode ep = null;
            if(playerData != null)
                ep = playerData.FindEpisode(_BadgeCollection[i].SceneId);

            // Star j takes its UP state from Achievement[j], so an episode's Achievement must hold
            // at least three entries.
            for (int j = 0; j < 3; j++)
            {
                SetStarParam(goBadge, j, "ENABLE", true);  
                if(ep != null)
                    SetStarParam(goBadge, j, "UP", ep.Achievement[j]);  
            }

            // finally...
            int iPeriod = (int)_BadgeCollection[i].Period;
            // The entry is reset for every badge, so when several badges share a period, the last
            // one processed decides the final value.
            if (iPeriod != (int)Period.Invalid)
                mtaSingleton<mtaGameManager>.Instance.PeriodProgression[iPeriod] = false;
            if (ep != null)
            {
                cyrodorDebug.Assert(iPeriod != (int)Period.Invalid, "Invalid period in the Badge Collection");
                if (ep.AllAchieved() && iPeriod != (int)Period.Invalid)
                {
                    mtaSingleton<mtaGameManager>.Instance.PeriodProgression[iPeriod] = true;
                }
            }

            // Spreads the work over frames, one badge per fixed update, instead of doing all
            // badges in one frame.
            yield return new WaitForFixedUpdate();
        }

        yield return null;
    }

    IEnumerator __SetUpBadges()
    {
        mtaPlayerData playerData = mtaSingleton<mtaGameManager>.Instance.GetPlayerData();
        // Without player data, the enable-all path runs instead; every episode lookup there is
        // skipped, so stars are enabled but none is set UP.
        if (playerData == null)
        {
            StartCoroutine(__EnableAllBadges());
            yield break;
        }

        for (int i = 0; i < _BadgeCollection.Count; i++)
        {
            mtaPlayerData.Episode ep = playerData.FindEpisode(_BadgeCollection[i].SceneId);
            GameObject goBadge = _BadgeCollection[i].Badge;
            // The first badge with no saved episode gets TO_NEXT and enabled stars but not
            // TO_ENABLE, and the loop then stops. Example: episodes exist for badges 0 and 1 but
            // not 2, so badges 0 and 1 are fully set, badge 2 is marked next, and badges 3 onward
            // and their periods are left untouched.
            if (ep == null)
            {
                SetBadgeParameter(goBadge, "TO_NEXT", true);
                for (int j = 0; j < 3; j++)
                {
                    SetStarParam(goBadge, j, "ENABLE", true);   
                }
                    break;
            }

           SetBadgeParameter(goBadge, "TO_ENABLE", true);
           SetBadgeParameter(goBadge, "TO_NEXT", true);       // default - stop at anim - enable when possible

           for (int j = 0; j < 3; j++)
           {
               SetStarParam(goBadge, j, "ENABLE", true);   
               SetStarParam(goBadge, j, "UP", ep.Achievement[j]);   
           }

            // finally...
           int iPeriod = (int) _BadgeCollection[i].Period;
           if (iPeriod != (int)Period.Invalid)
               mtaSingleton<mtaGameManager>.Instance.PeriodProgression[iPeriod] = false;
           if (ep != null)
           {
               cyrodorDebug.Assert(iPeriod != (int)Period.Invalid, "Invalid period in the Badge Collection");
               if (ep.AllAchieved() && iPeriod != (int)Period.Invalid)
               {
                   mtaSingleton<mtaGameManager>.Instance.PeriodProgression[iPeriod] = true;
               }
           }

           yield return new WaitForFixedUpdate();
        }

        yield return null;
    }

    /// <summary>
    /// The badge's child 0 is a holder whose own child 0 carries the Animator. The holder is
    /// switched on for the SetBool call and then restored to the active state it had before.
    /// </summary>
    void SetBadgeParameter(GameObject badgeGo, string param, bool bVal)
    {
        Transform trans = badgeGo.transform.GetChild(0);
        bool bActive = trans.gameObject.activeSelf;
        trans.gameObject.SetActive(true);
        Transform transAnimated = trans.GetChild(0);
        Animator animator = transAnimated.gameObject.GetComponent<Animator>();
        animator.SetBool(param, bVal);
        trans.gameObject.SetActive(bActive);

    }
    /// <summary>
    /// Stars sit under the badge's child 1, and iStarIndex picks the star, whose child 0 carries
    /// the Animator. iStarIndex must be below the holder's child count. The holder is activated and
    /// restored the same way as in SetBadgeParameter.
    /// </summary>
    void SetStarParam(GameObject badgeGo, int iStarIndex, string param, bool bVal)
    {
        Transform trans = badgeGo.transform.GetChild(1);
        bool bActive = trans.gameObject.activeSelf;
        trans.gameObject.SetActive(true);
        Transform transStar = trans.GetChild(iStarIndex);
        Transform transAnimated = transStar.GetChild(0);
        Animator animator = transAnimated.gameObject.GetComponent<Animator>();
        animator.SetBool(param, bVal);
        trans.gameObject.SetActive(bActive);
    }
}
