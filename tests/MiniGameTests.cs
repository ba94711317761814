/*
 * Tests several mini-games (a tournament with a bag toss and a horse race, a bird glide, a
 * monster, milking, rocks and cows, a moth scene, a globe and a cube) by building each scene
 * through MG helpers and driving it with UnityHost's simulated frames, taps, touches, keys and
 * button clicks. Each test creates its objects inside UnityHost.Build, advances time with Step or
 * StepSeconds, and then asserts on animator parameters and states, HUD texts, transforms and
 * physics values. Trigger wires an EasyTouch gesture on an object to a named message, and ET
 * shortens EasyTouchTrigger. Restart, Build, Trigger and Is come from the WorldTest base.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ET = EasyTouchTrigger;

public class MiniGameTests : WorldTest
{
    [Fact]
    public void TournamentRankingsScoreTheBagTossThenTheGeneralRanking()
    {
        // m is assigned inside the Build callback, so the test holds the component that was
        // created while the scene was built.
        cyrodor_EP10_GAMEPLAY m = null;
        UnityHost.Build(() => m = MG.Tourney());
        // One frame lets the scene's start-up code run before the first button is clicked.
        UnityHost.Step();
        MG.Click("LaunchEpreuve");
        // The two "Reussi" messages among the five throws produce the top row's 2 cibles in the
        // event ranking checked below.
        foreach (var msg in new[] { "Reussi", "Lancer", "Reussi", "Lancer", "Lancer" }) m.SendMessage(msg);
        // A little over six seconds lets the event close, which hides its gameplay object and
        // shows the event ranking.
        UnityHost.StepSeconds(6.1f);
        string n0 = m.adversaires[0].nom;
        Assert.False(m.Epreuves[2].gameplay.activeSelf);
        // The label number matches the array index: Epreuves[2] is titled "Epreuve 2", and the
        // race at Epreuves[3] later shows "Epreuve 3".
        Assert.Equal("Epreuve 2 - Classement", m.currentEpText.text);
        Assert.Equal("1. Maximus|2 cibles", MG.Row(m.classementEpreuveHUD, 0));
        // A row text uses the singular "cible" for a count of one and the plural for two.
        Assert.Equal("2. " + n0 + "|1 cible", MG.Row(m.classementEpreuveHUD, 1));
        Assert.True(m.classementEpreuveHUD.activeSelf);
        // Going to the general ranking replaces the event ranking HUD, and nextEpText names the
        // following event.
        MG.Click("GoToGeneral");
        Assert.False(m.classementEpreuveHUD.activeSelf);
        Assert.Equal("1. Maximus|8 pts", MG.Row(m.classementGenHUD, 0));
        Assert.Equal("2. " + n0 + "|5 pts", MG.Row(m.classementGenHUD, 1));
        Assert.Equal("Epreuve 3", m.nextEpText.text);
        Assert.True(m.classementGenHUD.activeSelf);
    }

    [Fact]
    public void TournamentStartsEachEventInTurn()
    {
        cyrodor_EP10_GAMEPLAY m = null;
        UnityHost.Build(() => m = MG.Tourney());
        UnityHost.Step();
        // Before any click, no event has its gameplay object or its HUD active.
        Assert.All(m.Epreuves, e => Assert.False(e.gameplay.activeSelf || e.hud.activeSelf));
        // The five opponents get five distinct names.
        Assert.Equal(5, new System.Collections.Generic.HashSet<string>(System.Array.ConvertAll(m.adversaires, a => a.nom)).Count);
        // Bags start without gravity; the bag-toss test shows the next bag gets gravity only after
        // the previous one is gone.
        Assert.All(m.Sacs_3, b => Assert.False(b.useGravity));
        Assert.False(m.jauge_4.gameObject.activeSelf);
        // The player's horse is named "5", while the riders are named "0" to "4", so a rider's
        // name can index adversaires.
        Assert.Equal("5", m.monCheval.name);
        Assert.Equal(Animator.StringToHash("Base Layer.START"), m.accueil.GetCurrentAnimatorStateInfo(0).nameHash);
        // MG.ToRace moves the tournament on to the horse race, which is Epreuves[3].
        MG.ToRace(m);
        Assert.False(m.classementGenHUD.activeSelf);
        Assert.True(m.Epreuves[3].gameplay.activeSelf);
        UnityHost.StepSeconds(2);
        Assert.True(m.HudEp4.GetBool("LAUNCH"));
        // Restart leaves the race and shows the HUD of the previous event, the bag toss, which
        // runs with a y gravity of -25.
        MG.Click("Restart");
        Assert.False(m.Epreuves[3].gameplay.activeSelf);
        Assert.True(m.Epreuves[2].hud.activeSelf);
        Assert.Equal(-25, Physics.gravity.y);
        // Going to the menu is only checked through the log line it writes.
        MG.Click("GoToMenu");
        Assert.Contains("Log: Go back to main menu", UnityHost.Log);
    }

    [Fact]
    public void TournamentHorseRaceIsTimedAndTheFirstArrivalWins()
    {
        cyrodor_EP10_GAMEPLAY m = null;
        UnityHost.Build(() => m = MG.Tourney());
        UnityHost.Step();
        MG.ToRace(m);
        UnityHost.StepSeconds(2);
        // Each of the five riders gets a different animator controller.
        Assert.Equal(5, new System.Collections.Generic.HashSet<object>(System.Array.ConvertAll(m.cavaliers_4, c => (object)c.runtimeAnimatorController)).Count);
        // Sorted, the rider names spell "01234", which is why a rider's name is parsed as an index
        // into adversaires further down.
        Assert.Equal("01234", string.Concat(System.Linq.Enumerable.OrderBy(System.Array.ConvertAll(m.cavaliers_4, c => c.name), n => n)));
        MG.Click("Go_4");
        Assert.True(m.jauge_4.gameObject.activeSelf && m.Clock4.gameObject.activeSelf);
        // Six runners, the five cavaliers_4 plus monCheval, and the player starts last.
        Assert.Equal("6e / 6", m.Class4.text);
        // A tap gives the gauge cursor an upward velocity.
        UnityHost.Tap(new Vector2(10, 10));
        Assert.True(m.jauge_4.cursor.GetComponent<Rigidbody2D>().velocity.y > 0);
        UnityHost.StepSeconds(6);
        // After six seconds of stepping the clock reads 06:00 and the race is already over.
        Assert.Equal("06:00", m.Clock4.text);
        Assert.True(m.monCheval.GetBool("OVER") && m.monCheval.GetBool("WIN"));
        Assert.True(m.HudEp4.GetBool("OVER") && m.HudEp4.GetBool("WIN"));
        // Riders finish too, but only the player's horse and HUD carry WIN.
        Assert.True(m.cavaliers_4[0].GetBool("OVER"));
        Assert.False(m.cavaliers_4[0].GetBool("WIN"));
        string n0 = m.adversaires[int.Parse(m.cavaliers_4[0].name)].nom;
        Assert.Equal("Epreuve 3 - Classement", m.currentEpText.text);
        // Both rows show 06:00; the player still ranks first and cavaliers_4[0] second.
        Assert.Equal(new[] { "1. Maximus|06:00", "2. " + n0 + "|06:00" }, new[] { MG.Row(m.classementEpreuveHUD, 0), MG.Row(m.classementEpreuveHUD, 1) });
        MG.Click("GoToGeneral");
        Assert.Equal("Epreuve 4", m.nextEpText.text);
        Assert.Equal("1. Maximus|13 pts", MG.Row(m.classementGenHUD, 0));
        // Launching the next event hides choix at once, and it shows again five seconds later.
        MG.Click("LaunchEpreuve");
        Assert.False(m.choix.activeSelf);
        UnityHost.StepSeconds(5);
        Assert.True(m.choix.activeSelf);
    }

    [Fact]
    public void BirdRoundShowsIntroAndRecordsThenChainsTheTrack()
    {
        // The stored game data "125$3" appears as the record "125 m" and "X 3", so the part before
        // the $ is the distance and the part after it is the tree count.
        MG.Player("125$3");
        cyrodor_EP05_GAMEPLAY m = null;
        UnityHost.Build(() => m = MG.Bird(30));
        UnityHost.Step();
        Assert.NotNull(GameObject.Find("META_HUD"));
        // 2D gravity stays at -9.81 on y.
        Assert.Equal(new Vector2(0, -9.81f), Physics2D.gravity);
        Assert.True(m.accueilTextes[0].activeSelf);
        // The intro text switches from the first entry to the second after 2.7 s; after a further
        // 4.8 s the bird's child animator is in BIRD_INTRO.
        UnityHost.StepSeconds(2.7f);
        Assert.True(m.accueilTextes[1].activeSelf && !m.accueilTextes[0].activeSelf);
        UnityHost.StepSeconds(2.7f + 2.1f);
        var bird = m.oiseau.transform.GetChild(0).GetComponent<Animator>();
        Assert.Equal(Animator.StringToHash("Base Layer.BIRD_INTRO"), bird.GetCurrentAnimatorStateInfo(0).nameHash);
        // Shortly after its intro the bird is placed at spawnPoint and moves right at 1.5 units
        // per second.
        UnityHost.StepSeconds(0.2f);
        Assert.Equal(m.spawnPoint.position, m.oiseau.transform.position);
        Assert.Equal("125 m|X 3", m.recordM.text + "|" + m.recordArbres.text);
        UnityHost.StepSeconds(1.5f);
        Assert.Equal(1.5f, m.oiseau.velocity.x);
        // Frames of 0.1 s make 22 s take 220 steps.
        UnityHost.FrameTime = 0.1f;
        UnityHost.StepSeconds(22);
        Assert.Equal("37 m", m.textDistance.text);   // speed × time, at any frame rate
        var xs = System.Linq.Enumerable.Select(m.decor.GetComponentsInChildren<cyrodor_EP05_GP_BRIQUE_DECOR>(), b => b.debut.position.x);
        // Three decor bricks begin 10 units apart, at -10, 0 and 10.
        Assert.Equal("-10 0 10", string.Join(" ", System.Linq.Enumerable.OrderBy(xs, x => x)));
    }

    [Fact]
    public void MonsterGoesToTheChosenTargetWhichThenDisappears()
    {
        MainTest1 mo = null; GameObject t1 = null, t2 = null;
        UnityHost.Build(() =>
        {
            // MG.Cam sets up the camera that MG.Px uses, so MG.Px(x, y) taps the world point (x,
            // y).
            MG.Cam();
            mo = MG.Add<MainTest1>("monstre", MG.Go("parent").transform);
            mo.gameObject.AddComponent<Animator>(); mo.gameObject.AddComponent<BoxCollider>();
            // A tap on the monster sends OnSelectMonster; a tap on a target sends OnChooseTarget
            // with the monster as the picked object.
            Trigger(mo.gameObject, ET.EventName.On_SimpleTap, "OnSelectMonster");
            foreach (var t in new[] { t1 = MG.Go("cible1", null, 4, 2), t2 = MG.Go("cible2", null, -3, -3) })
            { t.AddComponent<BoxCollider>(); Trigger(t, ET.EventName.On_SimpleTap, "OnChooseTarget", ET.ParameterKind.PickedObject, mo.gameObject); }
        });
        var an = mo.GetComponent<Animator>();
        UnityHost.Tap(MG.Px(0, 0));
        Assert.True(an.GetBool("isSelec"));
        UnityHost.Tap(MG.Px(4, 2));
        Assert.True(an.GetBool("Target"));
        // Rand is set to either 0 or 1 when a target is chosen.
        Assert.Contains(an.GetFloat("Rand"), new[] { 0f, 1f });
        // Once a target is chosen, a tap on the other target changes nothing: the monster's parent
        // ends at the first target's (4, 2), only that target is destroyed, and Target is cleared.
        UnityHost.Tap(MG.Px(-3, -3));
        UnityHost.StepSeconds(2);
        Assert.Equal(new Vector3(4, 2, 0), mo.transform.parent.position);
        Assert.True(t1 == null && t2 != null);
        Assert.False(an.GetBool("Target"));
    }

    [Fact]
    public void MilkingPullsTheNearestTeatJointDownOnly()
    {
        cyrodor_EP06_GAMEPLAY_PIS pis = null; Transform j1 = null;
        UnityHost.Build(() =>
        {
            MG.Cam();
            var root = MG.Add<cyrodor_EP06_GAMEPLAY>("GAMEPLAY").transform;
            // The teat sits at y -1 with a 1 by 4 collider, so a touch at y -0.9 lands on it and
            // is nearest to joint1.
            pis = MG.Add<cyrodor_EP06_GAMEPLAY_PIS>("pis", MG.Go("pis_parent", root).transform, 0, -1);
            pis.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
            pis.firstJoint = MG.Add<SpringJoint2D>("joint0", pis.transform);
            j1 = MG.Add<SpringJoint2D>("joint1", pis.transform, 0, -1).transform;
            MG.Add<SpringJoint2D>("joint2", pis.transform, 0, -3);
            Trigger(pis.gameObject, ET.EventName.On_DragStart, "OnDragStart", ET.ParameterKind.Gesture);
            Trigger(pis.gameObject, ET.EventName.On_Drag, "OnDrag", ET.ParameterKind.Gesture);
            Trigger(pis.gameObject, ET.EventName.On_DragEnd, "OnDragEnd");
        });
        UnityHost.TouchDown(MG.Px(0, -0.9f)); UnityHost.Step();
        // The joint follows finger moves, not the finger's position, and only downward: from -1.3
        // the finger rises to -0.9 and the joint stays at -1.3; the next -0.3 move to -1.2 takes
        // it to -1.6; the last -1.0 move shifts it only 0.25, to -1.85.
        float[] fingerY = { -1, -1.3f, -0.9f, -1.2f, -2.2f }, jointY = { -1, -1.3f, -1.3f, -1.6f, -1.85f };
        for (int i = 0; i < fingerY.Length; i++)
        {
            UnityHost.TouchMove(MG.Px(0, fingerY[i])); UnityHost.Step();
            Assert.Equal(jointY[i], j1.position.y, 3);
        }
    }

    [Fact]
    public void RocksClockFillsForAHundredSecondsThenEndsTheGame()
    {
        cyrodor_EP07_GAMEPLAY m = null;
        UnityHost.Build(() => m = MG.Rocks());
        // With frames of 0.1 s the clock reaches half full at 50 s, so it fills over 100 s.
        UnityHost.FrameTime = 0.1f;
        UnityHost.StepSeconds(50);
        Assert.Equal(0.5f, m.heure.fillAmount, 2);
        Assert.False(m.GameOverHUD.activeSelf);
        UnityHost.StepSeconds(51);
        // Once the game is over the clock shows empty again.
        Assert.True(m.GameOverHUD.activeSelf);
        Assert.Equal(0, m.heure.fillAmount);
        // Even with partie1A put back in IDLE, the state the other rock test selects from, taps on
        // a rock and on the cow change nothing after the game is over.
        m.partie1A.Play("IDLE");
        UnityHost.Tap(MG.Px(-3, 0));
        UnityHost.Tap(MG.Px(0, -3));
        Assert.False(m.rochers[0].rocher.GetComponent<Animator>().GetBool("ON_SELECT"));
        Assert.Equal(Vector2.zero, m.jauge2.cursor.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(0, m.heure.fillAmount);
    }

    [Fact]
    public void RocksAreSelectedPumpedAndUprootedOneAtATime()
    {
        cyrodor_EP07_GAMEPLAY m = null;
        UnityHost.Build(() => m = MG.Rocks());
        // After 2.6 s the rocks are idle.
        UnityHost.StepSeconds(2.6f);
        var r0 = m.rochers[0].rocher.GetComponent<Animator>();
        Assert.True(r0.GetBool("ON_IDLE"));
        // A rock is selected only while partie1A is in IDLE, so the tap on the second rock right
        // after the first is ignored.
        m.partie1A.Play("IDLE");
        UnityHost.Tap(MG.Px(-3, 0));
        UnityHost.Tap(MG.Px(3, 0));
        Assert.True(r0.GetBool("ON_SELECT") && m.rochers[0].jaugeAsso.gameObject.activeSelf && m.harnais.activeSelf);
        Assert.False(m.rochers[1].rocher.GetComponent<Animator>().GetBool("ON_SELECT"));
        // Rocher is 1 while rochers[0] is selected and returns to 0 once it is uprooted; the ox
        // moves to (-3, -1), just below the selected rock.
        Assert.Equal(1, m.partie1A.GetInteger("Rocher"));
        Assert.Equal(new Vector3(-3, -1, 0), m.boeuf1.transform.position);
        m.partie1A.Play("IDLE_Rocher");
        // In IDLE_Rocher, a tap on the selected rock starts ACTION, and ten frames later the
        // clip's normalized time equals the gauge's facteur plus one frame, so the gauge drives
        // how far the clip has played.
        UnityHost.Tap(MG.Px(-3, 0)); UnityHost.Step(10);
        var st = m.partie1A.GetCurrentAnimatorStateInfo(0);
        Assert.Equal(Animator.StringToHash("Base Layer.ACTION"), st.nameHash);
        Assert.True(m.rochers[0].jaugeAsso.facteur > 0);
        Assert.Equal(m.rochers[0].jaugeAsso.facteur + UnityHost.FrameTime, st.normalizedTime, 4);
        // Ending the gauge's trigger finishes the pull: DEPART plays, the rock hides, its field
        // shows and the harness goes away.
        m.rochers[0].jaugeAsso.SendMessage("OnTriggerEnd");
        Assert.Equal(Animator.StringToHash("Base Layer.DEPART"), m.partie1A.GetCurrentAnimatorStateInfo(0).nameHash);
        Assert.True(m.partie1A.GetInteger("Rocher") == 0 && !r0.gameObject.activeSelf && m.rochers[0].champsAsso.activeSelf && !m.harnais.activeSelf);
        m.partie1A.Play("IDLE");
        // Uprooting the second rock as well moves the camera animator to state "2".
        UnityHost.Tap(MG.Px(3, 0));
        m.rochers[1].jaugeAsso.SendMessage("OnTriggerEnd");
        Assert.Equal(Animator.StringToHash("Base Layer.2"), m.cameraA.GetCurrentAnimatorStateInfo(0).nameHash);
    }

    [Fact]
    public void BirdFlapsOnATapOnceLaunchedAndTheCameraFollows()
    {
        cyrodor_EP05_GAMEPLAY m = null;
        UnityHost.Build(() => m = MG.Bird());
        var app = m.oiseau.transform.GetChild(0).GetComponent<Animator>();
        UnityHost.StepSeconds(8);
        // After 8 s the first Fly click only launches the bird; App stays false and the bird
        // glides down slowly with a gravity scale of 0.005.
        MG.Click("Fly");
        Assert.False(app.GetBool("App"));
        UnityHost.StepSeconds(2);
        Assert.True(m.oiseau.velocity.y < -0.25f);
        Assert.Equal(0.005f, m.oiseau.gravityScale);
        // The second Fly click flaps: App turns on, and two frames later the gravity scale is 0.1
        // and the bird rises.
        MG.Click("Fly");
        Assert.True(app.GetBool("App"));
        UnityHost.Step(2);
        Assert.Equal(0.1f, m.oiseau.gravityScale);
        Assert.True(m.oiseau.velocity.y > 0);
        // The camera stays 3 units ahead of the bird on x.
        Assert.Equal(m.oiseau.transform.position.x + 3, m.myCamTr.position.x, 4);
        Assert.Equal("1 m", m.textDistance.text);
    }

    [Fact]
    public void BirdEatsFruitAndDropsOnATargetToGrowATree()
    {
        cyrodor_EP05_GAMEPLAY m = null;
        UnityHost.Build(() => m = MG.Bird());
        UnityHost.StepSeconds(9.2f);
        var c = m.rootMunitions.GetChild(0).gameObject;
        // A Chier click hides the first munition before any fruit has been eaten; the loop below
        // then waits until the bird has eaten a fruit, shown by a decor animator in MANGER.
        MG.Click("Chier");
        Assert.False(c.activeSelf);
        while (m.textMunitions.text != "X 1") UnityHost.Step();
        Assert.Contains(m.decor.GetComponentsInChildren<Animator>(), a => a.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer.MANGER"));
        // With one fruit, Chier shows the munition, drops the count to 0 and gives it a velocity
        // of -0.15 on x.
        MG.Click("Chier"); UnityHost.Step(2);
        Assert.True(c.activeSelf && m.textMunitions.text == "X 0");
        Assert.Equal(-0.15f, c.rigidbody2D.velocity.x, 3);
        while (m.textArbres.text != "X 1") UnityHost.Step();
        var tree = System.Array.Find(Object.FindObjectsOfType<Animator>(), a => a.GetBool("Pousse"));
        // The munition hides again once it has grown a tree under the object named "cible".
        Assert.True(!c.activeSelf && tree.transform.parent.name == "cible");
        while (m.textMunitions.text != "X 1") UnityHost.Step();
        // A second drop 200 frames later grows no tree; the munition is hidden and back at its
        // root's origin.
        MG.Click("Chier"); UnityHost.Step(200);
        Assert.True(!c.activeSelf && m.textArbres.text == "X 1" && c.transform.localPosition == Vector3.zero);
    }

    [Fact]
    public void BirdDiesOffTheBottomAndKeepsABetterRecord()
    {
        // The stored record is 10 m with no trees.
        MG.Player("10$0");
        cyrodor_EP05_GAMEPLAY m = null;
        UnityHost.Build(() => { m = MG.Bird(); m.myCamTr.camera.orthographicSize = 4.85f; });   // the glide leaves the bottom at 10 m
        var an = m.oiseau.transform.GetChild(0).GetComponent<Animator>();
        // Each munition is dropped as soon as one is eaten, until the bird's animator reports
        // DEAD.
        while (!an.GetBool("DEAD")) { UnityHost.Step(); if (m.textMunitions.text == "X 1") MG.Click("Chier"); }
        Assert.Equal("10 m|X 1", m.textDistance.text + "|" + m.textArbres.text);
        Assert.Contains(FMOD_StudioSystem.instance.OneShots, o => o.asset.path == "event:/meurt");
        // On death the one-shot "event:/meurt" plays, the gravity scale becomes 2, and two frames
        // later the bird moves up at between 6 and 6.5.
        Assert.Equal(2, m.oiseau.gravityScale);
        UnityHost.Step(2);
        Assert.InRange(m.oiseau.velocity.y, 6, 6.5f);
        // The same 10 m with one tree beats "10$0", so the saved data becomes "10$1".
        Assert.Equal("10$1", mtaSingleton<mtaGameManager>.Instance.GetPlayerData().GetGameData(0));
        UnityHost.StepSeconds(2);
        Assert.Equal("X 0", m.textArbres.text);
        UnityHost.StepSeconds(3.8f);
        // About six seconds after death the record texts show the new record and the distance
        // starts again from 0 m.
        Assert.Equal("10 m|X 1|0 m", m.recordM.text + "|" + m.recordArbres.text + "|" + m.textDistance.text);
        UnityHost.StepSeconds(2);
        Assert.Equal(1, UnityHost.Running(m));   // round 2 runs its own decor generator only
    }

    [Fact]
    public void RocksCowTapsKeepTheSecondGaugeInItsMiddleZone()
    {
        cyrodor_EP07_GAMEPLAY m = null;
        UnityHost.Build(() => m = MG.Rocks());
        var j = m.jauge2; var fg = j.FG_Sprite.GetChild(0).GetComponent<SpriteRenderer>();
        // One tap on the cow lifts the second gauge; the foreground's y scale follows the cursor's
        // local y, and it is green inside the zone.
        UnityHost.Tap(MG.Px(0, -3)); UnityHost.StepSeconds(0.5f);
        Assert.Equal(j.cursor.transform.localPosition.y, j.FG_Sprite.localScale.y, 3);
        Assert.Equal(Color.green, fg.color);
        UnityHost.StepSeconds(1.5f);
        // Left alone, the cursor sinks below 0.25 and turns white without a warning log.
        Assert.True(j.cursor.transform.position.y < 0.25f && fg.color == Color.white);
        Assert.DoesNotContain("Log: Ca va tomber", UnityHost.Log);
        // Five fast taps push the cursor above 0.55 and turn it red, with a warning log; staying
        // there for 4 s logs a falling bag.
        for (int i = 0; i < 5; i++) UnityHost.Tap(MG.Px(0, -3));
        UnityHost.StepSeconds(0.5f);
        Assert.True(j.cursor.transform.position.y > 0.55f && fg.color == Color.red);
        Assert.Contains("Log: Ca va tomber", UnityHost.Log);
        UnityHost.StepSeconds(4);
        Assert.Contains("Log: Un sac tombe", UnityHost.Log);
        while (j.cursor.transform.position.y > 0.45f) UnityHost.Step();   // back in the zone
        // Once the cursor is below 0.45 and the log is cleared, five seconds in the zone write
        // neither message.
        UnityHost.Log.Clear();
        UnityHost.StepSeconds(5);
        Assert.DoesNotContain("Log: Ca va tomber", UnityHost.Log);
        Assert.DoesNotContain("Log: Un sac tombe", UnityHost.Log);
    }

    [Fact]
    public void MothSceneWheelStopsTheFactoryAndTheMothReachesItsPartner()
    {
        // The same steps run on both moth scene components; m is dynamic because the two classes
        // share field names but not a type.
        foreach (bool backup in new[] { false, true })
        {
            Restart();
            dynamic m = null;
            UnityHost.Build(() => m = backup ? MG.Moth<EP18_P6_backup>("cyrodor_ET_OnTouchRoueB", "cyrodor_ET_OnTouchPhaleneB") : MG.Moth<mta_EP_18_P6>("mta_ET_OnTouchRoue", "mta_ET_OnTouchPhalene"));
            Animator root = m.Root_mouvement, ph = m.Phalene_behaviour;
            // A tap on the wheel at (-3, 0) stops the factory: the background smoke hides,
            // Machinerie is off, the chimney emits nothing and the bark no longer stays unclean.
            UnityHost.Tap(MG.Px(-3, 0));
            Assert.True(!m.Nuage_fumeeBG.activeSelf && !m.Machinerie.enabled && m.Fumee_cheminee.emissionRate == 0 && !m.Bouleau_texture._RemainUnclean);
            // A tap on the moth starts On_MOVE only while the root is in ROOT_IDLE.
            UnityHost.Tap(MG.Px(3, 0));
            Assert.False(root.GetBool("On_MOVE"));
            root.Play("ROOT_IDLE"); UnityHost.Tap(MG.Px(3, 0));
            Assert.True(root.GetBool("On_MOVE"));
            // Moving the moth controller to x 9 sets On_FAIL on both animators; PHALENE_NEW then
            // sets On_RESET and clears On_MOVE and On_FAIL.
            m.Phalene_controller.position = new Vector3(9, 0, -1); UnityHost.Step();
            Assert.True(ph.GetBool("On_FAIL") && root.GetBool("On_FAIL"));
            ph.Play("PHALENE_NEW"); UnityHost.Step();
            Assert.True(root.GetBool("On_RESET") && !root.GetBool("On_MOVE") && !ph.GetBool("On_FAIL"));
            m.Phalene_controller.position = new Vector3(3, 0, -1); ph.Play("PHALENE_IDLE");
            root.Play("ROOT_IDLE"); UnityHost.Tap(MG.Px(3, 0));
            // ROOT_HAPPY sets On_SUCCES; PHALENE_END clears it and moves the episode on with
            // ON_NEXT.
            root.Play("ROOT_HAPPY"); UnityHost.Step();
            Assert.True(ph.GetBool("On_SUCCES"));
            ph.Play("PHALENE_END"); UnityHost.Step();
            Assert.True(!ph.GetBool("On_SUCCES") && m.Episode_behaviour.GetBool("ON_NEXT"));
            // A second wheel tap restarts the factory: the foreground smoke shows, the chimney
            // emits 10 and the bark stays unclean again.
            UnityHost.Tap(MG.Px(-3, 0));
            Assert.True(m.Nuage_fumeeFG.activeSelf && m.Fumee_cheminee.emissionRate == 10 && m.Bouleau_texture._RemainUnclean);
        }
    }

    [Fact]
    public void TapReachesTheMothOnlyWhereTheBarkIsScratchedClear()
    {
        var t = Ep.Trailer();
        mtaC_DummyInteraction d = null; Animator moth = null;
        UnityHost.Build(() =>
        {
            // One interaction is enough to complete d.
            d = Ep.Interaction(t.gameObject, t, 0, "INT"); d._MinimumInteractionsCount = 1; t.collider.enabled = false;
            Camera.main.orthographic = true;
            var bark = MG.Bark(t); bark._ExecutionOrder = 0;
            bark.gameObject.AddComponent<mta_EP18_P05>()._SceneCam = Camera.main;
            Trigger(bark.gameObject, ET.EventName.On_SimpleTap, "mta_OnTouchPhalene", ET.ParameterKind.Position);
            moth = MG.Anim("phalene", null); moth.transform.position = new Vector3(0, 0, 2);
            moth.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1); moth.gameObject.AddComponent<cyrodorTouchToBehave>();
        });
        // A tap at (0.75, 0.75) does not reach the moth; at (-0.75, -0.75) it does, which sets
        // ON_TAP and ON_INT and completes the interaction.
        UnityHost.Tap(Camera.main.WorldToScreenPoint(new Vector3(0.75f, 0.75f, 0)));
        Assert.False(moth.GetBool("ON_TAP") || t.MainAnimator.GetBool("ON_INT"));
        UnityHost.Tap(Camera.main.WorldToScreenPoint(new Vector3(-0.75f, -0.75f, 0)));
        Assert.True(moth.GetBool("ON_TAP") && t.MainAnimator.GetBool("ON_INT") && d.IsInteractionComplete);
        // BlendFF lies between 0 and 3, and the moth's speed between 0.6 and 1.
        Assert.InRange(moth.GetFloat("BlendFF"), 0, 3); Assert.InRange(moth.speed, 0.6f, 1);
    }

    [Fact]
    public void TournamentBagTossThrowsABagOntoTheTarget()
    {
        cyrodor_EP10_GAMEPLAY m = null; GameObject cible = null;
        UnityHost.Build(() =>
        {
            MG.Cam(); m = MG.Tourney();
            // The ground spans x -8 to 0; the target is a 2 by 2 box centred at (0, 2) with the
            // tag "Cible".
            MG.Add<BoxCollider>("sol", null, -4, 0).size = new Vector3(8, 1, 1);
            cible = MG.Go("cible", null, 0, 2); cible.tag = "Cible"; cible.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
        });
        // The touch starts on the bag and moves n - 1 times by (dx, dy) in world units, one frame
        // each, before the release.
        Vector3 Toss(Rigidbody b, float dx, float dy, int n = 4)   // gives the velocity before the release
        {
            Vector3 p = b.transform.position;
            UnityHost.TouchDown(MG.Px(p.x, p.y)); UnityHost.Step();
            for (int i = 1; i < n; i++) { UnityHost.TouchMove(MG.Px(p.x + dx * i, p.y + dy * i)); UnityHost.Step(); }
            Vector3 v = b.velocity;
            UnityHost.TouchUp(); UnityHost.Step(2);
            return v;
        }
        // Waits at most 600 frames for readyText to show the given attempt.
        void Until(string ready) { for (int i = 0; i < 600 && m.readyText.text != ready; i++) UnityHost.Step(); }
        UnityHost.Step();
        MG.Click("LaunchEpreuve");
        Assert.Equal(-25, Physics.gravity.y);
        var bag = m.Sacs_3[0];
        Until("1e essai");
        Assert.False(m.Sacs_3[1].useGravity);
        Assert.Equal(Animator.StringToHash("Base Layer.ESSAI"), m.HudEp3.GetCurrentAnimatorStateInfo(0).nameHash);
        // Letting go adds more than 1 to the bag's x speed; a bag that lands on the target turns
        // kinematic, and the tries text shows "1 / 3".
        var v = Toss(bag, 1, 1);
        Assert.Equal("1 / 3", m.essaisRestants_3.text);
        Assert.True(bag.velocity.x - v.x > 1 && bag.isKinematic);
        UnityHost.StepSeconds(3);
        // Three seconds later that bag hides and the next bag gets gravity.
        Assert.True(!bag.gameObject.activeSelf && m.Sacs_3[1].useGravity);
        Until("2e essai");
        var b1 = m.Sacs_3[1];
        Toss(b1, 0.5f, 0.5f);   // forward but short: it comes to rest on the ground
        UnityHost.StepSeconds(2);
        // A short toss leaves the bag at rest with y between 1 and 1.3.
        Assert.True(b1.velocity == Vector3.zero && b1.angularVelocity == Vector3.zero);
        Assert.InRange(b1.transform.position.y, 1, 1.3f);
        Until("3e essai");
        Toss(m.Sacs_3[2], 0.5f, 0.5f, 2);   // one drag event, released where it was: dropped, not thrown
        Assert.Equal(0f, m.Sacs_3[2].velocity.x, 1);
        // A little over six seconds after the third try Restart is available; it brings the second
        // and third bags back to (-5, 3) and (-7, 3), where they stay.
        UnityHost.StepSeconds(6.1f);
        MG.Click("Restart");
        Until("1e essai");
        Assert.Equal(new Vector3(-7, 3, 0), m.Sacs_3[2].transform.position);   // put back, they stay
        Assert.Equal(new Vector3(-5, 3, 0), b1.transform.position);
        UnityHost.StepSeconds(1);
        Toss(bag, 1, 1);
        UnityHost.StepSeconds(3);
        Assert.False(bag.gameObject.activeSelf);
    }

    [Fact]
    public void GlobeTurnsTheContinentToTheSunAndTheSnowMelts()
    {
        var m = Build(MG.Globe);
        m.globe.eulerAngles = new Vector3(0, 0, 331);
        // A short press swings the globe back from 331 through 330.5 to 327.5 without turning it.
        MG.Key(KeyCode.RightArrow, 0.01f);   // into 330.5: a swing, no turn
        UnityHost.StepSeconds(0.5f);
        Assert.Equal(327.5f, m.globe.eulerAngles.z, 1);
        UnityHost.StepSeconds(0.55f);
        int n = 0;
        // n counts the frames the left arrow is held until the sun is highlighted; each frame
        // turns the globe 0.5 degrees from 331, wrapping at 360.
        for (UnityHost.SetKey(KeyCode.LeftArrow, true); !m.soleilAnim.GetBool("Is_HIGHLIGHT"); n++) UnityHost.Step();
        UnityHost.SetKey(KeyCode.LeftArrow, false);
        Assert.Equal((331 + n * 0.5f) % 360, m.globe.eulerAngles.z, 1);
        // Facing the sun starts the continent's FONTE; the temperature then reaches 0.85 and the
        // sea 0.46.
        Assert.True(Is(m.continentAnim, "FONTE"));
        UnityHost.StepSeconds(1.1f);
        Assert.Equal(0.85f, m.temperature.localScale.y, 3);
        UnityHost.StepSeconds(3.8f);
        Assert.Equal(0.46f, m.mer.localPosition.y, 3);
    }

    [Fact]
    public void GlobeScrubsTheSinkingClipAndThePackIceMelts()
    {
        var m = Build(MG.Globe); var b = m.banquiseAnim;
        // MG.GlobeTo starts the globe at the given step.
        MG.GlobeTo(2);
        MG.Key(KeyCode.RightArrow, 2.5f);
        Assert.True(Is(m.continentAnim, "COULE") && Is(b, "FONTE_1") && b.enabled);
        // Holding left scrubs the sinking clip back from 0.925 by 29 steps of 0.0025 and disables
        // the pack ice animator.
        MG.Key(KeyCode.LeftArrow, 0.5f);
        Assert.Equal(0.925f - 29 * 0.0025f, MG.T(m.continentAnim), 2);
        Assert.False(b.enabled);
        MG.Key(KeyCode.RightArrow, 0.5f);
        // Going right again ends with the sea at 0.56 and the globe at 20 degrees.
        UnityHost.StepSeconds(4.5f);
        Assert.Equal(0.56f, m.mer.localPosition.y, 3);
        Assert.Equal(20, m.globe.eulerAngles.z, 0);
    }

    [Fact]
    public void GlobeCloudsDroppedSealTheCoverAgainstTheHotAir()
    {
        var m = Build(MG.Globe);
        MG.GlobeTo(3);
        var airs = m.parentAirChaud.GetComponentsInChildren<Animator>();
        // The hot-air animators stay off until the cloud step has run for 9 s; then each rises
        // with its first child shown.
        Assert.DoesNotContain(airs, a => a.enabled);
        UnityHost.StepSeconds(9);
        Assert.True(m.nuages[1].GetComponent<Animator>().GetBool("Obtain"));
        Assert.All(airs, a => Assert.True(Is(a, "MONTEE") && a.transform.GetChild(0).gameObject.activeSelf));
        var cover = GameObject.Find("couverture").GetComponent<BoxCollider>();
        cover.size = new Vector3(6, 1, 1);   // a gap at x 4
        MG.Drag(-4, -3, 0, 2); UnityHost.Step(2);
        // Through the gap, air 2 returns each time to (4.08, 1, 0) and the temperature stays at
        // 0.85; with the cover widened to 10 it reaches 1.1.
        for (int i = 0; i < 2; i++) { airs[2].SendMessage("Stop"); UnityHost.StepSeconds(3); Assert.True(airs[2].transform.position == new Vector3(4.08f, 1, 0)); }
        Assert.Equal(0.85f, m.temperature.localScale.y, 3);
        cover.size = new Vector3(10, 1, 1);
        MG.Drag(-2, -3, 0, 2); UnityHost.StepSeconds(1.5f);
        Assert.Equal(1.1f, m.temperature.localScale.y, 3);
    }

    [Fact]
    public void GlobeMeltsAgainThenTheFlagIsPlanted()
    {
        var m = Build(MG.Globe);
        MG.GlobeTo(4);
        // Three seconds into step 4 the pack ice is in FONTE_2, and all hot-air animators are off.
        UnityHost.StepSeconds(3);
        Assert.True(Is(m.banquiseAnim, "FONTE_2"));
        Assert.DoesNotContain(m.parentAirChaud.GetComponentsInChildren<Animator>(), a => a.enabled);
        UnityHost.StepSeconds(5.5f);
        Assert.True(m.drapeau.GetComponent<Animator>().GetBool("Obtain") && m.tTutoriels[3].activeSelf);
        Assert.Equal(0.76f, m.mer.localPosition.y, 3);
        // Dropping the flag places it and hides the tutorial; ON_NEXT follows 1.5 s later, not at
        // once.
        MG.Drag(0, -3, 0, 2);
        Assert.True(m.drapeau.GetComponent<mtaVC_Gameplay_DragDrop>().isWell && !m.tTutoriels[3].activeSelf && !m.Episode.GetBool("ON_NEXT"));
        UnityHost.StepSeconds(1.5f);
        Assert.True(m.Episode.GetBool("ON_NEXT"));
    }

    [Fact]
    public void CubeTakesEachDroppedElement()
    {
        var m = Build(MG.Cube);
        var ok = new[] { "SoleilOK", "NuageOK", "SporesOK", "GraineOK" };
        // Each of the four drags, starting at x -4, -2, 0 and 2, sets the matching OK flag on the
        // cube.
        for (int i = 0; i < 4; i++) { MG.Drag(i * 2 - 4, -3, 0, 2); Assert.True(m.Cube.GetBool(ok[i])); }
        m.Cube.Play("Idle5"); UnityHost.Step();
        Assert.True(m.graine.GetComponent<Animator>().GetBool("Obtain"));
    }

    [Fact]
    public void CubeSwipesTurnTimeThroughTheSteps()
    {
        var m = Build(MG.Cube); var c = m.Cube;
        c.Play("Idle2");
        // A short swipe does not turn the cube; one of 50 starts IsTurning on both the cube and
        // the worm.
        MG.Swipe(2, 3);
        Assert.False(c.GetBool("IsTurning"));
        MG.Swipe(50, 1);
        Assert.True(c.GetBool("IsTurning") && m.Ver.GetBool("IsTurning"));
        c.Play("TempsQuiPasse1");
        // In TempsQuiPasse1, nine swipes bring the cube to 270 degrees and the clip time to 90/368
        // plus one frame.
        MG.Swipe(50, 9);
        Assert.Equal(270, c.transform.eulerAngles.y, 2);
        Assert.Equal(90 / 368f + UnityHost.FrameTime, MG.T(c), 4);
        // The next 27 swipes finish the turn: OnNext is set and IsTurning cleared; Idle3 clears
        // OnNext, and GrandArbre sets ON_EXIT.
        MG.Swipe(50, 27);
        Assert.True(c.GetBool("OnNext") && !c.GetBool("IsTurning"));
        c.Play("Idle3"); UnityHost.Step();
        Assert.False(c.GetBool("OnNext"));
        c.Play("GrandArbre"); UnityHost.Step();
        Assert.True(m.Episode.GetBool("ON_EXIT"));
    }

    [Fact]
    public void CubeWormDroppedInStepTwoProgressesWithTheSwipes()
    {
        var m = Build(MG.Cube); Animator c = m.Cube, v = m.Ver;
        c.Play("Idle3"); UnityHost.Step();
        // Dropped in step two, the worm turns on with Step2 and not Step1; APPARITION then clears
        // ON.
        MG.Drag(4, -3, 0, 2);
        Assert.True(v.GetBool("ON") && v.GetBool("Step2") && !v.GetBool("Step1"));
        v.Play("APPARITION"); UnityHost.Step();
        Assert.False(v.GetBool("ON"));
        v.Play("ProgressionVers");
        MG.Drag(-4, -3, 0, 2);   // swipes during a drag
        Assert.Equal(0, c.transform.eulerAngles.y);
        // Eighteen swipes put the cube in ConqueteVers and the worm clip at 180/368 plus one
        // frame; eighteen more finish it with OnNext, VersOK, FINISH and Idle5.
        MG.Swipe(50, 18);
        Assert.True(Is(c, "ConqueteVers") && Is(v, "ProgressionVers"));
        Assert.Equal(180 / 368f + UnityHost.FrameTime, MG.T(v), 4);
        MG.Swipe(50, 18);
        Assert.True(c.GetBool("OnNext") && c.GetBool("VersOK") && Is(v, "FINISH") && Is(c, "Idle5"));
        UnityHost.Step();
        Assert.False(c.GetBool("OnNext"));
        var worm = m.DraggableVer.GetComponent<mtaVC_Gameplay_DragDrop>();
        Assert.True(worm.isWell);
        // Half way into HIDE the worm is no longer placed and can be picked up again.
        UnityHost.PlayTransition(v, "HIDE", 0.5f); UnityHost.Step();
        Assert.True(!worm.isWell && worm.collider.enabled);
    }
}
