using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ET = EasyTouchTrigger;

public class MiniGameTests : WorldTest
{
    [Fact]
    public void TournamentRankingsScoreTheBagTossThenTheGeneralRanking()
    {
        cyrodor_EP10_GAMEPLAY m = null;
        UnityHost.Build(() => m = MG.Tourney());
        UnityHost.Step();
        MG.Click("LaunchEpreuve");
        foreach (var msg in new[] { "Reussi", "Lancer", "Reussi", "Lancer", "Lancer" }) m.SendMessage(msg);
        UnityHost.StepSeconds(6.1f);
        string n0 = m.adversaires[0].nom;
        Assert.False(m.Epreuves[2].gameplay.activeSelf);
        Assert.Equal("Epreuve 2 - Classement", m.currentEpText.text);
        Assert.Equal("1. Maximus|2 cibles", MG.Row(m.classementEpreuveHUD, 0));
        Assert.Equal("2. " + n0 + "|1 cible", MG.Row(m.classementEpreuveHUD, 1));
        Assert.True(m.classementEpreuveHUD.activeSelf);
        MG.Click("GoToGeneral");
        Assert.False(m.classementEpreuveHUD.activeSelf);
        Assert.Equal("1. Maximus|8 pts", MG.Row(m.classementGenHUD, 0));
        Assert.Equal("2. " + n0 + "|5 pts", MG.Row(m.classementGenHUD, 1));
        Assert.Equal("Epreuve 3", m.nextEpText.text);
        Assert.True(m.classementGenHUD.activeSelf);
    }
}
