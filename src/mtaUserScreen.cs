/*
 * Runs the user selection screen with three player slots, each showing either an add button or a
 * filled avatar. Adding and editing share one panel: opening it locks the slot buttons, and
 * validating writes the player through the game manager, updates the slot and saves the list.
 * Update moves the camera with the gyroscope for parallax and plays a night animation after 15
 * idle seconds. Leaving for another scene preloads it, fades to black and then activates it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
#pragma warning disable 0168
#pragma warning restore 0219

public class mtaUserScreen : MonoBehaviour
{
    #region UI
    public Animator[] AddBtn;
    public Animator[] AvatarBtn;

    public GameObject UserManagement;
    public GameObject EditManagement;

    public InputField NameInputField;
    public Button DeleteButton;
    public Animator DeleteConfirmation;

    
	public Camera _Camera;
    public Animator _NuitAnimator;

    /// <summary>
    /// Real-time moment of the last touch or gyro wake, used for the 15-second night timeout.
    /// </summary>
    float _fIdleStartTime;
    bool _bIsNight;

    // Galerie d'image
    public GameObject AvatarHilight;
    bool _bEditMode;
    mtaUIAvatar _SelectedAvatarUI;

    public Sprite[] AvatarImages;
    int _iSelectedAvatarImage;

    public Animator _Fader;

    // Gyro parallax
    public float _ParallaxSpeedGain = 0.01f;
    public Vector2 _ParallaxNegativeLimit = new Vector2(-0.25f, -0.44f);
    public Vector2 _ParallaxPositiveLimit = new Vector2(0.25f, 0.44f);

    /// <summary>
    /// The smoothed, axis-swapped gyro rate, added to the camera position each frame.
    /// </summary>
    Vector3 _ParallaxRotation = new Vector3();

    #endregion
    /// <summary>
    /// The slot being added, or -1 when no add is pending. It blocks a second add until validation
    /// resets it.
    /// </summary>
    int _iUserIndex = -1;
    Vector3 _umPos = new Vector3();

    static int st_FADER_BLACK_STATE = Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "FADER_BLACK");
    /// ///////////////////////////////////////////////////////////////////
    #region  UNITY API

    void Start()
    {
        // The player list must be loaded before CreateUI asks the game manager about each slot.
        mtaSingleton<mtaGameManager>.Instance.LoadPlayerList();
        CreateUI();

        // Pump Analytic
        mtaSingleton<mtaAnalytics>.Instance.PumpAnalytic("Accueil::Accueil_Appli");

        _fIdleStartTime = Time.realtimeSinceStartup;
    }

    void CreateUI()
    {
        // Disable all user
        for (int i = 0; i < 3; i++)
        {
            // Every slot's buttons are reset first, so CreateUI can rebuild the screen after a
            // delete.
            SetUIActive(ref AddBtn, i, false);
            SetUIActive(ref AvatarBtn, i, false);
        }

        // Re add User
        for (int u = 0; u < 3; u++)
        {
            string strName;
            int iAvatarPic;
            int iPlayerScore;

            // Each slot looks up its player by the avatar's _Index, which need not equal u. A
            // found player's picture index must lie within AvatarImages.
            mtaUIAvatar rAvt = AvatarBtn[u].gameObject.GetComponent<mtaUIAvatar>();

            if (mtaSingleton<mtaGameManager>.Instance.GetPlayer(rAvt._Index, out strName, out iAvatarPic, out iPlayerScore))
            {
                rAvt.SetPlayerName(strName);
                rAvt.SetPlayerScore(iPlayerScore);
                rAvt.SetPlayerAvatar(AvatarImages[iAvatarPic]);
                SetUIActive(ref AddBtn, u, false);
                SetUIActive(ref AvatarBtn, u, true);
            }
            else
            {
                SetUIActive(ref AddBtn, u, true);
            }
        }
    }

    void Update()
    {
        bool _bGYOIsActive = false;

        // Handle gyro movements
        if (Input.gyro.enabled)
        {
            Vector3 CameraInitPosition = _Camera.transform.position;

            // Convert gyro data to axis camera data
            Vector3 convertGyroToVec3 = new Vector3();
            // The velocity starts from zero every frame, so with a 0.5 s smooth time the offset
            // only moves part of the way toward the new rate each frame.
            Vector3 _LocalVelocity = new Vector3();

            convertGyroToVec3 = Input.gyro.rotationRate;
            // These steps swap x and y and clear z: z takes x, x takes y, and y takes the saved x.
            // For example, (1, 2, 3) becomes (2, 1, 0).
            convertGyroToVec3.z = convertGyroToVec3.x;
            convertGyroToVec3.x = convertGyroToVec3.y;
            convertGyroToVec3.y = convertGyroToVec3.z;
            convertGyroToVec3.z = 0.0f;

            // Smoothly move gyro pos
            _ParallaxRotation = Vector3.SmoothDamp(_ParallaxRotation, convertGyroToVec3, ref _LocalVelocity, 0.5f);
            // Combine it
            CameraInitPosition += _ParallaxRotation;
            // Limit axis movements
            CameraInitPosition.x = Mathf.Clamp(CameraInitPosition.x, _ParallaxNegativeLimit.x, _ParallaxPositiveLimit.x);
            // The offset is added to the current position rather than a rest position, so the
            // camera drifts while the device turns, held within the limits; for example, x = 0.3
            // clamps to 0.25.
            CameraInitPosition.y = Mathf.Clamp(CameraInitPosition.y, _ParallaxNegativeLimit.y, _ParallaxPositiveLimit.y);
            // Combine pos with new value
            _Camera.transform.position = CameraInitPosition;

            // The gyro only wakes the scene from night. Otherwise it does not reset the idle
            // timer, so turning the device without touching still lets night begin.
            if (_bIsNight)
            {
                if (Input.gyro.rotationRate.magnitude > 0.20f)
                {
                    _NuitAnimator.SetBool("NIGHT", false);
                    _bIsNight = false;
                    _fIdleStartTime = Time.realtimeSinceStartup;

                    // When the gyro has just woken the scene, the touch check is skipped for this
                    // frame.
                    _bGYOIsActive = true;
                }
            }
        }

        if (!_bGYOIsActive)
        {
            if (mtaHelpers.IsFingerDown())
            {
                _fIdleStartTime = Time.realtimeSinceStartup;
                if (_bIsNight)
                {
                    _NuitAnimator.SetBool("NIGHT", false);
                    _bIsNight = false;
                }
            }
            else
            {
                float fNoTouchSec = Time.realtimeSinceStartup - _fIdleStartTime;

                // realtimeSinceStartup ignores timeScale, so the 15 seconds are counted in real
                // time.
                if (fNoTouchSec > 15.0f)
                {
                    // The flag keeps NIGHT from being set again every frame.
                    if (!_bIsNight)
                    {
                        _NuitAnimator.SetBool("NIGHT", true);
                        _bIsNight = true;
                    }
                }
            }
        }

        // Debug no UI mode
        if (mtaSingleton<mtaGameManager>.Instance.EnableAllBadges == true && Input.touchCount >= 6)
        {
            // Six or more simultaneous touches switch on no-UI mode, but only after all badges
            // have been enabled.
            mtaSingleton<mtaGameManager>.Instance.EnableNoUIMode = true;
        }
    }
    #endregion

    /// ///////////////////////////////////////////////////////////////////
    #region Click Event

    public void mta_InitiateAddUser(GameObject addBtnGo)
    {
        // Ignored while an add is pending or the panel is open, so only one edit runs at a time.
        if (_iUserIndex != -1)
            return;

        if (EditManagement.activeSelf == true)
            return;

        // Integer Range excludes its maximum, so the preset picture index is 0 to 7.
        _iSelectedAvatarImage = Random.Range(0, 8);

        // Delete is disabled because a new slot has nothing to delete.
        DeleteButton.interactable = false;
        EditManagement.SetActive(true);
        UserManagementActive(false);

        // The slot comes from matching the clicked button against AddBtn. With no match, the index
        // stays -1.
        for (int u = 0; u < 3; u++)
        {
            if (AddBtn[u].gameObject == addBtnGo)
                _iUserIndex = u;
        }
    }

    void UserManagementActive(bool bActive)
    {
        // Without arguments, GetComponentsInChildren returns only active buttons.
        Button[] allBtn = UserManagement.GetComponentsInChildren<Button>();
        for (int i = 0; i < allBtn.Length; i++)
        {
            allBtn[i].interactable = bActive;
        }
    }

    public void mta_LaunchCredits()
    {
        StartCoroutine(FaderToScene("META_CREDIT"));

        // Pump Analytic
        mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickNavigation("Accueil::Credits");
    }

    public void mta_ValidateAddUser()
    {
        // An empty name closes the panel without saving anything, ending the pending add or edit.
        if (NameInputField.text.Length == 0)
        {
            _iUserIndex = -1;
            _bEditMode = false;
            DeleteButton.interactable = true;
            EditManagement.SetActive(false);
            UserManagementActive(true);
            return;
        }

        if (!_bEditMode)
        {
            // Add mode fills the slot's avatar, stores the player under that avatar's _Index, then
            // shows the avatar in place of the add button.
            mtaUIAvatar rAvt = AvatarBtn[_iUserIndex].gameObject.GetComponent<mtaUIAvatar>();

            rAvt.SetPlayerName(NameInputField.text);
            rAvt.SetPlayerAvatar(AvatarImages[_iSelectedAvatarImage]);

            mtaSingleton<mtaGameManager>.Instance.AddPlayer(NameInputField.text, rAvt._Index, _iSelectedAvatarImage);

            SetUIActive(ref AddBtn, _iUserIndex, false);
            SetUIActive(ref AvatarBtn, _iUserIndex, true);

            // Pump Analytic
            mtaSingleton<mtaAnalytics>.Instance.PumpAnalytic("Accueil::Nouvelle_Partie");
            // Clearing the pending index allows the next add.
            _iUserIndex = -1;

            // Pump Analytic
            mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickNavigation("Accueil::Nouvelle_Partie");
        }
        else
        {
            // The game manager is updated while the label still holds the old name; SetPlayerName
            // then renames the stored file from that old name.
            mtaSingleton<mtaGameManager>.Instance.EditPlayer(NameInputField.text, _SelectedAvatarUI._Index, _iSelectedAvatarImage);

            _SelectedAvatarUI.SetPlayerName(NameInputField.text);
            _SelectedAvatarUI.SetPlayerAvatar(AvatarImages[_iSelectedAvatarImage]);

            _SelectedAvatarUI = null;
            _bEditMode = false;
        }

        // Both paths close the panel, unlock the slot buttons, clear the input and save the list.
        DeleteButton.interactable = true;
        EditManagement.SetActive(false);
        UserManagementActive(true);

        NameInputField.text = string.Empty;

        mtaSingleton<mtaGameManager>.Instance.SavePlayerList();
    }

    public void mta_StartToPlay(GameObject go)
    {
        mtaUIAvatar rAvtr = go.GetComponent<mtaUIAvatar>();
        // The player data is looked up by the name shown on the avatar label.
        mtaSingleton<mtaGameManager>.Instance.LoadPlayerData(rAvtr._Name.text);

        StartCoroutine(FaderToScene(mtaLevelLoader._sStrMenuName));
    }

    public void mta_DeletePlayer()
    {
        // Only shows the confirmation; removal happens in mta_ConfirmDelete.
        DeleteConfirmation.SetBool("DEL", true);
    }

    public void mta_ConfirmDelete()
    {

        // Removes the player chosen in mta_EditAvatar by its label name. It then saves and reloads
        // the list so CreateUI rebuilds the slots from stored data.
        mtaSingleton<mtaGameManager>.Instance.RemovePlayer(_SelectedAvatarUI._Name.text);

        EditManagement.SetActive(false); 
        UserManagementActive(true);
        NameInputField.text = string.Empty;

        mtaSingleton<mtaGameManager>.Instance.SavePlayerList();
        mtaSingleton<mtaGameManager>.Instance.LoadPlayerList();

        CreateUI();
        _bEditMode = false;
    }

    public void mta_CancelDelete()
    {
        DeleteConfirmation.SetBool("DEL", false);
    }

    public void mta_EditAvatar(GameObject goAvtr)
    {
        // Ignored while the panel is open. The name field is prefilled, so validating unchanged
        // text keeps the name.
        if (EditManagement.activeSelf == true)
            return;

        EditManagement.SetActive(true);
        UserManagementActive(false);

        _bEditMode = true;
        _SelectedAvatarUI = goAvtr.GetComponent<mtaUIAvatar>();
        NameInputField.text = _SelectedAvatarUI._Name.text;

        Debug.Log(goAvtr);
    }

    public void mta_ChooseAvatarImage(GameObject avtrImg)
    {
        Vector3 position = avtrImg.GetComponent<RectTransform>().position;
        AvatarHilight.GetComponent<RectTransform>().position = position;

        Sprite spriteTr = avtrImg.GetComponentInChildren<SpriteRenderer>().sprite;
        // The picture index is found by comparing the tile's sprite with each AvatarImages entry.
        // With no match, the previous index stays.
        for (int i = 0; i < AvatarImages.Length; i++)
        {
            if (spriteTr == AvatarImages[i])
            {
                _iSelectedAvatarImage = i;
                break;
            }
        }
    }
    /// /////////////////////////////////////////////////////////////////////////////
    #region UI

    void SetUIActive(ref Animator[] animator, int Idx, bool bVal)
    {
        // Indexes past the array end are ignored.
        if (Idx >= animator.Length)
            return;

        // ON_DISABLED and ON_NORMAL are always set opposite to each other.
        if (bVal)
        {
            animator[Idx].SetBool("ON_DISABLED", false);
            animator[Idx].SetBool("ON_NORMAL", true);
        }
        else
        {

            animator[Idx].SetBool("ON_DISABLED", true);
            animator[Idx].SetBool("ON_NORMAL", false);
        }
    }
    #endregion
    /// /////////////////////////////////////////////////////////////////////////////
    #region CHEAT
    [ContextMenu("Clean Player Prefs")]
    void CleanPlayerPrefs()
    {
        mta_ClearPlayerData();
    }

    [ContextMenu("Dump Player Prefs")]
    void DumpPlayerPrefs()
    {
        // GetInt returns 0 for a missing key, so nothing more is logged. Otherwise keys player0 up
        // to count−1 are read; for example, a count of 2 reads player0 and player1.
        int nPlayers = PlayerPrefs.GetInt("NbPlayers");
        Debug.Log("Nb Players: " + nPlayers);
        for (int u = 0; u < nPlayers; u++)
        {
            string str = PlayerPrefs.GetString("player" + u);
            Debug.Log("player" + u + ": " + str);
        }
    }

#pragma warning restore
    public void mta_ClearPlayerData()
    {
        // Wipes every PlayerPrefs key, not only player entries, and then the player data.
        PlayerPrefs.DeleteAll();
        mtaPlayerData.ClearAllPlayersData();
    }

    public void mta_EnableAllBadges(GameObject tipiGo)
    {
        tipiGo.GetComponent<Animator>().SetBool("ON_TAP", true);
        // This flag also gates the six-touch no-UI mode in Update.
        mtaSingleton<mtaGameManager>.Instance.EnableAllBadges = true;
    }

    #endregion
    #endregion
    #region NAVIGATION

    IEnumerator FaderToScene(string sSceneNamme)
    {
        // Preloading starts before the fade, so loading runs while the screen darkens.
        mtaSingleton<mtaLevelLoader>.Instance.PreLoadLevel(sSceneNamme);

        FADER_FadeOut();

        while (true)
        {
            // Polled at each end of frame until the fader reaches FADER_BLACK, then the preloaded
            // scene is activated.
            if (_Fader.GetCurrentAnimatorStateInfo(0).nameHash == mtaUserScreen.st_FADER_BLACK_STATE)
            {
                mtaSingleton<mtaLevelLoader>.Instance.ActivateLoadedLevel(sSceneNamme, null);
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }
    }
    #endregion

    #region FADER

    public void FADER_FadeOut()
    {
        FADER_Transparent();
        _Fader.SetBool("ON_FADE_OUT", true);
        _Fader.SetBool("ON_FADE_IN", false);
    }

    /// <summary>
    /// Resets both fade bools and restarts from the transparent state, so FADER_FadeOut always
    /// fades from clear.
    /// </summary>
    public void FADER_Transparent(bool bForce = false)
    {
        _Fader.SetBool("ON_FADE_OUT", false);
        _Fader.SetBool("ON_FADE_IN", false);
        _Fader.Play(mtaHelpers.strAnimBaseLayer + "FADER_TRANSPARENT");
    }
    #endregion
}
