using UnityEngine;
using System.Collections;

/// <summary>
/// Session state: the player list (three slots kept in PlayerPrefs), the current player's save,
/// the running plan stitcher and interaction, period unlocks, pause, music and memory cleaning.
/// Used as mtaSingleton&lt;mtaGameManager&gt;.Instance.
/// </summary>
public class mtaGameManager : MonoBehaviour
{
    #region SESSION

    public cyrodorC_PlanStitcher CurrentPlanStitcher
    {
        get;
        set;
    }

    public mtaVC_Interaction CurrentInteraction
    {
        get;
        set;
    }

    // Debug switches set from the profile screen.
    public bool EnableAllBadges
    {
        get;
        set;
    }

    public bool EnableNoUIMode
    {
        get;
        set;
    }

    public bool HintingActive
    {
        get;
        set;
    }

    // One flag per mtaEpisodeManger.Period (AgeDeGlace 0 .. NouvelAlliance 5): an episode of that
    // period has all its achievements. Set by mtaEpisodeManger, read by the trophy room.
    public bool[] PeriodProgression = new bool[6];

    bool _bPaused = false;
    bool _bMusicMuted = false;
    bool _bIsRecording = false;
    int _iClearingMemory = 0;

    public bool IsClearingMemory
    {
        get { return _iClearingMemory > 0; }
    }

    #endregion

    // Localization sets its device defaults at startup (its Start), before any save pushes a
    // player's settings into it.
    void Awake()
    {
        mtaLocalization loc = mtaSingleton<mtaLocalization>.Instance;
    }

    #region PLAYER LIST

    // Slot u is kept under "player" + u as "name;avatar;score", an empty string for a free slot.
    // "NbPlayers" holds the number of slots.
    const int NB_SLOTS = 3;
    string[] _sPlayerNames = new string[NB_SLOTS];
    int[] _iAvatarImages = new int[NB_SLOTS];
    int[] _iScores = new int[NB_SLOTS];

    public void LoadPlayerList()
    {
        int nPlayers = PlayerPrefs.GetInt("NbPlayers");
        for (int u = 0; u < NB_SLOTS; u++)
        {
            _sPlayerNames[u] = null;
            _iAvatarImages[u] = 0;
            _iScores[u] = 0;
            if (u >= nPlayers)
                continue;

            // The name may itself hold ';', so the two numbers are taken from the end.
            string[] tabFields = PlayerPrefs.GetString("player" + u).Split(';');
            int n = tabFields.Length;
            if (n >= 3
                && int.TryParse(tabFields[n - 2], out _iAvatarImages[u])
                && int.TryParse(tabFields[n - 1], out _iScores[u]))
            {
                _sPlayerNames[u] = string.Join(";", tabFields, 0, n - 2);
            }
        }
    }

    public void SavePlayerList()
    {
        PlayerPrefs.SetInt("NbPlayers", NB_SLOTS);
        for (int u = 0; u < NB_SLOTS; u++)
        {
            string str = string.Empty;
            if (!string.IsNullOrEmpty(_sPlayerNames[u]))
                str = _sPlayerNames[u] + ";" + _iAvatarImages[u] + ";" + _iScores[u];
            PlayerPrefs.SetString("player" + u, str);
        }
        PlayerPrefs.Save();
    }

    public void AddPlayer(string sName, int iIndex, int iAvatarImage)
    {
        _sPlayerNames[iIndex] = sName;
        _iAvatarImages[iIndex] = iAvatarImage;
        _iScores[iIndex] = 0;
    }

    public void EditPlayer(string sName, int iIndex, int iAvatarImage)
    {
        // A new name moves the player's save file along.
        string sOldName = _sPlayerNames[iIndex];
        if (!string.IsNullOrEmpty(sOldName) && sOldName != sName)
        {
            mtaPlayerData.RenamePlayerFile(sOldName, sName);
            if (sOldName == _sCurrentPlayer)
                _sCurrentPlayer = sName;
        }
        _sPlayerNames[iIndex] = sName;
        _iAvatarImages[iIndex] = iAvatarImage;
    }

    public void RemovePlayer(string sName)
    {
        int iIndex = FindPlayer(sName);
        if (iIndex != -1)
            _sPlayerNames[iIndex] = null;
        mtaPlayerData.DeletePlayer(sName);
        if (sName == _sCurrentPlayer)
            _PlayerData = null;
    }

    // False for a free slot.
    public bool GetPlayer(int iIndex, out string sName, out int iAvatarImage, out int iScore)
    {
        sName = null;
        iAvatarImage = 0;
        iScore = 0;
        if (iIndex < 0 || iIndex >= NB_SLOTS || string.IsNullOrEmpty(_sPlayerNames[iIndex]))
            return false;

        sName = _sPlayerNames[iIndex];
        iAvatarImage = _iAvatarImages[iIndex];
        iScore = _iScores[iIndex];
        return true;
    }

