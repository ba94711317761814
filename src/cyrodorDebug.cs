using UnityEngine;

/// <summary>
/// The game's log calls, passed on to UnityEngine.Debug. A failed Assert logs its message as an
/// error and lets the game go on.
/// </summary>
public static class cyrodorDebug
{
    public static void Log(string sMessage)
    {
        Debug.Log(sMessage);
    }

    public static void Warning(string sMessage)
    {
        Debug.LogWarning(sMessage);
    }

    public static void Assert(bool bCondition, string sMessage)
    {
        if (!bCondition)
            Debug.LogError(sMessage);
    }
}
