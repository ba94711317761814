using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Analytics tags, fire and forget. Each pumped event ("kind: tag") is logged and kept in a pending
/// list until PurgeAnalytics hands the list on to the log and empties it.
/// </summary>
public class mtaAnalytics : MonoBehaviour
{
    List<string> _PendingEvents = new List<string>();

    // Screens and episodes shown, e.g. "Accueil::Accueil_Appli".
    public void PumpAnalytic(string sTag)
    {
        Pump("View", sTag);
    }

    // A finished interaction: its object name and its number in the plan, counted from 1.
    public void PumpAnalytic(ref mtaVC_Interaction interaction)
    {
        Pump("Interaction", interaction.name + "::Interaction_" + (interaction.GetOrder() + 1));
    }

    public void PumpAnalyticClick(string sTag)
    {
        Pump("Click", sTag);
    }

    public void PumpAnalyticClickAction(string sTag)
    {
        Pump("ClickAction", sTag);
    }

    public void PumpAnalyticClickNavigation(string sTag)
    {
        Pump("ClickNavigation", sTag);
    }

    public void PurgeAnalytics()
    {
        for (int i = 0; i < _PendingEvents.Count; i++)
        {
            Debug.Log("ANALYTICS sent " + _PendingEvents[i]);
        }
        _PendingEvents.Clear();
    }

    void Pump(string sKind, string sTag)
    {
        string sEvent = sKind + ": " + sTag;
        _PendingEvents.Add(sEvent);
        Debug.Log("ANALYTICS " + sEvent);
    }
}
