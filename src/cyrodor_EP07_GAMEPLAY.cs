/*
 * Runs a two-part minigame. In part one a rock from rochers is selected by a tap while partie1A is
 * in its IDLE state, which moves boeuf1 to it and shows its harness and gauge; later taps push
 * that gauge, and WorkRocher scrubs the ACTION animation to the gauge's facteur. Deraciner swaps
 * the rock for its field and resets the ox, and once every rock is done it moves the camera and
 * starts part two, where ClicVache pushes jauge2 and OnMidEnterJauge2 sets speed2 from the
 * cursor's side of the mid zone. Update fills the heure clock and ends the game when it is full.
 */
using UnityEngine;
using System.Collections;

public class cyrodor_EP07_GAMEPLAY : MonoBehaviour
{
    //Part 1

    [System.Serializable]public class EP07_rocher
    {
        public GameObject   rocher;
        public Transform    repereBoeuf;
        public SpriteRenderer rocherHL;
        public cyrodorVC_Gameplay_Jauge jaugeAsso;
        public GameObject   champsAsso;
        public int          mass;
        [HideInInspector]
        public int          currentNbClic;

        private Animator    rocherA;
        [HideInInspector]
        public int          ID;

        /// <summary>
        /// Must run before OnLaunch and SelectRocher, which use the Animator cached here; it also
        /// hides the highlight and the gauge.
        /// </summary>
        public void OnStart(int id)
        {
            ID          = id;
            rocherA     = rocher.GetComponent<Animator>();
            rocherHL.enabled = false;

            if(jaugeAsso)
                jaugeAsso.Show(false);
        }

        public void OnLaunch()
        {
            if(rocherA)
                rocherA.SetBool("ON_IDLE",true);

            rocherHL.enabled = true;
        }

        public void SelectRocher()
        {
            if(rocherA)
                rocherA.SetBool("ON_SELECT",true);

            rocherHL.enabled = true;

            if(jaugeAsso)
                jaugeAsso.Show(true);
        }
        public void DeracinerRocher()
        {
            rocher.SetActive(false);
            champsAsso.SetActive(true);
        }
    }


    public GameObject   boeuf1;
    public GameObject   harnais;
    public Transform    startBoeufPosition;
    public EP07_rocher[] rochers;
    private EP07_rocher currentRocher;
    /// <summary>
    /// Counts cleared rocks and is compared with rochers.Length to start part two.
    /// </summary>
    private float       currentNbRochers;

    public Animator     partie1A;
    private float       t1;
    private bool        action1;

    //Partie 2
    public Animator     cameraA;
    public cyrodorVC_Gameplay_Jauge jauge2;
    public GameObject[] sacs;
    public Animator     boeuf2;

    public Transform    sacsFailed_root;
    private float       speed2                  = 1f;
    private bool        AboveMidZone            = false;
    private float       seuilOverMidZone        = 4f;
    private float       timeOverMidZone;
    private bool        TimeOver;

    public UnityEngine.UI.Image        heure;
    /// <summary>
    /// While true the intro text sequences in Accueil and AccueilPart2 are skipped.
    /// </summary>
    private bool        isDebug                 = true;
    public GameObject   accueil_root;
    public GameObject[] accueilTextes;
    public GameObject   accueil_root2;
    public GameObject[] accueilTextes2;
    private bool        isFirst                 = true;


    public GameObject   GameOverHUD;
    /// <summary>
    /// Fill added per second to heure: at 0.01 the clock is full after about 100 seconds.
    /// </summary>
    private float       speedTime               = 0.01f;
    private bool        isGameOver;

    // Use this for initialization
    void Start ()
    {
        foreach (GameObject G in accueilTextes)
            G.SetActive(false);

        accueil_root2.SetActive(false);
        foreach (GameObject G in accueilTextes2)
            G.SetActive(false);

        for(int i = 0; i < rochers.Length; i++)
            rochers[i].OnStart(i);

        // Setup runs as a coroutine chain: Initialisation waits for Accueil, then 1.5 s, then runs
        // InitGame.
        StartCoroutine(Initialisation());
    }

    private IEnumerator Initialisation()
    {
        heure.fillAmount = 0;
        GameOverHUD.SetActive(false);

        boeuf1.transform.position = startBoeufPosition.position;
        harnais.SetActive(false);

        yield return StartCoroutine(Accueil());

		yield return new WaitForSeconds(1.5f);
        StartCoroutine(InitGame());
    }

    private IEnumerator Accueil()
    {
        accueil_root.SetActive(true);

        if (!isDebug && isFirst)
        {
            GameObject previous = null;

            // Each intro text stays on for 5 seconds, the previous one hidden as the next appears.
            foreach (GameObject T in accueilTextes)
            {
                if (previous)
                    previous.SetActive(false);

                T.SetActive(true);
                previous = T;
                yield return new WaitForSeconds(5);
            }
            previous.SetActive(false);
        }

        accueil_root.SetActive(false);
        yield return new WaitForSeconds(1);
    }

    private IEnumerator InitGame()
    {
        foreach (EP07_rocher r in rochers)
            r.OnLaunch();

        yield return null;
    }

