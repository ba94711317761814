/*
 * Runs the profile screen and the meta screens around it end to end under UnityHost. Each fact
 * builds or loads a scene, steps frames or simulated seconds, and feeds in clicks, taps, touches
 * or gyro readings. It then checks animator parameters, the PlayerPrefs slot strings, save files
 * under Data, the loaded level name or the host log. Facts that call Restart check what the next
 * start reads back from PlayerPrefs and save files.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ProfileScenes;

public class ProfileTests : WorldTest
{
    /// <summary>
    /// AvatarBtn holds one Animator per slot, and the slot's mtaUIAvatar sits on the same object.
    /// </summary>
    static mtaUIAvatar Slot(mtaUserScreen s, int i) => s.AvatarBtn[i].GetComponent<mtaUIAvatar>();
    static Button Credits(mtaUserScreen s) => s.transform.Find("UserManagement/CREDITS_BTN").GetComponent<Button>();
    /// <summary>
    /// Hashes the state's full path under the base layer, the form that the fader's nameHash is
    /// compared against.
    /// </summary>
    static int Hash(string state) => Animator.StringToHash("Base Layer." + state);
    /// <summary>
    /// Contains needs an exact entry, and the host stores logged lines with a "Log: " prefix, as
    /// the StartsWith checks also assume.
    /// </summary>
    static bool Logged(string line) => UnityHost.Log.Contains("Log: " + line);

    [Fact]
    public void SplashWaitsForTheExpansionFileThenOpensTheProfileScreen()
    {
        Register();
        UnityHost.LoadScene("SPLASH");
        var anim = Object.FindObjectOfType<mtaLoadingScript>()._SpashScreenAnimator;
        UnityHost.StepSeconds(10);   // no expansion file yet: fetched, then looked for every 0.5 s
        Assert.True(anim.GetBool("ANDROID_LOAD"));
        Assert.Contains(UnityHost.Log, l => l.StartsWith("Log: GooglePlayDownloader"));
        Assert.Equal(19, UnityHost.Log.Count(l => l.StartsWith("Log: OBB: waiting mainPath")));
        Scenes.InstallExpansionFile();
        // With the file in place, one more half-second wait interval clears the loading flag.
        UnityHost.StepSeconds(0.5f);
        Assert.False(anim.GetBool("ANDROID_LOAD"));
        // Ten more frames leave SPLASH loaded. Only after the splash animator plays SPLASH_OUT
        // does the next frame move on to USER_SCREEN, so the switch follows the animation state,
        // not time.
        UnityHost.Step(10);
        Assert.Equal("SPLASH", Application.loadedLevelName);
        anim.Play("SPLASH_OUT");
        UnityHost.Step();
        Assert.Equal("USER_SCREEN", Application.loadedLevelName);
    }

    [Fact]
    public void SavedPlayerFillsItsSlotAndTheOtherSlotsShowAddButtons()
    {
        var s = Load(null, "Ana;2;12");
        Slot(s, 1)._Name.text = "Old";   // no Old.mta: nothing to rename
        UnityHost.Step();
        Assert.Equal(new[] { "Ana", "12/54" }, new[] { Slot(s, 1)._Name.text, Slot(s, 1)._Score.text });
        Assert.Same(s.AvatarImages[2], Slot(s, 1)._Avatar.sprite);
        // Loading a slot creates no save file.
        Assert.False(File.Exists(Path.Combine(Data, "Ana.mta")));
        Assert.Equal("00/54", Slot(s, 0)._Score.text);
        // In each slot, exactly one of the avatar and add buttons is normal and the other is
        // disabled: the avatar button for the filled slot 1, and the add button for the free slots
        // 0 and 2.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(new[] { i == 1, i != 1 }, new[] { s.AvatarBtn[i].GetBool("ON_NORMAL"), s.AvatarBtn[i].GetBool("ON_DISABLED") });
            Assert.Equal(new[] { i != 1, i == 1 }, new[] { s.AddBtn[i].GetBool("ON_NORMAL"), s.AddBtn[i].GetBool("ON_DISABLED") });
        }
    }

    [Fact]
    public void AddedPlayerStaysInItsSlotAfterARestart()
    {
        var s = Profile();
        Click(s, "UserManagement/ADD_BTN_1");
        Assert.True(s.EditManagement.activeSelf);
        // While the edit panel is open, the delete and credits buttons are not interactable.
        Assert.False(s.DeleteButton.interactable || Credits(s).interactable);
        Click(s, "EditManagement/GALLERY_4");
        Assert.Equal(new Vector3(400, -200, 0), s.AvatarHilight.transform.position);
        s.NameInputField.text = "Ana";
        Click(s, "EditManagement/VALIDATE_BTN");
        Assert.Equal("Ana", Slot(s, 1)._Name.text);
        Assert.Same(s.AvatarImages[4], Slot(s, 1)._Avatar.sprite);
        Assert.False(s.EditManagement.activeSelf);
        Assert.True(Credits(s).interactable && s.NameInputField.text == "");
        // The slot string is name;avatar;score, so a new player is saved with score 0 and the
        // chosen gallery index 4.
        Assert.Equal("Ana;4;0", PlayerPrefs.GetString("player1"));

        // After Restart, the slot is rebuilt from PlayerPrefs alone.
        Restart();
        s = Profile();
        Assert.Equal("Ana", Slot(s, 1)._Name.text);
        Assert.True(s.AvatarBtn[1].GetBool("ON_NORMAL"));
        Assert.True(s.AddBtn[1].GetBool("ON_DISABLED"));
    }

    [Fact]
    public void BackingOutOfThePanelWithAnEmptyNameEndsThePendingAddOrEdit()
    {
        var s = Profile();
        Click(s, "UserManagement/ADD_BTN_0");
        Click(s, "EditManagement/VALIDATE_BTN");   // empty name
        Assert.False(s.EditManagement.activeSelf);
        // Validating an empty name closes the panel and re-enables delete without filling the
        // slot, so the same add button opens the panel again.
        Assert.True(s.DeleteButton.interactable);
        Click(s, "UserManagement/ADD_BTN_0");
        Assert.True(s.EditManagement.activeSelf);
        s.NameInputField.text = "Ana";
        Click(s, "EditManagement/VALIDATE_BTN");
        Assert.Contains(Slot(s, 0)._Avatar.sprite, s.AvatarImages);   // the random preselection
        // Clearing the name during an edit also ends that edit. The add that follows goes to slot
        // 1, and both names are checked to show that slot 0 was neither cleared nor overwritten.
        Click(s, "UserManagement/AVATAR_BTN_0/EDIT_BTN");
        s.NameInputField.text = "";
        Click(s, "EditManagement/VALIDATE_BTN");
        Click(s, "UserManagement/ADD_BTN_1");
        s.NameInputField.text = "Bob";
        Click(s, "EditManagement/VALIDATE_BTN");
        Assert.Equal(new[] { "Ana", "Bob" }, new[] { Slot(s, 0)._Name.text, Slot(s, 1)._Name.text });
    }

    [Fact]
    public void EditingAPlayerMovesTheirSaveFileAndChangesTheirPicture()
    {
        // The rename can only move a save file that exists under the current name.
        File.WriteAllText(Path.Combine(Data, "Ana.mta"), "save");
        var s = Profile("Ana;1;7");
        Click(s, "UserManagement/AVATAR_BTN_0/EDIT_BTN");
        Click(s, "UserManagement/AVATAR_BTN_1/EDIT_BTN");   // the panel is open: ignored
        Assert.True(s.EditManagement.activeSelf && !Credits(s).interactable);
        Assert.Equal("Ana", s.NameInputField.text);
        Click(s, "EditManagement/GALLERY_3");
        s.NameInputField.text = "Anna";
        Click(s, "EditManagement/VALIDATE_BTN");
        // The content is found under the new name and the old file is gone, so the file is moved
        // rather than copied.
        Assert.Equal("save", File.ReadAllText(Path.Combine(Data, "Anna.mta")));
        Assert.False(File.Exists(Path.Combine(Data, "Ana.mta")));
        Assert.Equal("Anna", Slot(s, 0)._Name.text);
        Assert.Same(s.AvatarImages[3], Slot(s, 0)._Avatar.sprite);
        Assert.False(s.EditManagement.activeSelf || s.NameInputField.text != "");
        // The score 7 is kept while the name and avatar change.
        Assert.Equal("Anna;3;7", PlayerPrefs.GetString("player0"));
    }

    [Fact]
    public void DeletingAPlayerAfterConfirmationFreesTheSlot()
    {
        string bob = Path.Combine(Data, "Bob.mta");
        File.WriteAllText(bob, "save");
        var s = Profile(null, null, "Bob;0;5");
        Click(s, "UserManagement/AVATAR_BTN_2/EDIT_BTN");
        Click(s, "EditManagement/DELETE_BTN");
        Assert.True(s.DeleteConfirmation.GetBool("DEL"));
        // Cancel clears the DEL flag and leaves the save file alone.
        Click(s, "EditManagement/DELETE_CONFIRMATION/CANCEL_BTN");
        Assert.False(s.DeleteConfirmation.GetBool("DEL") || !File.Exists(bob));
        Click(s, "EditManagement/DELETE_BTN");
        // Confirm deletes the file, empties the slot string, closes the panel and swaps the slot
        // back to its add button. DEL stays set and the name text still shows the removed player,
        // so only the button states show the slot as free.
        Click(s, "EditManagement/DELETE_CONFIRMATION/CONFIRM_BTN");
        Assert.False(File.Exists(bob));
        Assert.Equal("", PlayerPrefs.GetString("player2"));
        Assert.False(s.EditManagement.activeSelf || s.NameInputField.text != "" || !Credits(s).interactable);
        Assert.True(s.AddBtn[2].GetBool("ON_NORMAL") && s.AvatarBtn[2].GetBool("ON_DISABLED"));
        Assert.True(s.DeleteConfirmation.GetBool("DEL"));
        Assert.Equal("Bob", Slot(s, 2)._Name.text);
    }

    [Fact]
    public void PlayingAsAPlayerLoadsTheirDataAndFadesIntoTheWaitScreen()
    {
        var s = Profile("Ana;0;0");
        // Clicking the avatar itself, not its EDIT_BTN child, loads that player into the game
        // manager and starts the fade out.
        Click(s, "UserManagement/AVATAR_BTN_0");
        Assert.Equal("Ana", mtaSingleton<mtaGameManager>.Instance.GetPlayerData().PlayerName);
        Assert.True(s._Fader.GetBool("ON_FADE_OUT") && !s._Fader.GetBool("ON_FADE_IN"));
        // The wait screen loads only once the fader reaches its black state, which Play forces
        // here.
        s._Fader.Play("FADER_BLACK");
        UnityHost.Step();
        Assert.Equal("META_WAIT_SCREEN", Application.loadedLevelName);
    }

    [Fact]
    public void SavedSettingsOutliveTheFirstPlayAfterAStart()
    {
        // Writes a save with German subtitles on and voice off, restarts, and then goes through
        // the splash with the expansion file already present.
        var gm = mtaSingleton<mtaGameManager>.Instance;
        gm.LoadPlayerData("Eve");
        var loc = mtaSingleton<mtaLocalization>.Instance;
        loc.SubtitleLanguage = MetaLanguage.German;
        loc.WithSubtitles = true;
        loc.WithVoice = false;
        gm.SavePlayerData();
        Restart();
        PlayerPrefs.SetInt("NbPlayers", 3);
        PlayerPrefs.SetString("player0", "Eve;0;0");
        Register();
        Scenes.InstallExpansionFile();
        UnityHost.LoadScene("SPLASH");
        UnityHost.StepSeconds(1);
        Object.FindObjectOfType<mtaLoadingScript>()._SpashScreenAnimator.Play("SPLASH_OUT");
        UnityHost.Step(2);
        Click(Object.FindObjectOfType<mtaUserScreen>(), "UserManagement/AVATAR_BTN_0");
        UnityHost.Step(5);
        // Read from the singleton instance current after playing, not from the reference held
        // before Restart.
        loc = mtaSingleton<mtaLocalization>.Instance;
        Assert.True(loc.WithSubtitles && !loc.WithVoice && loc.SubtitleLanguage == MetaLanguage.German);
    }

    [Fact]
    public void CreditsButtonFadesIntoTheCredits()
    {
        var s = Profile();
        Click(s, "UserManagement/CREDITS_BTN");
        // The click logs an analytics navigation line and starts the fade out from the transparent
        // state.
        Assert.True(Logged("ANALYTICS ClickNavigation: Accueil::Credits"));
        Assert.Equal(Hash("FADER_TRANSPARENT"), s._Fader.GetCurrentAnimatorStateInfo(0).nameHash);
        Assert.True(s._Fader.GetBool("ON_FADE_OUT"));
        // After thirty frames the scene is unchanged; the credits load only after the fader is
        // forced to black.
        UnityHost.Step(30);
        Assert.Equal("USER_SCREEN", Application.loadedLevelName);
        s._Fader.Play("FADER_BLACK");
        UnityHost.Step();
        Assert.Equal("META_CREDIT", Application.loadedLevelName);
    }

    [Fact]
    public void ProfileScreenTurnsToNightAfter15IdleSecondsAndWakesOnATouchOrATurn()
    {
        var s = Profile();
        // Night falls between 14.9 and 15.1 idle seconds, and a tap at night brings day back.
        UnityHost.StepSeconds(14.9f);
        Assert.False(s._NuitAnimator.GetBool("NIGHT"));
        UnityHost.StepSeconds(0.2f);
        Assert.True(s._NuitAnimator.GetBool("NIGHT"));
        UnityHost.Tap(new Vector2(5, 5));
        Assert.False(s._NuitAnimator.GetBool("NIGHT"));
        UnityHost.StepSeconds(10);
        UnityHost.Tap(new Vector2(5, 5));   // in day mode: restarts the count
        // After the tap at 10 s, it is still day 10 s later and night 5.2 s after that, just past
        // 15 s from that tap.
        UnityHost.StepSeconds(10);
        Assert.False(s._NuitAnimator.GetBool("NIGHT"));
        UnityHost.StepSeconds(5.2f);
        Assert.True(s._NuitAnimator.GetBool("NIGHT"));
        // A nonzero gyro reading also ends the night.
        UnityHost.SetGyro(new Vector3(0.3f, 0, 0));
        UnityHost.Step();
        Assert.False(s._NuitAnimator.GetBool("NIGHT"));
    }

    [Fact]
    public void TurningTheDeviceShiftsTheProfileCameraUpToItsLimit()
    {
        var s = Profile();
        UnityHost.SetGyro(new Vector3(0, 1, 0));
        UnityHost.Step();
        Assert.Equal(0.00206f, s._Camera.transform.position.x, 5);
        UnityHost.Step();   // added again, smoothed from a zero velocity
        Vector3 p = s._Camera.transform.position;
        // Only x moves; y and z stay at 0 and -10.
        Assert.Equal(new Vector3(p.x, 0, -10), p);
        Assert.Equal(0.00618f, p.x, 5);
        UnityHost.StepSeconds(1);
        // After one second, x is held at 0.25 even though the gyro reading continues.
        Assert.Equal(new Vector3(0.25f, 0, -10), s._Camera.transform.position);
    }

    [Fact]
    public void TipiClickThenSixFingersDropTheEpisodeHud()
    {
        var s = Profile();
        var gm = mtaSingleton<mtaGameManager>.Instance;
        UnityHost.SetTouches(Enumerable.Range(0, 6).Select(i => new Touch { fingerId = i, position = new Vector2(100 * i, 100) }).ToArray());
        // Six fingers held before the tipi click change nothing on their own.
        UnityHost.Step();
        Assert.False(gm.EnableNoUIMode);
        Click(s, "TIPI");
        // The tipi click sets its ON_TAP flag and enables all badges. The next frame with six
        // fingers still down then turns on no-UI mode.
        Assert.True(s.transform.Find("TIPI").GetComponent<Animator>().GetBool("ON_TAP") && gm.EnableAllBadges);
        UnityHost.Step();   // the six fingers still down
        Assert.True(gm.EnableNoUIMode);
        // With no-UI mode on, building a plan badge leaves no META_HUD object to be found.
        UnityHost.Build(() => new GameObject("PLAN").AddComponent<cyrodorC_PlanBadge>());
        Assert.Null(GameObject.Find("META_HUD"));
    }

    [Fact]
    public void PlayerProgressSettingsAndRecordsSurviveASaveAndALoad()
    {
        var gm = mtaSingleton<mtaGameManager>.Instance;
        gm.LoadPlayerData("Ana");   // no file: a fresh profile
        var pd = gm.GetPlayerData();
        Assert.True(pd.PlayerName == "Ana" && pd.FindEpisode(3) == null);
        // GetEpisode hands out an episode that goes back with ReleaseEpisode by ref. Achievements
        // 0 and 2 make two achieved interactions.
        var ep = pd.GetEpisode(3, eEpisodePeriod.Lot1);
        ep.Achievement[0] = ep.Achievement[2] = true;
        pd.ReleaseEpisode(ref ep);
        pd.SetGameData(0, "125$3");
        Assert.Equal(2, pd.NbAchievedInteractions);
        var loc = mtaSingleton<mtaLocalization>.Instance;
        loc.SubtitleLanguage = MetaLanguage.French;
        gm.SavePlayerData();
        // The language changed after saving is replaced by the load, so the subtitle language
        // travels with the player save.
        loc.SubtitleLanguage = MetaLanguage.German;
        gm.LoadPlayerData("Ana");
        pd = gm.GetPlayerData();
        Assert.Equal(new[] { 1, 2, 2 }, new[] { pd.PlayCount, pd.FindEpisode(3).NbAchieved(), pd.CountLotScore(27) });
        Assert.Equal("125$3", pd.GetGameData(0));
        Assert.Equal(MetaLanguage.French, loc.SubtitleLanguage);
    }

    [Fact]
    public void WaitScreenShowsOneLoadingAnimationAndFadesIntoTheNextScene()
    {
        Register();
        UnityHost.Build(() => Wait("META_CREDIT", false));
        UnityHost.Step();   // no fader: activated as soon as loaded
        Assert.Equal("META_CREDIT", Application.loadedLevelName);
        mtaWaitScreen w = null;
        UnityHost.Build(() => w = Wait("NEXT", true));
        // With a fader, one of the three loading animations is active.
        Assert.Single(w._LoadAnims, a => a.activeSelf);
        var fader = w.transform.Find("FADE_IN_OUT").GetComponent<Animator>();
        // Fade_IN is set on build and Fade_OUT on the next frame.
        Assert.True(fader.GetBool("Fade_IN"));
        UnityHost.Step();
        Assert.True(fader.GetBool("Fade_OUT"));
        // NEXT is activated only once FADE_OUT has played past a point between 0.4 and 0.6 of its
        // length; at 0.4 the previous scene is still loaded.
        fader.Play("FADE_OUT", 0, 0.4f);
        UnityHost.Step();
        Assert.Equal("META_CREDIT", Application.loadedLevelName);
        fader.Play("FADE_OUT", 0, 0.6f);
        UnityHost.Step();
        Assert.Equal("NEXT", Application.loadedLevelName);
        // Loading NEXT destroys the wait screen, and Unity's overloaded == makes the destroyed
        // reference compare equal to null.
        Assert.True(w == null);
    }

    [Fact]
    public void LevelLoaderLoadsAPreloadedSceneOnActivationAndTheBundleFromStreamingAssets()
    {
        Register();
        var loader = mtaSingleton<mtaLevelLoader>.Instance;
        var old = new GameObject("KEPT");
        Object.DontDestroyOnLoad(old);
        loader.ActivateLoadedLevel("USER_SCREEN", old);   // nothing preloaded: ignored
        loader.PreLoadLevel("USER_SCREEN");
        // Preloading alone loads no level.
        Assert.Equal("", Application.loadedLevelName);
        // Activation loads the preloaded scene and reports full progress.
        loader.ActivateLoadedLevel("USER_SCREEN", old);
        Assert.Equal("USER_SCREEN", Application.loadedLevelName);
        Assert.Equal(1f, loader.AsyncLoadProgress());
        // The object passed to activation survives 0.95 s despite DontDestroyOnLoad, and is gone
        // by 1.05 s.
        UnityHost.StepSeconds(0.95f);
        Assert.True(old != null);
        UnityHost.StepSeconds(0.1f);
        Assert.True(old == null);
        // With Pack1.unity3d under streaming, the request for X succeeds. After that file is
        // deleted, the same request logs exactly one couldn't-open line.
        File.WriteAllBytes(Path.Combine(Data, "streaming", "Pack1.unity3d"), new byte[0]);
        Assert.True(loader.LoadAssetBundle("X"));
        UnityHost.Step(3);
        File.Delete(Path.Combine(Data, "streaming", "Pack1.unity3d"));
        loader.LoadAssetBundle("X");
        UnityHost.Step(3);
        Assert.Single(UnityHost.Log, l => l.StartsWith("Log: Couldn't open file"));
    }

    [Fact]
    public void ScreenFaderDarkensAtItsSpeedAndStaysWithin0And1()
    {
        mtaFader f = null;
        UnityHost.Build(() => (f = new GameObject("FADER").AddComponent<mtaFader>()).FadeOutTexture = new Texture2D(1, 1));
        UnityHost.Step();
        // The overlay is fully transparent before any unload.
        Assert.Equal(0f, GUI.color.a);
        Assert.Equal(0.8f, f.OnMetaLevelUnLoad());
        // After 30 frames alpha is 0.4 at GUI depth 1000. Sixty more frames would overshoot, but
        // alpha is held at 1. OnMetaLevelLoad reverses the direction: 30 frames bring it back down
        // to 0.6.
        UnityHost.Step(30);
        Assert.Equal(0.4f, GUI.color.a, 4);
        Assert.Equal(1000, GUI.depth);
        UnityHost.Step(60);
        Assert.Equal(1f, GUI.color.a);
        f.OnMetaLevelLoad();
        UnityHost.Step(30);
        Assert.Equal(0.6f, GUI.color.a, 4);
    }

    [Fact]
    public void LocalizationTakesTheDeviceLanguageAndWarmsTheArialGlyphs()
    {
        var times = new Font("Times");
        // A German device language leaves subtitles and voice in English, and no glyphs are
        // requested from a font other than Arial.
        UnityHost.SetLanguage(SystemLanguage.German);
        var loc = mtaSingleton<mtaLocalization>.Instance;
        UnityHost.Step(20);
        Assert.True(loc.SubtitleLanguage == MetaLanguage.English && loc.VoiceLanguage == MetaLanguage.English);
        Assert.Empty(times.requestedCharacters);

        Restart();
        UnityHost.SetLanguage(SystemLanguage.French);
        var arial = new Font("Arial");
        loc = mtaSingleton<mtaLocalization>.Instance;
        loc.WithSubtitles = true;   // pushed in by a save: overwritten
        UnityHost.Step();
        Assert.True(loc.SubtitleLanguage == MetaLanguage.French && loc.VoiceLanguage == MetaLanguage.French);
        // The first frame also resets the options to subtitles off and voice on.
        Assert.True(!loc.WithSubtitles && loc.WithVoice);
        // Glyph warming takes one character on the first frame, then five per frame: 1 + 15 × 5 =
        // 76. The 77th and last character comes on the following frame, every glyph at size 29 and
        // normal style.
        Assert.Single(arial.requestedCharacters);
        UnityHost.Step(15);
        Assert.Equal(76, arial.requestedCharacters.Count);
        UnityHost.Step();
        Assert.Equal("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZâ0123456789!#$*`:;\"',.?/ ", string.Concat(arial.requestedCharacters.Select(r => r.characters)));
        Assert.All(arial.requestedCharacters, r => Assert.True(r.size == 29 && r.style == FontStyle.Normal));
    }

    [Fact]
    public void DebugHudShowsTheFrameRateThenPushedLines()
    {
        // With 0.25 s frames, the rate shows as 4.00.
        UnityHost.FrameTime = 0.25f;
        mtaDebugHud hud = null;
        UnityHost.Build(() =>
        {
            (hud = new GameObject("DEBUG_HUD").AddComponent<mtaDebugHud>()).tFPS = new GameObject("FPS").AddComponent<Text>();
            // A second hud with no text assigned must run without logging exceptions.
            new GameObject("HUD_WITHOUT_TEXT").AddComponent<mtaDebugHud>();
        });
        UnityHost.Step();
        Assert.True(string.IsNullOrEmpty(hud.tFPS.text));
        // A pushed line is shown under the FPS line for one frame, then dropped.
        hud.PushDebugInfo("EP 3");
        UnityHost.Step();
        Assert.Equal("FPS:4.00,\nEP 3", hud.tFPS.text);
        UnityHost.Step();
        Assert.Equal("FPS:4.00,", hud.tFPS.text);
        Assert.DoesNotContain(UnityHost.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void HeldFingerSlowsTheCreditsAndTheButtonReturnsToTheProfileScreen()
    {
        UnityHost.FrameTime = 0.02f;
        Register();
        mtaCredits c = null;
        UnityHost.Build(() => c = ProfileScenes.Credits());
        // Building the credits logs the view event.
        Assert.True(Logged("ANALYTICS View: Accueil::Credits"));
        c._CreditsAnim.Play("CREDITS");
        UnityHost.Step();
        // After ten frames with the finger held, the credits animator slows to about 0.349. One
        // frame after release, it is only slightly faster at about 0.375, so the speed eases back
        // rather than jumping.
        UnityHost.TouchDown(new Vector2(100, 100));
        UnityHost.Step(10);
        Assert.Equal(0.3487f, c._CreditsAnim.speed, 3);
        UnityHost.TouchUp();
        UnityHost.Step();
        Assert.Equal(0.3747f, c._CreditsAnim.speed, 3);
        var space = c.GetComponentInChildren<mtaSpaceGame>();
        space.EnabledGame = false;
        c._CreditsAnim.Play("FADE_OUT");
        UnityHost.TouchDown(new Vector2(100, 100));
        UnityHost.Step();   // outside the credits state the finger changes nothing
        Assert.True(space.EnabledGame);
        Assert.Equal(0.3747f, c._CreditsAnim.speed, 3);
        // A fresh touch-down re-enables the space game, but a finger kept down into the next frame
        // does not.
        space.EnabledGame = false;
        UnityHost.Step();
        Assert.False(space.EnabledGame);
        Click(c, "RETURN_BTN");
        // RETURN_BTN loads USER_SCREEN at once.
        Assert.Equal("USER_SCREEN", Application.loadedLevelName);
    }

    [Fact]
    public void HeldFingerPullsTheFloatingDogTowardIt()
    {
        UnityHost.FrameTime = 0.02f;
        mtaCredits c = null;
        UnityHost.Build(() => c = ProfileScenes.Credits());
        var space = c.GetComponentInChildren<mtaSpaceGame>();
        var dog = space.LeikaGO.GetComponent<Rigidbody2D>();
        UnityHost.Step();
        Assert.True(space.EnabledGame);
        UnityHost.TouchDown(new Vector2(742.4f, 691.2f));   // world (3, 4)
        UnityHost.Step(3);
        UnityHost.TouchUp();
        UnityHost.Step();
        // The dog starts at the origin, so the direction to (3, 4) is (0.6, 0.8). Three held
        // frames at 0.02 s each give that direction × 3 × 0.02 with a negative spin, so the pull
        // adds direction × frame time on each frame.
        Assert.True(dog.velocity == new Vector2(0.6f, 0.8f) * 3 * 0.02f && dog.angularVelocity < 0);
        space.EnabledGame = false;
        dog.velocity = Vector2.zero;
        UnityHost.TouchDown(new Vector2(742.4f, 691.2f));
        UnityHost.Step(3);
        // With the game disabled, a held finger moves nothing.
        Assert.Equal(Vector2.zero, dog.velocity);
    }

    [Fact]
    public void DogStartsFromItsDepartAndIsPushedWhenSlowAtMostEvery4Seconds()
    {
        UnityHost.FrameTime = 0.02f;
        cyrodor_Laika dog = null;
        UnityHost.Build(() => dog = Laika());
        var rb = dog.GetComponent<Rigidbody2D>();
        UnityHost.Step();   // (1, 0.5) x 25 over one fixed step of 0.02 s
        Assert.True(rb.velocity == new Vector2(0.5f, 0.25f) && rb.angularVelocity < 0);
        // The dog starts within 0.02 units of its depart point.
        Assert.True((dog.transform.position - new Vector3(2, 1, 0)).magnitude < 0.02f);
        rb.velocity = new Vector2(2, 0);   // sqrMagnitude 4: no push
        UnityHost.StepSeconds(4.2f);
        Assert.Equal(new Vector2(2, 0), rb.velocity);
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;
        // Once the dog is stopped, a push comes within two frames.
        UnityHost.Step(2);
        Assert.True(rb.velocity != Vector2.zero && rb.angularVelocity < 0);
        rb.velocity = Vector2.zero;
        // After a push, the next one is at least 4 s later: there is still none at 3.9 s, and one
        // has come by 4.1 s.
        UnityHost.StepSeconds(3.9f);
        Assert.Equal(Vector2.zero, rb.velocity);
        UnityHost.StepSeconds(0.2f);
        Assert.True(rb.velocity != Vector2.zero);
    }

    [Fact]
    public void TrophyRoomUnlocksPeriodsPlaysATappedCinemagraphAndFadesBack()
    {
        Register();
        // Only period 0 is unlocked, so only the first cinemagraph gets UNLOCK.
        mtaSingleton<mtaGameManager>.Instance.PeriodProgression[0] = true;
        mtaTrophyScreen t = null;
        UnityHost.Build(() => t = Trophy());
        UnityHost.Step();
        Assert.Equal(new[] { true, false, false, false, false, false }, t._CinemaGraphAns.Select(a => a.GetBool("UNLOCK")));
        var cine = t._CinemaGraphAns[0];
        UnityHost.Tap(new Vector2(512, 184));   // the frame, without an Animator: ignored
        Assert.DoesNotContain(UnityHost.Log, l => l.Contains("ClickAction"));
        // This tap hits CINEGRAPH_0, in front of the camera, and sets ON_TAP.
        UnityHost.Tap(new Vector2(512, 384));
        Assert.True(cine.GetBool("ON_TAP"));
        UnityHost.StepSeconds(0.6f);
        UnityHost.Tap(new Vector2(512, 384));   // stops it; the tap itself, while playing, is ignored
        Assert.False(cine.GetBool("ON_TAP"));
        UnityHost.StepSeconds(0.6f);
        // After another 0.6 s, a tap starts it again.
        UnityHost.Tap(new Vector2(512, 384));
        Assert.True(cine.GetBool("ON_TAP"));
        Click(t, "BACK_BTN");
        // Back logs that audio is stopped and the level quit, and starts the fade out. The wait
        // screen loads once the fader is black.
        Assert.True(Logged("GameManager: stop audio, quit level") && t._Fader.GetBool("ON_FADE_OUT"));
        t._Fader.Play("FADER_BLACK");
        UnityHost.Step();
        Assert.Equal("META_WAIT_SCREEN", Application.loadedLevelName);
    }

    [Fact]
    public void TutorialStepsOnClicksAndHandsOverAfterTheLast()
    {
        mtaTuto t = null;
        UnityHost.Build(() => t = Tuto());
        UnityHost.Step();
        Click(t, "EXIT_BTN");
        // The first click sets ON_TAP_0.
        Assert.True(t._TutoAnimator.GetBool("ON_TAP_0"));
        UnityHost.StepSeconds(1);
        Click(t, "EXIT_BTN");   // within _ClickWaitTime: no step, but counted
        UnityHost.StepSeconds(1.5f);
        Click(t, "EXIT_BTN");
        // The click ignored within the wait still counted, so the third click 2.5 s after the
        // first sets ON_TAP_2, and ON_TAP_1 is never set.
        Assert.True(!t._TutoAnimator.GetBool("ON_TAP_1") && t._TutoAnimator.GetBool("ON_TAP_2"));
        // That was the last of the three clicks: the master animator gets ON_OUT, while the
        // tutorial object stays active during this frame.
        Assert.True(t._MasterAnimator.GetBool("ON_OUT") && t.gameObject.activeSelf);
        UnityHost.Step();
        // The tutorial object is inactive on the next frame.
        Assert.False(t.gameObject.activeSelf);
    }
}
