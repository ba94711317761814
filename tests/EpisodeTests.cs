/*
 * Exercises the episode flow. A stitcher built by Episode over named plans loads them in order.
 * Each plan's timer drives its main animator through named states. Interactions inside a plan
 * record completion into the player's saved episode. The HUD takes its button alphas from the
 * stitcher and forwards navigation, pause, menu and language clicks. Tests set up a game, a menu
 * or a lone plan timer and declare plans. They then advance frames with UnityHost.Step or
 * StepSeconds and check animator state hashes, flags, log lines and saved data. Where a test calls
 * Restart, it builds its second case again from scratch.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Ep;
using LS = cyrodorC_PlanStitcher.eLoadingStatus;

public class EpisodeTests : WorldTest
{
    /// <summary>
    /// Produces the same full-path hash that Animator reports as nameHash, so expected states can
    /// be compared with State below.
    /// </summary>
    static int H(string state) => Animator.StringToHash("Base Layer." + state);
    /// <summary>
    /// Float comparer with a 1e-4 tolerance, used to compare alpha arrays whose expected values are
    /// products of sixths.
    /// </summary>
    static readonly System.Func<float, float, bool> Near = (x, y) => Mathf.Abs(x - y) < 1e-4f;
    /// <summary>
    /// Reads the nameHash of layer 0's current state on the component's Animator.
    /// </summary>
    static int State(Component c) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash;

    [Fact]
    public void PlanChainStagesTheNextPlanAndSwapsItInAtTheEnd()
    {
        // Both plans are declared before the episode is built over them. One step then brings the
        // first plan into its first state S0.
        Game(); Plan("EP_P01"); Plan("EP_P02");
        var s = Episode(null, "EP_P01", "EP_P02");
        UnityHost.Step();
        var p1 = GameObject.Find("T0/EP_P01");
        Assert.Equal(H("S0"), State(p1.transform));
        // Two more steps stage the next plan under the second scene's PlanTransform, keep it
        // inactive, and return the loading status to Disabled.
        UnityHost.Step(2);
        var t1 = s._SceneList[1].PlanTransform;
        Assert.Equal((LS.Disabled, "EP_P02", false), (s.LoadingStatus, t1.GetChild(0).name, t1.gameObject.activeSelf));
        // At END the first plan is deactivated and the staged plan activated. The new timer is the
        // staged child itself, and it starts in S0.
        Go("END", 2);
        Assert.Equal((false, true, H("S0")), (p1.activeSelf, t1.gameObject.activeSelf, State(Timer)));
        Assert.Same(t1.GetChild(0).gameObject, Timer.gameObject);
        // The ended plan is destroyed two seconds later. Unity's overloaded == makes a destroyed
        // object equal null, so Assert.True is used here rather than Assert.Null.
        UnityHost.StepSeconds(2);
        Assert.True(p1 == null);
        // A scene whose root is not named as the scene: not found, retried every frame.
        Restart(); Game(); Plan("X"); UnityHost.RegisterScene("EP_P01", () => Application.LoadLevelAdditive("X"));
        Episode(null, "EP_P01");
        UnityHost.Step(2);
        // Two steps give exactly two NOT FOUND lines, one per frame, which shows the lookup is
        // retried rather than abandoned.
        Assert.Equal(2, UnityHost.Log.FindAll(l => l.EndsWith("Transform NOT FOUND!")).Count);
        // Renaming the root to the scene's name lets the next frame's retry find it, and a timer
        // becomes available.
        GameObject.Find("X").name = "EP_P01";
        UnityHost.Step();
        Assert.NotNull(GM.CurrentPlanStitcher.GetCurrentPlanTimer());
    }

    [Fact]
    public void PreviousReplaysTheCurrentPlanFromItsFirstState()
    {
        Game(); Plan("EP_P01"); Plan("EP_P02", true, 0, "INT"); Plan("EP_P03");
        var s = Episode(null, "EP_P01", "EP_P02", "EP_P03");
        // old is EP_P02's timer while it sits in INT, so PREV has an interaction's turn to go back
        // from.
        UnityHost.Step(3); Go("END", 2); Go("INT");
        var old = Timer;
        // PREV turns the stitcher backward and starts the old plan's ending.
        Click("PREV");
        Assert.Equal((false, true), (s.Forward(), old.IsEnding));
        UnityHost.Step();
        Click("PREV");   // no interaction is current while going back: no second fade
        // Once the fader is in its black state, the old plan has ended and all three of its button
        // alphas are zero.
        Hud._Fader.Play("FADER_BLACK");
        UnityHost.Step();
        Assert.Equal((true, 0f, 0f, 0f), (old.HasEnded, old.NextButtonAlpha, old.PrevButtonAlpha, old.HintButtonAlpha));
        UnityHost.Step();
        // The replay is a fresh EP_P02 under the same PlanTransform, in S0, with the stitcher
        // forward again. IsFirstScene is false because EP_P02 is the second scene.
        Assert.Equal((false, true, H("S0")), (old.gameObject.activeSelf, s.Forward(), State(Timer)));
        Assert.Equal(("EP_P02", s._SceneList[1].PlanTransform, false), (Timer.name, Timer.transform.parent, s.IsFirstScene()));
        UnityHost.StepSeconds(2);
        Assert.True(old == null);
        // After the old plan is destroyed, the fader has returned to transparent.
        Assert.Equal(H("FADER_TRANSPARENT"), State(Hud._Fader));
        Go("INT"); Touch(Int(0)); Touch(Int(0));   // done: EP_P03 is staged, then back
        // Going back from the staged EP_P03 reactivates EP_P02 and empties the third scene's
        // PlanTransform.
        s.PreloadPrevious(); s.ActivatePrevious(); UnityHost.Step();
        Assert.Equal(("EP_P02", 0), (Timer.name, s._SceneList[2].PlanTransform.childCount));
    }

    [Fact]
    public void HudPreviousFadesToBlackAndReplaysThePlan()
    {
        One("INT");
        Click("PREV");   // no interaction has its turn: no fade
        Assert.False(Hud._Fader.GetBool("ON_FADE_OUT"));
        Go("INT");
        var old = Timer;
        Click("PREV");
        // The navigation tag names the episode, the interaction and the retour action.
        Assert.True(Sent("ClickNavigation: C::Episode_2::Interaction_1::retour"));
        Assert.Contains("Log: GameManager: stop audio, change of plan", UnityHost.Log);
        // Right after the click the fader is still transparent, with ON_FADE_OUT raised and
        // ON_FADE_IN lowered. The fade itself runs in the animator.
        Assert.Equal((H("FADER_TRANSPARENT"), true, false), (State(Hud._Fader), Hud._Fader.GetBool("ON_FADE_OUT"), Hud._Fader.GetBool("ON_FADE_IN")));
        UnityHost.Step(2);
        // Two steps later a new timer has replaced the old one, before the fade has finished.
        Assert.NotSame(old, Timer);
        Hud._Fader.Play("FADER_BLACK");
        UnityHost.Step();
        // One step after the black state, both fade bools are lowered and the fader is transparent
        // again.
        Assert.Equal((H("FADER_TRANSPARENT"), false, false), (State(Hud._Fader), Hud._Fader.GetBool("ON_FADE_OUT"), Hud._Fader.GetBool("ON_FADE_IN")));
    }

    [Fact]
    public void EpisodeEndSavesTheAchievementsAndGoesToTheWaitScreen()
    {
        var s = One("INT");
        // A player is added first so that the episode's end has data to save.
        GM.AddPlayer("Ana", 0, 0);
        Go("INT"); Touch(Int(0)); Touch(Int(0));
        Assert.True(s.GetPlayerEpisode().Achievement[0]);
        Go("END", 2);
        // After END the level is META_WAIT_SCREEN and the player counts one achieved interaction.
        Assert.Equal(("META_WAIT_SCREEN", 1), (Application.loadedLevelName, GM.GetPlayerData().NbAchievedInteractions));
        // The stitcher is destroyed, so s compares equal to null through Unity's overloaded ==.
        Assert.True(s == null && GM.CurrentPlanStitcher == null && GM.CurrentInteraction == null);
        // The last field of the player0 string follows the achieved count of 1.
        Assert.Equal("Ana;0;1", PlayerPrefs.GetString("player0"));
        Assert.True(mtaPlayerData.Load("Ana").FindEpisode(2).Achievement[0]);
        // Without player data nothing is saved; the level still changes.
        System.IO.File.Delete(Data + "/Ana.mta");
        Restart(); Game(false); Plan("EP_P01"); Episode(null, "EP_P01");
        UnityHost.Step(2); Go("END", 2);
        Assert.Equal(("META_WAIT_SCREEN", false), (Application.loadedLevelName, System.IO.File.Exists(Data + "/Ana.mta")));
    }

    [Fact]
    public void MusicFollowsTheCurrentPlansProgression()
    {
        Game(); Plan("EP_P01", false, 0.3f); Plan("EP_P02", false, 0.8f);
        // The setup callback gives the stitcher's object an emitter that does not start on awake,
        // and an event player whose first parameter is Progression.
        var s = Episode(g =>
        {
            var e = g.AddComponent<FMOD_StudioEventEmitter>(); e.asset = new FMODAsset(); e.startEventOnAwake = false;
            g.AddComponent<cyrodorFMODEventPlayer>()._FirstVariableName = "Progression";
        }, "EP_P01", "EP_P02");
        UnityHost.Step();
        var evt = FMOD_StudioSystem.instance.Events[0];
        // After one step the event has started once, and Progression holds the first plan's 0.3.
        Assert.Equal((true, 1, 0.3f), (evt.IsPlaying, evt.StartCount, evt.Parameters["Progression"].value));
        UnityHost.Step(2); Go("END");
        // At END the player still holds 0.3. The next plan's 0.8 reaches the event one step later.
        Assert.Equal(0.3f, s.GetComponent<cyrodorFMODEventPlayer>()._FirstVariableValue);
        UnityHost.Step();
        Assert.Equal(0.8f, evt.Parameters["Progression"].value);
    }

    [Fact]
    public void NextStateHoldsThePlanUntilGotoNext()
    {
        One("NEXT");
        // In LIN, INT and NWI, a NEXT click neither raises ON_NEXT nor puts slot 0 into linear
        // mode.
        foreach (var st in new[] { "LIN", "INT", "NWI" })
        {
            Go(st); Click("NEXT");
            Assert.False(Timer.MainAnimator.GetBool("ON_NEXT") || Int(0).IsInLinearMode);
        }
        Go("NEXT");
        Assert.True(Timer.IsCurrentStateNext());
        // The animator is disabled first to show that GotoNext re-enables it, besides raising
        // ON_NEXT and switching the interaction to linear mode.
        Timer.MainAnimator.enabled = false;
        GM.CurrentPlanStitcher.GotoNext();
        Assert.True(Timer.MainAnimator.enabled && Timer.MainAnimator.GetBool("ON_NEXT") && Int(0).IsInLinearMode);
        // A state outside the known list still counts as a Next state and keeps ON_NEXT raised.
        // Moving to LIN clears it.
        Go("UNLISTED");
        Assert.True(Timer.IsCurrentStateNext() && Timer.MainAnimator.GetBool("ON_NEXT"));
        Go("LIN");
        Assert.False(Timer.MainAnimator.GetBool("ON_NEXT"));
    }

    [Fact]
    public void ButtonAlphasFadeInAndOutWithTheState()
    {
        One("NEXT", "INT");
        // Raising the minimum to five touches keeps the single touch made here far from completing
        // the interaction.
        Int(0)._MinimumInteractionsCount = 5;
        Touch(Int(0));
        Go("NEXT");
        // The expected values assume each alpha moves a sixth of the way toward its target per
        // state. From 0, a = 1/6 ≈ 0.1667 and b = a + (1 − a)/6 = 11/36 ≈ 0.3056. In INT, Next
        // falls to a·5/6 while Previous and Hint rise to b. In LIN all three shrink by another
        // factor of 5/6.
        float a = Mathf.Lerp(0, 1, 1 / 6f), b = a + (1 - a) / 6;
        Assert.Equal(new[] { a, a, a }, new[] { Timer.NextButtonAlpha, Timer.PrevButtonAlpha, Timer.HintButtonAlpha }, Near);
        Go("INT");   // progression 0 under 0.5: Previous stays
        Assert.Equal(new[] { a * 5 / 6, b, b }, new[] { Timer.NextButtonAlpha, Timer.PrevButtonAlpha, Timer.HintButtonAlpha }, Near);
        Go("LIN");   // no interaction's turn: all fade out
        Assert.Equal(new[] { a * 25 / 36, b * 5 / 6, b * 5 / 6 }, new[] { Timer.NextButtonAlpha, Timer.PrevButtonAlpha, Timer.HintButtonAlpha }, Near);
        // No stitcher registered: play counts as forward, so the hint shows.
        Restart();
        var t = Trailer("NEXT");
        t.MainAnimator.Play("NEXT"); UnityHost.Step();
        // In NEXT, one step lifts the hint alpha to a, the same first sixth as in the episode
        // case.
        Assert.Equal(a, t.HintButtonAlpha, 4);
    }

    [Fact]
    public void CompletedInteractionIsRecordedAndExitsThePlan()
    {
        var s = One("INT", "INT");
        Go("INT");
        // While the plan is in INT, slot 0 is the game's current interaction.
        Assert.Same(Int(0), GM.CurrentInteraction);
        // Two touches complete it: achievement 0 is set, ON_EXIT is raised, and an analytics line
        // is sent.
        Touch(Int(0)); Touch(Int(0));
        Assert.True(s.GetPlayerEpisode().Achievement[0] && Timer.MainAnimator.GetBool("ON_EXIT"));
        Assert.True(Sent("Interaction: INT0::Interaction_1"));
        Go("LIN");
        // Leaving INT for LIN clears the current interaction.
        Assert.Null(GM.CurrentInteraction);
        // Without a stitcher the achievement is skipped and the plan still exits.
        Restart();
        var t = Trailer("INT");
        t.MainAnimator.Play("INT");
        Touch(t.Interactions()[0]); Touch(t.Interactions()[0]);
        Assert.True(t.MainAnimator.GetBool("ON_EXIT"));
    }

    [Fact]
    public void PlanReportsItsBeginningAndItsEnd()
    {
        Game(); Plan("EP_P01", true); Plan("EP_P02", true);
        Episode(null, "EP_P01", "EP_P02");
        // Two steps in, the plan is beginning but has not yet begun. Half a second later it has
        // begun.
        UnityHost.Step(2);
        var t = Timer;
        Assert.Equal((true, false), (t.IsBeginning, t.HasBegun));
        UnityHost.StepSeconds(0.5f);
        Assert.True(t.HasBegun);
        Go("END", 2);
        // At END the plan is ending and still current. Half a second later it has ended and EP_P02
        // has taken over.
        Assert.Equal((true, false, t), (t.IsEnding, t.HasEnded, Timer));
        UnityHost.StepSeconds(0.5f);
        Assert.Equal((true, true, "EP_P02"), (t.IsEnding, t.HasEnded, Timer.name));
        // No last state name: reported, and play goes on with the hash of "Base Layer.".
        cyrodorC_PlanTimer x = null;
        UnityHost.Build(() =>
        {
            var g = new GameObject("X", typeof(Animator));
            // An empty _lastStateName is reported as an error while the object is built.
            x = g.AddComponent<cyrodorC_PlanTimer>(); x._firstStateName = "S0"; x._lastStateName = ""; x._lstStateInfos = new();
        });
        Assert.Contains("Error: X: Please specify the Last State Name", UnityHost.Log);
        // Playing the bare layer prefix puts the animator in the state whose hash the empty name
        // produces, and x then reports ending.
        x.MainAnimator.Play("Base Layer."); UnityHost.Step();
        Assert.True(x.IsEnding);
    }

    [Fact]
    public void ForceFirstStateRestartsThePlanAndItsSubStates()
    {
        var t = Trailer();
        // Thirty steps in NEXT advance normalizedTime, so the reset to 0 is observable.
        t.MainAnimator.Play("NEXT"); UnityHost.Step(30);
        t.ForceFirstState();
        Assert.Equal((H("S0"), 0f, false), (State(t), t.MainAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime, t.IsCurrentStateNext()));
        var c = new[] { new GameObject("A", typeof(Animator)), new GameObject("B", typeof(Animator)) };
        foreach (var g in c) g.transform.parent = t.transform;
        // With true, every child animator object is switched off for one frame and back on the
        // next, while the plan itself stays active.
        t.ForceFirstState(true);
        UnityHost.Step();
        Assert.Equal((false, false, true), (c[0].activeSelf, c[1].activeSelf, t.gameObject.activeSelf));
        UnityHost.Step();
        Assert.True(c[0].activeSelf && c[1].activeSelf);
    }

    [Fact]
    public void InteractionRegistersInItsSlotAndHasItsTurnInItsState()
    {
        var t = Trailer(null, "INT");
        // Index 1 is the interaction given the INT state. It has its turn only while the main
        // animator is in INT.
        var i = t.Interactions()[1];
        Assert.False(i.IsInteractionComplete || i.IsInLinearMode || i.IsMyTurn());
        t.MainAnimator.Play("INT");
        Assert.True(i.IsMyTurn());
        t.MainAnimator.Play("LIN");
        Assert.False(i.IsMyTurn());
        // An execution order of -1 is rejected during build, and the error is the only log line.
        UnityHost.Build(() => Interaction(new GameObject("U"), t, -1, "X"));
        Assert.Equal(new[] { "Error: UThe EXECUTION ORDER must be 1, 2 or 3" }, UnityHost.Log);
    }

    [Fact]
    public void NextInANextStatePutsTheInteractionInLinearMode()
    {
        Game(); Plan("EP_P01", false, 0, "NEXT"); Plan("EP_P02");
        var s = Episode(null, "EP_P01", "EP_P02");
        UnityHost.Step(2);
        // A NEXT click in LIN queries nothing. In the NEXT state, the same click puts slot 0 into
        // linear mode and queries it without completing it.
        Go("LIN"); Click("NEXT"); UnityHost.Step();
        Assert.False(Int(0).Queried());
        Go("NEXT"); Click("NEXT"); UnityHost.Step();
        Assert.Equal((true, true, false), (Int(0).IsInLinearMode, Int(0).Queried(), Int(0).IsInteractionComplete));
        // Passing the interaction stages nothing and records no achievement.
        Assert.Equal((LS.Disabled, false), (s.LoadingStatus, s.GetPlayerEpisode().Achievement[0]));
    }

    [Fact]
    public void AlreadyInteractedReadsTheSavedEpisode()
    {
        Game();
        // Episode 2's saved achievement 1 is set before the plan exists, and slot 1 reads it as
        // already done.
        GM.GetPlayerData().GetEpisode(2, eEpisodePeriod.Lot1).Achievement[1] = true;
        Plan("EP_P01", false, 0, null, "INT"); Episode(null, "EP_P01");
        UnityHost.Step();
        Assert.True(Int(1).AlreadyInteracted());
    }

    [Fact]
    public void InteractionCompletesAndBoolIsSetAfterTheirDelays()
    {
        var t = Trailer("INT");
        var i = (mtaC_DummyInteraction)t.Interactions()[0];
        i._WaitForExit = 2; i._MinimumInteractionsCount = 1;
        var sm = new GameObject("SM").AddComponent<Animator>();
        // The private coroutine is started by reflection on a separate animator so that its delay
        // is tested alone. ON_INT is false at 0.9 s and true at 1.0 s.
        var m = typeof(mtaVC_Interaction).GetMethod("ThrowDelayedBoolParameterToStateMachine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        i.StartCoroutine((System.Collections.IEnumerator)m.Invoke(i, new object[] { sm, "ON_INT", true, 1f }));
        t.MainAnimator.Play("INT");
        // With one required touch and _WaitForExit 2, completion lands 2 s after the touch. It is
        // still false at 1.9 s and true at 2.0 s, with ON_EXIT raised.
        Touch(i);
        UnityHost.StepSeconds(0.9f);
        Assert.False(sm.GetBool("ON_INT"));
        UnityHost.StepSeconds(0.1f);
        Assert.True(sm.GetBool("ON_INT"));
        UnityHost.StepSeconds(0.9f);
        Assert.False(i.IsInteractionComplete);
        UnityHost.StepSeconds(0.1f);
        Assert.True(i.IsInteractionComplete && i.Queried() && t.MainAnimator.GetBool("ON_EXIT"));
    }

    [Fact]
    public void HudNextGoesOnFromANextState()
    {
        One("NEXT", "INT");
        Go("INT"); Click("NEXT");
        Assert.True(Sent("ClickNavigation: C::Episode_2::Interaction_2::passer"));
        Assert.False(Timer.MainAnimator.GetBool("ON_NEXT"));
        Go("NEXT"); Click("NEXT");
        Assert.True(Timer.MainAnimator.GetBool("ON_NEXT") && Int(0).IsInLinearMode);
        // In the menu no plan exists, and a NEXT click must not throw.
        Restart(); Menu(); Click("NEXT");
        Assert.False(Threw);
    }

    [Fact]
    public void HudHintShowsTheHintAndLocksTheButtonWhileItShows()
    {
        One("INT");
        var b = Hud._HintBtnImage.GetComponent<UnityEngine.UI.Button>();
        Click("HINT");   // no current interaction: nothing attached
        Assert.True(GM.HintingActive && b.interactable);
        Go("INT"); Click("HINT");
        // The tap-hint icon shows and the button locks. Hiding the icon unlocks the button one
        // step later.
        var icon = Hud._HintingIcons[(int)eInteractionType.TapHint];
        Assert.Equal((true, false), (icon.activeSelf, b.interactable));
        UnityHost.Step();
        Assert.False(b.interactable);
        icon.SetActive(false); UnityHost.Step();
        Assert.True(b.interactable);
    }

    [Fact]
    public void HudSkipToLastJumpsToTheClosingState()
    {
        Game(); Plan("EP_P01"); Plan("EP_P02");
        Episode(null, "EP_P01", "EP_P02");
        UnityHost.Step(3);
        var t = Timer;
        // SKIP puts the animator in END within the click itself. The plan is ending one step
        // later, and EP_P02 takes over on the following step.
        Click("SKIP");
        Assert.Equal(("Log: Clicked Skip To Last", H("END")), (UnityHost.Log[^1], State(t)));
        UnityHost.Step();
        Assert.True(t.IsEnding);
        UnityHost.Step();
        Assert.Equal("EP_P02", Timer.name);
    }

    [Fact]
    public void HudMenuSavesAndLeavesThroughTheWaitScreen()
    {
        One();
        GM.AddPlayer("Ana", 0, 0);
        Click("PAUSE"); Click("MENU");
        // Leaving from pause restores timeScale to 1 and starts the fade-out. The player is saved
        // to PlayerPrefs and to an .mta file at once.
        Assert.Equal((1f, true, "Ana;0;0"), (Time.timeScale, Hud._Fader.GetBool("ON_FADE_OUT"), PlayerPrefs.GetString("player0")));
        Assert.True(System.IO.File.Exists(Data + "/Ana.mta"));
        Assert.Contains("Log: GameManager: stop audio, quit level", UnityHost.Log);
        UnityHost.Step();
        // Once the fader is black, the wait screen loads. Two steps later it moves on to MENU.
        Hud._Fader.Play("FADER_BLACK"); UnityHost.Step();
        Assert.Equal("META_WAIT_SCREEN", Application.loadedLevelName);
        UnityHost.Step(2);
        Assert.Equal("MENU", Application.loadedLevelName);
        // Without a stitcher the save and the scene change still happen.
        System.IO.File.Delete(Data + "/Ana.mta");
        Restart(); Menu(); Click("MENU");
        Hud._Fader.Play("FADER_BLACK"); UnityHost.Step();
        Assert.Equal(("META_WAIT_SCREEN", true), (Application.loadedLevelName, System.IO.File.Exists(Data + "/Ana.mta")));
    }

    [Fact]
    public void HudUserLeavesForTheProfileScreen()
    {
        Menu();
        Click("PAUSE"); Click("USER");
        // Leaving for the profile screen clears the current player data before the fade.
        Assert.Equal((null, true), (GM.GetPlayerData(), Hud._Fader.GetBool("ON_FADE_OUT")));
        Hud._Fader.Play("FADER_BLACK"); UnityHost.Step();
        Assert.Equal(("USER_SCREEN", 1f), (Application.loadedLevelName, Time.timeScale));
    }

    [Fact]
    public void HudTrophyLeavesForTheTrophyRoom()
    {
        Menu();
        // In the menu, the trophy element shows, the map element is hidden, and nothing has
        // thrown.
        Assert.Equal((true, false, false), (Hud._Trophee.activeSelf, Hud._Carte.activeSelf, Threw));
        Click("PAUSE"); Click("TROPHEE");
        Assert.Contains("Log: GameManager: stop audio, quit level", UnityHost.Log);
        Hud._Fader.Play("FADER_BLACK"); UnityHost.Step();
        Assert.Equal(("TROPHY_SCREEN", 1f), (Application.loadedLevelName, Time.timeScale));
    }

    [Fact]
    public void HudPausePausesAndOpensTheFlowerMenuThenResumes()
    {
        One();
        Click("PAUSE");
        // Pause stops time, opens the flower menu and disables the pause button.
        Assert.Equal((0f, true, true), (Time.timeScale, An("FLOWER").GetBool("ON_TAP"), An("PAUSE").GetBool("Disabled")));
        Click("MENU_VOIX");
        // A second pause with the voice submenu open resumes time and closes both the flower and
        // the voice submenu.
        Click("PAUSE");
        Assert.Equal((1f, false, true, true), (Time.timeScale, An("FLOWER").GetBool("ON_TAP"), An("PAUSE").GetBool("Normal"), An("PAUSE").GetBool("Disabled")));
        Assert.False(Hud._Voix.GetBool("ON_TAP"));
    }

    [Fact]
    public void HudSubtitleMenuSetsTheSubtitles()
    {
        One();
        var m = Hud._Soustitre;
        Loc.SubtitleLanguage = MetaLanguage.English;
        Assert.True(m.GetBool("btn_NONE"));
        Click("MENU_VOIX"); Click("MENU_SOUSTITRE");
        Assert.Equal((true, false), (m.GetBool("ON_TAP"), Hud._Voix.GetBool("ON_TAP")));
        // Choosing FR closes the subtitle submenu, lights only btn_FR, and turns French subtitles
        // on.
        Click("MENU_SOUSTITRE/btn_FR");
        Assert.Equal((false, true, false, false), (m.GetBool("ON_TAP"), m.GetBool("btn_FR"), m.GetBool("btn_NONE"), m.GetBool("btn_EN")));
        Assert.Equal((true, MetaLanguage.French), (Loc.WithSubtitles, Loc.SubtitleLanguage));
        Assert.True(Sent("ClickAction: Partie::Sous-titre::fr"));
    }

    [Fact]
    public void HudVoiceMenuSetsTheVoice()
    {
        One();
        var v = Hud._Voix;
        Assert.True(v.GetBool("btn_FR"));
        // Choosing NONE turns the voice off and records false. Choosing EN turns it back on in
        // English.
        Click("MENU_VOIX"); Click("MENU_VOIX/btn_NONE");
        Assert.Equal((true, false, false, false), (v.GetBool("btn_NONE"), v.GetBool("btn_FR"), v.GetBool("btn_EN"), Loc.WithVoice));
        Assert.True(Sent("ClickAction: Partie::Voix::false"));
        Click("MENU_VOIX"); Click("MENU_VOIX/btn_EN");
        Assert.Equal((true, true, MetaLanguage.English), (v.GetBool("btn_EN"), Loc.WithVoice, Loc.VoiceLanguage));
        Restart(); Menu(false);
        // In this menu setup btn_FR is not lit from the start.
        Assert.False(Hud._Voix.GetBool("btn_FR"));
    }

    [Fact]
    public void HudMusicButtonMutesTheMusic()
    {
        Menu();
        Click("MUSIC");
        Assert.True(Sent("ClickAction: Partie::Musique::False") && An("MUSIC").GetBool("ON_TAP") && GM.MusicMuted());
    }

    [Fact]
    public void HudButtonsTakeTheirAlphasFromTheStitcher()
    {
        Game(); Plan("EP_P01", false, 0, "NEXT");
        var s = Episode(null, "EP_P01");
        // Before any step the previous-button alpha is 0.
        Assert.Equal(0f, s.GetPrevBtnAlpha());
        UnityHost.Step();
        var h = Hud;
        // The HUD writes only the stitcher's alpha into the image colour, so the red channel
        // remains.
        Assert.Equal(new Color(1, 0, 0, 0), h._PreviousBtnImage.color);
        Go("NEXT", 3);
        // The alphas are read before the step and compared with the images after it.
        var want = new[] { s.GetNextBtnAlpha(), s.GetPrevBtnAlpha(), s.GetHintBtnAlpha() };
        UnityHost.Step();
        Assert.Equal(want, new[] { h._NextBtnImage.color.a, h._PreviousBtnImage.color.a, h._HintBtnImage.color.a });
        Assert.True(want[0] > 0);
    }

    [Fact]
    public void BadgeBarLightsTheEarnedBadges()
    {
        Game();
        var ep = GM.GetPlayerData().GetEpisode(2, eEpisodePeriod.Lot1);
        ep.Achievement[0] = ep.Achievement[2] = true;
        Plan("EP_P01"); Episode(null, "EP_P01");
        UnityHost.Step();
        var b = Badges;
        // Flags 0 and 2 give badges 0 and 2 enabled with score 1. Badge 1 stays disabled at 0.
        Assert.Equal((true, 1f, false, 0f, true, 1f), (b[0].GetBool("ENABLE"), b[0].GetFloat("SCORE"), b[1].GetBool("ENABLE"), b[1].GetFloat("SCORE"), b[2].GetBool("ENABLE"), b[2].GetFloat("SCORE")));
        // In no-UI mode no HUD exists and nothing throws.
        Restart(); Game(); GM.EnableNoUIMode = true; Plan("EP_P01"); Episode(null, "EP_P01");
        UnityHost.Step(2);
        Assert.True(Hud == null && !Threw);
    }

    [Fact]
    public void BadgeFillsAsTheInteractionProgresses()
    {
        One("INT", "NEXT");
        Touch(Int(0));
        var b = Badges;
        // Badge 0 is enabled on the sixth step in INT. One step later its score is Lerp(0, 0.5,
        // 5/60) ≈ 0.0417.
        Timer.MainAnimator.Play("INT"); UnityHost.Step(5);
        Assert.False(b[0].GetBool("ENABLE"));
        UnityHost.Step();
        Assert.True(b[0].GetBool("ENABLE"));
        UnityHost.Step();
        Assert.Equal(Mathf.Lerp(0, 0.5f, 5 / 60f), b[0].GetFloat("SCORE"), 4);
        Touch(Int(0)); Go("LIN");
        // Completing the interaction fills the badge to 1.
        Assert.Equal(1f, b[0].GetFloat("SCORE"));
        Go("NEXT", 8); Go("LIN");   // passed without interacting
        Assert.Equal((true, 0f), (b[1].GetBool("ENABLE"), b[1].GetFloat("SCORE")));
    }

    [Fact]
    public void GameIsAvailableWithExactlyThreeInteractionsDone()
    {
        Game(); Plan("EP_P01", false, 0, "INT", "INT"); Plan("EP_P02", false, 0, "INT");
        var s = Episode(null, "EP_P01", "EP_P02");
        UnityHost.Step(2);
        // Two interactions completed in EP_P01 still leave HaveAchieved at 0.
        Touch(Int(0)); Touch(Int(0)); Touch(Int(1)); Touch(Int(1));
        Assert.Equal(0, s.HaveAchieved());
        Go("END", 2); Touch(Int(0)); Touch(Int(0));
        // A third completion in EP_P02 makes it 1.
        Assert.Equal(1, s.HaveAchieved());
    }

    [Fact]
    public void EpisodeAndCompletedInteractionsAreRecorded()
    {
        One("INT");
        Assert.True(Sent("View: C::Episode_2") && Sent("Click: Carte::C"));
        Go("INT"); Touch(Int(0)); Touch(Int(0)); UnityHost.Step(2); Go("LIN");
        Assert.Equal(3, UnityHost.Log.FindAll(l => l == "Log: ANALYTICS Interaction: INT0::Interaction_1").Count);
    }

    [Fact]
    public void HudNavigationClicksAreRecorded()
    {
        One(null, "INT");
        Click("NEXT"); Click("PREV"); Click("HINT");   // no interaction has its turn
        Go("INT"); Click("NEXT"); Click("HINT"); Click("PREV"); Click("MENU");
        // The first setup's tags are collected before Restart, and the menu's tags are collected
        // after it.
        var tags = Pumped("ClickNavigation");
        Restart(); Menu(); Click("NEXT"); Click("PREV"); Click("HINT"); Click("TROPHEE"); Click("USER");
        // Clicks made when no interaction has its turn record nothing. In the menu, NEXT, PREV and
        // HINT record nothing, and only TROPHEE and USER add Carte tags.
        Assert.Equal(new[] { "Interaction_2::passer", "Interaction_2::aide", "Interaction_2::retour", "Menu" }.Select(t => "C::Episode_2::" + t)
            .Concat(new[] { "Carte:Trophees", "Carte::Charger_Partie" }), tags.Concat(Pumped("ClickNavigation")));
    }

    [Fact]
    public void HudSettingsAreRecorded()
    {
        Menu();
        // With ON_TAP already raised, the MUSIC click records True, the opposite of the default
        // case.
        An("MUSIC").SetBool("ON_TAP", true);
        Click("MUSIC"); Click("MENU_VOIX/btn_EN"); Click("MENU_SOUSTITRE/btn_NONE");
        Click("MENU_VOIX/btn_XX"); Click("SUBTITLES");
        Assert.True(Hud._Voix.GetBool("btn_XX"));
        // btn_XX lights on the voice animator, but neither it nor SUBTITLES adds a ClickAction, so
        // only three are recorded.
        Assert.Equal(new[] { "Partie::Musique::True", "Partie::Voix::en", "Partie::Sous-titre::false" }, Pumped("ClickAction"));
    }
}
