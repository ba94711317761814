/*
 * Loads the scene named after the clicked button, with underscores turned into hyphens.
 */
using UnityEngine;

public class mtaEpisodeAcces : MonoBehaviour
{
    public void mta_UI_LoadLevel(GameObject goBtn)
    {
        string strLevelName = goBtn.name.Replace("_", "-");
        Application.LoadLevel(strLevelName);
    }
}