    int FindPlayer(string sName)
    {
        for (int u = 0; u < NB_SLOTS; u++)
        {
            if (!string.IsNullOrEmpty(sName) && _sPlayerNames[u] == sName)
                return u;
        }
        return -1;
    }

    #endregion

    #region CURRENT PLAYER

    // The name the save was loaded under: the file's own PlayerName keeps the name it was
    // created with.
    string _sCurrentPlayer;
    mtaPlayerData _PlayerData;

    public bool HasCurrentUser
    {
        get { return _PlayerData != null; }
    }

    public mtaPlayerData GetPlayerData()
    {
        return _PlayerData;
    }

    public void LoadPlayerData(string sName)
    {
        _sCurrentPlayer = sName;
        _PlayerData = mtaPlayerData.Load(sName);
    }

    public void SavePlayerData()
    {
        if (_PlayerData != null)
            mtaPlayerData.Save(_sCurrentPlayer, ref _PlayerData);
    }

    // Puts the score into the current player's slot and keeps the list.
    public void SetPlayerScore(int iScore)
    {
        int iIndex = FindPlayer(_sCurrentPlayer);
        if (_PlayerData == null || iIndex == -1)
            return;

        _iScores[iIndex] = iScore;
        SavePlayerList();
    }

    // Without a current player the angle is kept for the session only.
    float _fScrubberPosition = 0.0f;
    public float ScrubberPosition
    {
        get { return HasCurrentUser ? _PlayerData.ScrubberPosition : _fScrubberPosition; }
        set
        {
            if (HasCurrentUser)
                _PlayerData.ScrubberPosition = value;
            else
                _fScrubberPosition = value;
        }
    }

    #endregion

    #region PAUSE, SOUND, MEMORY

    // Pauses time and the current plan's animator.
    public void PauseGame(bool bPause)
    {
        _bPaused = bPause;
        Time.timeScale = bPause ? 0.0f : 1.0f;
        if (CurrentPlanStitcher)
            CurrentPlanStitcher.PauseGame(bPause);
    }

    public void UnPauseGame(bool bUnPause)
    {
        PauseGame(!bUnPause);
    }

    public bool IsPaused()
    {
        return _bPaused;
    }

    public void MuteMusic(bool bMute)
    {
        _bMusicMuted = bMute;
    }

    public bool MusicMuted()
    {
        return _bMusicMuted;
    }

    // The sounds are FMOD events owned by the scenes; these requests are only logged.
    public void StopAudioChangePlans()
    {
        Debug.Log("GameManager: stop audio, change of plan");
    }

    public void StopAudioQuitLevel()
    {
        Debug.Log("GameManager: stop audio, quit level");
    }

    public bool IsRecording()
    {
        return _bIsRecording;
    }

    /// <summary>
    /// Unloads unused assets, then collects. IsClearingMemory stays true until both are done. A
    /// request while a cleaning runs is dropped unless forced.
    /// </summary>
    public void CleanMemory(string sReason, bool bForce)
    {
        if (IsClearingMemory && !bForce)
            return;
        StartCoroutine(__CleanMemory(sReason));
    }

    IEnumerator __CleanMemory(string sReason)
    {
        _iClearingMemory++;
        cyrodorDebug.Log("CLEANMEMORY: " + sReason);
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        _iClearingMemory--;
    }

    #endregion

    #region NAVIGATION, HUD

    // Leaving for the profile screen saves and ends the current player's session; the scene
    // itself is requested through the level loader.
    public void GotoUserScreen()
    {
        SavePlayerData();
        _PlayerData = null;
        _sCurrentPlayer = null;
        mtaSingleton<mtaLevelLoader>.Instance.PreLoadLevel("USER_SCREEN");
    }

    /// <summary>
    /// Shows the HUD's hint icon for the current interaction (mta_HUD._HintingIcons, indexed by
    /// eInteractionType) and returns it; null without an interaction or a hint.
    /// </summary>
    public GameObject AttachHinting()
    {
        if (CurrentInteraction == null || CurrentInteraction._Hinting == eInteractionType.InvalidHint)
            return null;

        mta_HUD hud = FindObjectOfType(typeof(mta_HUD)) as mta_HUD;
        int iHint = (int)CurrentInteraction._Hinting;
        if (hud == null || iHint >= hud._HintingIcons.Length)
            return null;

        GameObject goHint = hud._HintingIcons[iHint];
        goHint.SetActive(true);
        return goHint;
    }

    // The frame-rate overlay, in development builds only.
    public void LoadDebugHud()
    {
        // Asking for the singleton finds or creates it.
        if (Debug.isDebugBuild)
        {
            mtaDebugHud hud = mtaSingleton<mtaDebugHud>.Instance;
        }
    }

    #endregion
}