    private IEnumerator GameOver()
    {
        isGameOver = true;
        GameOverHUD.SetActive(true);

        yield return new WaitForSeconds(5);
    }

    public void SelectRocher(GameObject rocherGO)
    {
        if (isGameOver)
            return;

        if (currentRocher != null)
        {
            // A tap on the selected rock always pushes its gauge, and also starts WorkRocher when
            // the base layer is in IDLE_Rocher.
            if (currentRocher.rocher == rocherGO)
            {
                if(partie1A.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "IDLE_Rocher"))
                    StartCoroutine(WorkRocher());

                ClicOnRocher();
            }
            // Taps on other rocks are ignored while one is selected.
            return;
        }


        // A rock can only be selected while the base layer is in IDLE.
        if (partie1A.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "IDLE"))
        {
            action1         = true;
            currentRocher   = GetRocher(rocherGO);
            currentRocher.SelectRocher();
            // The animator parameter is the rock index plus one, so 0 means no rock; Deraciner
            // sets it back to 0.
            partie1A.SetInteger("Rocher", currentRocher.ID + 1);

            boeuf1.transform.position   = currentRocher.repereBoeuf.position;
            harnais.SetActive(true);
        }
    }

    private IEnumerator WorkRocher()
    {
        while (action1)
        {
            t1 = currentRocher.jaugeAsso.facteur;

            // Playing ACTION at normalized time facteur each frame pins the pose to the gauge,
            // e.g. facteur 0.5 shows the halfway frame.
            partie1A.Play("ACTION", 0, (t1));

            yield return null;
        }
    }

    private void ClicOnRocher()
    {
        currentRocher.jaugeAsso.Clic();
    }

    public void Deraciner()
    {
        // Clearing action1 ends WorkRocher's loop on its next frame.
        action1 = false;
        partie1A.Play("DEPART");
        partie1A.SetInteger("Rocher", 0);
        currentNbRochers++;
        currentRocher.DeracinerRocher();
        boeuf1.transform.position   = startBoeufPosition.position;
        harnais.SetActive(false);
        currentRocher = null;

        // With 3 rocks, the third Deraciner starts part two.
        if (currentNbRochers == rochers.Length)
        {
            cameraA.Play("2");
            StartCoroutine(AccueilPart2());
        }
    }

    private EP07_rocher GetRocher(GameObject rocherGO)
    {
        for (int i = 0; i < rochers.Length; ++i)
            if (rochers[i].rocher == rocherGO)
                return rochers[i];

        // Null when rocherGO is not any rock's GameObject.
        return null;
    }


    #region PART2
    private IEnumerator AccueilPart2()
    {
        yield return new WaitForSeconds(2);
        accueil_root2.SetActive(true);

        if (!isDebug && isFirst)
        {
            GameObject previous = null;

            foreach(GameObject T in accueilTextes2)
            {
                if (previous)
                    previous.SetActive(false);

                T.SetActive(true);
                previous = T;
                yield return new WaitForSeconds(5);
            }
            previous.SetActive(false);
        }

        accueil_root2.SetActive(false);
        yield return new WaitForSeconds(1);

        StartCoroutine(PlayPart2());
    }

    private IEnumerator PlayPart2()
    {
        float t = 0f;

        // t grows by speed2 per second, so the loop lasts about 1 s at speed 1, 2 s at 0.5 and
        // 0.67 s at 1.5, or ends early once TimeOver is set.
        while (t <= 1f && !TimeOver)
        {
            t +=  Time.deltaTime * speed2;

            yield return null;
        }
    }

    /// <summary>
    /// Takes the true or false that cyrodorVC_Gameplay_Jauge sends on mid-zone enter and exit.
    /// </summary>
    public void OnMidEnterJauge2(bool enter)
    {
        if (enter) 
        { 
            speed2 = 1;
            timeOverMidZone = 0f;
            AboveMidZone = false;
        }
        else
        {
            // On leaving, the cursor's world height decides: below the zone slows to 0.5, at or
            // above speeds to 1.5 and starts the above-zone timer.
            if (jauge2.cursor.transform.position.y < jauge2.MidZone.transform.position.y)
                speed2 = 0.5f;
            else 
            { 
                speed2 = 1.5f; 
                AboveMidZone = true;
            }
        }
    }

    private void Update()
    {
        if (isGameOver)
            return;

        heure.fillAmount += Time.deltaTime * speedTime;

        // A full clock starts GameOver, which sets isGameOver and so stops this Update from then
        // on.
        if (heure.fillAmount >= 1f)
        {
            StartCoroutine(GameOver());
            heure.fillAmount = 0f;
        }

        if (AboveMidZone)
        {
            Debug.Log("Ca va tomber");
            // Staying above the mid zone longer than 4 seconds calls TomberSac and restarts the
            // count, so it fires about every 4 seconds while above.
            timeOverMidZone += Time.deltaTime;
            if (timeOverMidZone > seuilOverMidZone)
            {
                timeOverMidZone = 0f;
                TomberSac();
            }
        }
    }

    private void TomberSac()
    {
        Debug.Log("Un sac tombe");
    }

    public void ClicVache()
    {
        // Clicks are ignored after game over.
        if (isGameOver)
            return;

        jauge2.Clic();
    }
    #endregion
}
