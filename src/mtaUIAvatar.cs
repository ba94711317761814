/*
 * Holds one player slot's name, score and picture. The score is shown over the total episode
 * count, e.g. 3 with 12 episodes gives "3/12".
 */
using UnityEngine;
using UnityEngine.UI;

public class mtaUIAvatar : MonoBehaviour {

    public int _Index;
    public Text _Name;
    public Text _Score;
    public Image _Avatar;

    void Start()
    {
        _Score.text = "00/" + mtaPlayerData.TotalEpisodeCount;
    }

    void Update () {
	
	}

    /// <summary>
    /// The stored file is renamed from the label's current name, so the label must hold the saved
    /// name. An unchanged name does nothing.
    /// </summary>
    public void SetPlayerName(string sPlayerName)
    {
        if (_Name.text != sPlayerName)
        {
            mtaPlayerData.RenamePlayerFile(_Name.text, sPlayerName);
            _Name.text = sPlayerName;
        }
    }

    public void SetPlayerScore(int iScore)
    {
       _Score.text = iScore +"/" + mtaPlayerData.TotalEpisodeCount;
    }

    public void SetPlayerAvatar(Sprite AvatarSprite)
    {
       _Avatar.sprite = AvatarSprite;
    }
}
