/*
 * Runs the period menu scene. Awake loads META_HUD additively and chooses a scrubber prefab by the
 * screen diagonal. Each frame, while the scrubber is dragged or during the first few frames,
 * Update reads the scrub position and sends IN or OUT to three groups of elements by frame
 * windows. It also sets their playback speed from finger motion and holds the Carte and Nuage
 * animators at the matching point. Lot scores are set up by a coroutine, and badge or lot clicks
 * load a level, behind the fader when there is one.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

    public class mta_EP00_PERIOD_MENU : MonoBehaviour
    {
        public Camera _SceneCamera;
        public Animator _CarteAnimator;
        public Animator _NuageAnimator;
        public float _AnimationLength;
        public Text _AgeUI;
        public cyrodorValue _AgeValue;
        private Animator _FaderAnimator;
        public Animator _Night;
        public Transform _ScrubberParent;
        public GameObject RingScrubberPREFAB;
        public GameObject CycleScrubberPREFAB;
        public Animator[] GameLots;
        private mtaVCScrubber _Scrubber;
        private float _fScrubDelta;
        private float _fTotalDelta;
        private float _fSpeed;
        private bool _bLoading;
        [HideInInspector]
        public MobileElementKey[] _MobileElements;
        private bool[] _MobileInOut;
        [HideInInspector]
        public MobileElementKey[] _BadgesElements;
        private bool[] _BadgesInOut;
        [HideInInspector]
        public MobileElementKey[] _TemporalElements;
        private bool[] _TemporalInOut;
        private static int sParamIN = Animator.StringToHash("IN");
        private static int sParamOUT = Animator.StringToHash("OUT");
        private int _iFrame;
        private bool _bJump;
        private bool _bElementParentEnabled;

        private void Awake()
        {
            mtaSingleton<mtaLevelLoader>.Instance.Sync_LoadLevelAdditive("META_HUD");
            // The Carte animator starts frozen; Update later sets its speed every frame.
            this._CarteAnimator.speed = 0f;
            mtaSingleton<mtaGameManager>.Instance.UnPauseGame(true);
            // The diagonal is in inches: 2048x1536 at 264 dpi gives 7.76 by 5.82, a diagonal of
            // 9.7, so the ring scrubber is used. 1136x640 at 326 dpi gives about 4.0, so the cycle
            // scrubber is used. A dpi of 0 makes the size infinite, which selects the ring.
            float width = ((float)Screen.width) / Screen.dpi;
            float height = ((float)Screen.height) / Screen.dpi;
            float fSize = Mathf.Sqrt((width * width) + (height * height));
            if (fSize < 7.8f)
            {
                GameObject scrubberPREFAB = (GameObject)Instantiate(this.CycleScrubberPREFAB);
                this._Scrubber = scrubberPREFAB.GetComponentInChildren<mtaCylScrubber>();
            }
            else
            {
                GameObject ringScrubber = (GameObject)Instantiate(this.RingScrubberPREFAB);
                this._Scrubber = ringScrubber.GetComponentInChildren<mtaRingScrubber>();
            }
            base.StartCoroutine(this.__SetUpGameStarts());
        }

        private void UpdateAge()
        {
            // Both the label and the value are optional, and without either the age display is
            // skipped.
            if (this._AgeUI == null)
            {
                return;
            }
            if (this._AgeValue == null)
            {
                return;
            }
            // The number changes only while scrubbing, but the label's alpha follows the scrubber
            // every frame.
            if (this._Scrubber.IsTimeLapsing())
            {
                // Rounding up makes 12.1 show as 13.
                int iAge = Convert.ToInt32(Mathf.Ceil(this._AgeValue.Value));
                this._AgeUI.text = iAge.ToString();
            }
            Color c = this._AgeUI.color;
            c.a = this._Scrubber.ScrubberAlpha;
            this._AgeUI.color = c;
        }

        private void Start()
        {
            // With false, the scrubber keeps its local position, rotation and scale under the new
            // parent.
            this._Scrubber.transform.SetParent(this._ScrubberParent, false);
            this._Scrubber.SceneCamera = this._SceneCamera;
            this.StartFader();
            mtaSingleton<mtaGameManager>.Instance.LoadDebugHud();
            AnimatorStateInfo currentState = this._CarteAnimator.GetCurrentAnimatorStateInfo(0);
            // The Carte state restarts at time 0.
            this._CarteAnimator.Play(currentState.nameHash, 0, 0f);
            this._MobileInOut = new bool[this._MobileElements.Length];
            for (int i = 0; i != this._MobileElements.Length; i++)
            {
                this._MobileInOut[i] = false;
            }
            this._BadgesInOut = new bool[this._BadgesElements.Length];
            for (int j = 0; j != this._BadgesElements.Length; j++)
            {
                this._BadgesInOut[j] = false;
            }
            this._TemporalInOut = new bool[this._TemporalElements.Length];
            for (int k = 0; k != this._TemporalElements.Length; k++)
            {
                this._TemporalInOut[k] = false;
            }
            // The first scrub values are taken before any drag, and _bJump makes Update process
            // the elements even without one.
            this._fScrubDelta = this._Scrubber.GetScrubDelta();
            this._fTotalDelta = this._Scrubber.GetTotalDelta();
            this._bJump = true;
            mtaSingleton<mtaGameManager>.Instance.CleanMemory("Timelapse at beginning", false);
            this.ProcessBadge();
        }

        private void ProcessBadge()
        {
        }

        private void CarteAnimationJumpStart()
        {
            // _iFrame rises from 0 to 6 over the first six calls. On the seventh call, _bJump is
            // cleared before Update checks it, so the forced processing covers six frames.
            if (this._iFrame > 5)
            {
                this._bJump = false;
                this._CarteAnimator.speed = 1f;
            }
            else
            {
                this._iFrame++;
            }
        }

        public void RollTimeLapseToLastUserPosition()
        {
            this._Scrubber.RollToPosition();
        }

        private void Update()
        {
            this.CarteAnimationJumpStart();
            float speedTemp = 0f;
            // Outside a drag, element windows and the Nuage position are not recomputed, so
            // elements keep their last IN or OUT state.
            if (this._Scrubber.IsDragging || this._bJump)
            {
                this._fScrubDelta = this._Scrubber.GetScrubDelta();
                this._fTotalDelta = this._Scrubber.GetTotalDelta();
                this.TimeSliceMobileElements(this._fScrubDelta, ref this._MobileElements, ref this._MobileInOut, false);
                this.TimeSliceMobileElements(this._fScrubDelta, ref this._BadgesElements, ref this._BadgesInOut, false);
                this.TimeSliceMobileElements(this._fScrubDelta, ref this._TemporalElements, ref this._TemporalInOut, true);
                if (mtaHelpers.IsFingerDown())
                {
                    Vector2 deltaMove;
                    deltaMove = new Vector2();
                    mtaHelpers.GetDeltaPosition(ref deltaMove);
                    // The speed is half the finger's movement this frame; a move of (6,8) has
                    // length 10 and gives 5.
                    this._fSpeed = Mathf.Abs(deltaMove.magnitude);
                    this._fSpeed /= 2f;
                    // The Carte animator runs at speed 1 only on drag frames with a finger down;
                    // on all other frames it gets 0.
                    speedTemp = 1f;
                }
                else
                {
                    this._fSpeed = 1f;
                    this.ElementSpeeder(ref this._TemporalElements);
                }
                // Each 90 degrees of total rotation is one loop of Nuage: 225 gives 45/90 = 0.5.
                // C# % keeps the sign, so -45 gives -0.5.
                float animationDelta = (this._Scrubber.GetTotalDelta() % 90f) / 90f;
                mtaHelpers.PlayCurrAnimInState(this._NuageAnimator, animationDelta);
            }
            else if (this._fSpeed != 1f)
            {
                this._fSpeed = 1f;
                this.ElementSpeeder(ref this._TemporalElements);
            }
            this.UpdateAge();
            this._CarteAnimator.speed = speedTemp;
            // The scrub position is capped at 0.97 of the Carte state.
            mtaHelpers.PlayCurrAnimInState(this._CarteAnimator, Mathf.Clamp(this._fScrubDelta, 0f, 0.97f));
        }

        private void ElementSpeeder(ref MobileElementKey[] elements)
        {
            for (int i = 0; i != elements.Length; i++)
            {
                // An element with a ParticleSystem on its GameObject gets its playback speed set;
                // any other element gets its Animator speed set.
                GameObject go = elements[i].Element.gameObject;
                if (go.GetComponent<ParticleSystem>())
                {
                    go.GetComponent<ParticleSystem>().playbackSpeed = this._fSpeed;
                }
                else
                {
                    elements[i].Element.speed = this._fSpeed;
                }
            }
        }

        private void TimeSliceMobileElements(float fScrubDelta, ref MobileElementKey[] elements, ref bool[] inout, bool bTemporal = false)
        {
            for (int i = 0; i != elements.Length; i++)
            {
                // Frame numbers become fractions of _AnimationLength. With StartFrame 30, EndFrame
                // 60 and a length of 120, the window is 0.25 to 0.5, and a scrub of 0.4 is inside.
                float fStart = ((float)elements[i].StartFrame) / this._AnimationLength;
                float fEnd = ((float)elements[i].EndFrame) / this._AnimationLength;
                // The first element found inactive in the hierarchy has its parent activated. The
                // flag is shared by all three groups, so this happens at most once.
                if ((!this._bElementParentEnabled) && !elements[i].Element.gameObject.activeInHierarchy)
                {
                    elements[i].Element.gameObject.transform.parent.gameObject.SetActive(true);
                    this._bElementParentEnabled = true;
                }
                // Both ends of the window are inclusive.
                if ((fStart <= fScrubDelta) && (fScrubDelta <= fEnd))
                {
                    this.ProcessElement(i, ref elements, ref inout);
                }
                else
                {
                    this.UnprocessEleement(i, ref elements, ref inout);
                }
            }
            // Only the temporal group has speed applied after its windows are checked.
            if (bTemporal)
            {
                this.ElementSpeeder(ref elements);
            }
        }

        private void ProcessElement(int iIndex, ref MobileElementKey[] elements, ref bool[] inout)
        {
            Animator animator = elements[iIndex].Element;
            // Without a controller nothing is set and inout is left as it was, so the element is
            // tried again on later frames.
            if (animator.runtimeAnimatorController != null)
            {
                if (!inout[iIndex])
                {
                    // The flag makes IN and OUT change only on a crossing and not every frame.
                    inout[iIndex] = true;
                    animator.SetBool(sParamIN, true);
                    animator.SetBool(sParamOUT, false);
                }
            }
        }

        private void UnprocessEleement(int iIndex, ref MobileElementKey[] elements, ref bool[] inout)
        {
            Animator animator = elements[iIndex].Element;
            if (animator.runtimeAnimatorController != null)
            {
                if (inout[iIndex])
                {
                    inout[iIndex] = false;
                    animator.SetBool(sParamOUT, true);
                    animator.SetBool(sParamIN, false);
                }
            }
        }

        private void StartFader()
        {
            Transform t = base.transform.FindChild("FADE_IN_OUT");
            // Without a FADE_IN_OUT child, _FaderAnimator stays null and __Load loads at once
            // without a fade.
            if (t != null)
            {
                this._FaderAnimator = t.gameObject.GetComponent<Animator>();
                this._bLoading = false;
                this._FaderAnimator.SetBool("Fade_OUT", false);
                this._FaderAnimator.Play(Animator.StringToHash("Base Layer.FADE_IN"));
            }
        }

        public void mta_ET_OnClikedBadge(GameObject goBadge)
        {
            if (!this._bLoading)
            {
                this._bLoading = true;
                // Only badges whose parent name ends in MAIN can load, and any other badge
                // releases the lock at once.
                if (!goBadge.transform.parent.name.EndsWith("MAIN"))
                {
                    this._bLoading = false;
                }
                else
                {
                    // A parent name starting with AB. loads an asset bundle named by the rest of
                    // the name: AB.X_MAIN loads X_MAIN. If that load fails, the lock is released.
                    bool isPackage = goBadge.transform.parent.name.StartsWith("AB.");
                    if (isPackage && !mtaSingleton<mtaLevelLoader>.Instance.LoadAssetBundle(goBadge.transform.parent.name.Remove(0, 3)))
                    {
                        this._bLoading = false;
                    }
                    else
                    {
                        // Check if its locked or not if yes we can return
                        Animator badgeAnimator = goBadge.GetComponentInChildren<Animator>();
                        // The level loads only when the badge animator has TO_NEXT or TO_ENABLE
                        // set. The level name passed is the full parent name.
                        bool isNeutral = badgeAnimator.GetBool("TO_NEXT");
                        bool isUnlocked = badgeAnimator.GetBool("TO_ENABLE");
                        if (isNeutral || isUnlocked)
                        {
                            badgeAnimator.SetBool("ON_PRESS", true);
                            base.StartCoroutine(this.__Load(goBadge.transform.parent.name));
                        }
                        else
                        {
                            this._bLoading = false;
                        }
                    }
                }
            }
        }

        public void mta_ET_OnClickGame(GameObject go)
        {
            Animator _lotAnimator = go.GetComponent<Animator>();
            // PLAYABLE is set by __SetUpGameStarts when a lot has its full score. The level name
            // is the name of the object's grandparent.
            bool bPlayable = _lotAnimator.GetBool("PLAYABLE");
            if (bPlayable)
            {
                base.StartCoroutine(__Load(go.transform.parent.parent.name));
            }
        }

        private IEnumerator __Load(string steLevelName)
        {
            // With an active fader, the level is preloaded, one second passes, and the fader runs
            // to LevelLoadDeltaLimit of FADE_OUT before the preloaded level is activated.
            if (_FaderAnimator != null && _FaderAnimator.gameObject.activeSelf == true)
            {
                mtaSingleton<mtaLevelLoader>.Instance.PreLoadLevel(steLevelName);
                yield return new WaitForSeconds(1.0f);

                while (true)
                {
                    _FaderAnimator.SetBool("Fade_OUT", true);
                    AnimatorStateInfo stateInfo = _FaderAnimator.GetCurrentAnimatorStateInfo(0);
                    if ((stateInfo.nameHash == Animator.StringToHash("Base Layer.FADE_OUT")) && (stateInfo.normalizedTime > mtaSingleton<mtaLevelLoader>.Instance.LevelLoadDeltaLimit))
                    {
                        _bLoading = false;
                        mtaSingleton<mtaLevelLoader>.Instance.ActivateLoadedLevel(steLevelName, gameObject);
                        yield break;
                    }
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                // Without a fader, the level loads at once.
                mtaSingleton<mtaLevelLoader>.Instance.Sync_LoadLevel(steLevelName);
            }
        }

        private IEnumerator __SetUpGameStarts()
        {
            mtaPlayerData PlayerData = mtaSingleton<mtaGameManager>.Instance.GetPlayerData();
            if (PlayerData != null)
            {
                // Each entry is the maximum score of the lot at the same index in GameLots, so
                // GameLots must hold at most three lots.
                int[] LotMaxScores = new int[] { 27, 9, 18 };
                for (int iLot = 0; iLot < this.GameLots.Length; iLot++)
                {
                    Animator _lotAnimatorComponetns = this.GameLots[iLot];
                    Text tScore = _lotAnimatorComponetns.gameObject.GetComponentInChildren<Text>();
                    int iScore = PlayerData.CountLotScore(LotMaxScores[iLot]);
                    if (iScore > 0)
                    {
                        _lotAnimatorComponetns.SetBool("GO", true);
                        // For example, a score of 9 out of 27 gives STARS 0.333 and the text 9/27.
                        // Only a full 27 sets PLAYABLE.
                        float fDelta = ((float)iScore) / ((float)LotMaxScores[iLot]);
                        fDelta = Mathf.Clamp01(fDelta);
                        _lotAnimatorComponetns.SetFloat("STARS", fDelta);
                        tScore.text = iScore + "/" + LotMaxScores[iLot];
                        if (iScore == LotMaxScores[iLot])
                        {
                            _lotAnimatorComponetns.SetBool("PLAYABLE", true);
                        }
                    }
                    else
                    {
                        // A lot with no score keeps its GO bool unset and shows 0 over its
                        // maximum.
                        tScore.text = "0/" + LotMaxScores[iLot];
                    }
                    // One lot is set up per physics step.
                    yield return new WaitForFixedUpdate();
                }
            }
            yield return null;
        }

        /// <summary>
        /// Holds one element and its active window. The frames are divided by _AnimationLength to
        /// compare with the scrub position.
        /// </summary>
        [Serializable]
        public class MobileElementKey
        {
            public Animator Element;
            public int StartFrame;
            public int EndFrame;
        }
    }
