/*
 * Holds one player's save data: language settings, scrubber position, play count, per-episode
 * achievement flags and three game-data strings. Episodes are found by id with a linear search.
 * GetEpisode creates and appends an episode it cannot find. ReleaseEpisode writes an episode back
 * and raises NbAchievedInteractions to the total achieved, never lowering it. The static Save and
 * Load use BinaryFormatter on persistentDataPath/<name>.mta. Save first copies the live
 * localization settings into the record, and Load pushes the saved ones back into the localization
 * singleton.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;



[System.Serializable]
public class mtaPlayerData
{
	[System.NonSerialized]
	public static int TotalEpisodeCount = 54;
	public float ScrubberPosition;
	public string PlayerName;
	public int NbAchievedInteractions = 0;
	public MetaLanguage SubtitleLangage;
	public MetaLanguage AudioLangage;
	public bool WithSubtitle;
	public bool WithVoice;
	public int PlayCount; //no of times played
    
    void Start()
    {
        InitFrom();
    }

	public void InitFrom()
	{
        SubtitleLangage = mtaSingleton<mtaLocalization>.Instance.SubtitleLanguage;
        AudioLangage = mtaSingleton<mtaLocalization>.Instance.VoiceLanguage;
        WithSubtitle = mtaSingleton<mtaLocalization>.Instance.WithSubtitles;
        WithVoice = mtaSingleton<mtaLocalization>.Instance.WithVoice;		
	}

	public void InitTo()
	{
        mtaSingleton<mtaLocalization>.Instance.SubtitleLanguage = SubtitleLangage;
        mtaSingleton<mtaLocalization>.Instance.VoiceLanguage = AudioLangage;
        mtaSingleton<mtaLocalization>.Instance.WithSubtitles = WithSubtitle;
        mtaSingleton<mtaLocalization>.Instance.WithVoice = WithVoice;
	}

	[System.Serializable]
	public class Episode
	{
		public int EpisodeId = -1;
		public bool Played = false;
		public bool Game = false;
		/// <summary>
		/// Every episode has exactly three achievement slots, and NbAchieved and CountLotScore
		/// index 0 to 2.
		/// </summary>
		public bool[] Achievement = new bool[3];
		public eEpisodePeriod Lot = eEpisodePeriod.Invalid;
		public Episode()
		{
			for (int i=0; i<3; ++i)
			{
				Achievement[i] = false;
			}
		}
		public int	NbAchieved()
		{
			int iAchieved = 0;
			for (int i=0; i<3; ++i)
			{
				if (Achievement[i])
					++iAchieved;
			}
			return iAchieved;
		}
		public bool	AllAchieved()
		{
			return 3 == NbAchieved();
		}
	}



	[SerializeField]
	List<Episode> Episodes = new List<Episode>();

	//Archives part

	[SerializeField]
	string[] Games = new string[3];

	public void SetGameData(int iGameIndex, string gameData) // Flower.00000000;Fruit.00101001;
	{
		// Games holds three entries, so an index outside 0 to 2 throws IndexOutOfRangeException.
		Games[iGameIndex] = gameData;
	}
	public string GetGameData(int iGameIndex)
	{
		return Games[iGameIndex];
	}
	

	/// <summary>
	/// Returns the index of the first episode with this id, or -1 when there is none.
	/// </summary>
	int GetEpisodeIndex(int iEpisodeId)
	{
		for (int i = 0; i < Episodes.Count; ++i)
			if (Episodes[i].EpisodeId == iEpisodeId )
				return i;
		return -1;
	}

	public Episode FindEpisode(int iEpisodeId)
	{
		int iEpisodeIndex = GetEpisodeIndex(iEpisodeId);
		if ( -1 != iEpisodeIndex )
		{
			return Episodes[iEpisodeIndex];
		}
		return null;
	}

	public int CountLotScore(int iLot)
	{
		// The int is cast straight to eEpisodePeriod. The method then sums the set achievement
		// flags of every episode in that lot.
		eEpisodePeriod eSelectedLot = (eEpisodePeriod)iLot;
		int iTotal = 0;
		for (int i = 0; i < Episodes.Count; ++i)
		{
			
			if (eSelectedLot == Episodes[i].Lot)
			{
				for (int a=0; a < 3; ++a)
				{
					if (Episodes[i].Achievement[a])
						iTotal++;
				}
			}
		}
		return iTotal;


	}
	public Episode GetEpisode(int iEpisodeId, eEpisodePeriod eLot)
	{
		Episode ep = null;
		int iEpisodeIndex = GetEpisodeIndex(iEpisodeId);
		
		// An existing episode is returned as stored, even if eLot differs; the lot is only applied
		// to a newly created episode.
		if (-1 != iEpisodeIndex)
		{
			return Episodes[iEpisodeIndex];
		}
		// return default
		ep = new Episode();
		ep.EpisodeId = iEpisodeId;

		ep.Lot = eLot;
		Episodes.Add(ep);
		return ep;
	}
	public void ReleaseEpisode(ref Episode ep)
	{
		// The episode must already be in the list; otherwise GetEpisodeIndex returns -1 and the
		// indexer throws.
		Episodes[GetEpisodeIndex(ep.EpisodeId)] = ep;
		EvaluateProgression();
	}

	void EvaluateProgression()
	{
		int iNumberAchieved = 0;
		for (int i = 0; i < this.Episodes.Count; ++i)
		{
			iNumberAchieved += Episodes[i].NbAchieved();
		}
		// Acts as a high-water mark, so clearing achievements afterwards never lowers the stored
		// count.
		if ( this.NbAchievedInteractions < iNumberAchieved)
		{
			this.NbAchievedInteractions = iNumberAchieved;
		}

	}
	public static void ClearAllPlayersData()
	{
		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath+"/");
		// Deletes every file in persistentDataPath, not only .mta saves.
		foreach (System.IO.FileInfo file in dir.GetFiles()) file.Delete();
	}
    
	public static void Save (string fileName, ref mtaPlayerData pd)
	{
		if (fileName == null)
			return ;
		if (fileName.Length == 0)
			return ;

		// Save changes the passed record: settings are refreshed from localization, and each save
		// increments PlayCount.
		pd.InitFrom();
		pd.PlayCount++;

		string PLAYER_SAVE_FILE = Application.persistentDataPath + "/" + fileName + ".mta";
		if ( System.IO.File.Exists(PLAYER_SAVE_FILE))
			System.IO.File.Delete(PLAYER_SAVE_FILE);
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = System.IO.File.Create(PLAYER_SAVE_FILE);
		bf.Serialize(file, pd);
		file.Close();
	}
	public static bool RenamePlayerFile(string sOldName, string sNewName)
	{
		string sOldFilePath = Application.persistentDataPath + "/" + sOldName+ ".mta";
		string sNewFilePath = Application.persistentDataPath + "/" + sNewName+ ".mta";
		if (!System.IO.File.Exists(sOldFilePath))
			return false;
		// Copying with overwrite replaces any file that already has the new name. The old file is
		// deleted only after the copy succeeds.
		System.IO.File.Copy(sOldFilePath, sNewFilePath, true);
		System.IO.File.Delete(sOldFilePath);
		return true;
	}

	public static mtaPlayerData Load (string fileName)
	{       
		string PLAYER_SAVE_FILE = Application.persistentDataPath + "/" + fileName + ".mta";
		mtaPlayerData pd = new mtaPlayerData();
		// When a save file exists, the deserialized object replaces this one, so PlayerName then
		// comes from the file.
		pd.PlayerName = fileName;

		if (System.IO.File.Exists (PLAYER_SAVE_FILE)) {
			BinaryFormatter bf = new BinaryFormatter ();
			using (FileStream file = System.IO.File.Open (PLAYER_SAVE_FILE, FileMode.Open))
				pd= (mtaPlayerData)bf.Deserialize (file);
			pd.InitTo();
		}
		else
		{
			// A new player starts with the current localization settings.
			pd.InitFrom();
		}

		return pd;
	}

	public static void DeletePlayer (string fileName)
	{
		if (fileName == null)
			return;
		if (fileName.Length == 0)
			return;
		string PLAYER_SAVE_FILE = Application.persistentDataPath + "/" + fileName + ".mta";
		
		if ( System.IO.File.Exists(PLAYER_SAVE_FILE))
			System.IO.File.Delete(PLAYER_SAVE_FILE);
	}
	

}
