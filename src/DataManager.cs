/*
 * Writes the player's name, high score and vibrate choice from Common, plus the two volumes from
 * SoundManager, into one JSON file, and reads them back into the same places; Save and Load mirror
 * each other field for field.
 */
using System.IO;
using UnityEngine;
using Project;

/// <summary>
/// Saves and loads the PlayerData record as JSON under Application.persistentDataPath.
/// </summary>
public class DataManager
{
    private string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "PlayerData.json"); }
    }

    public void Save()
    {
        PlayerData Data = new PlayerData();
        Data._PlayerName = Common.GetInstance().Name;
        Data._Score = Common.GetInstance().HighScore;
        Data._Vibrate = Common.GetInstance().IsVibrate;
        // Volumes are read only when an active object named SoundManager is found; otherwise the
        // saved volumes keep PlayerData's own values.
        if (GameObject.Find("SoundManager") != null)
        {
            Data._Sound = SoundManager.instance.SoundVolume;
            Data._BGM = SoundManager.instance.BGMVolume;
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonUtility.ToJson(Data));
    }

    public void Load()
    {
        // With no file yet, every value is left as it is.
        if (!File.Exists(FilePath))
        {
            return;
        }
        PlayerData Data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(FilePath));
        Common.GetInstance().Name = Data._PlayerName;
        Common.GetInstance().HighScore = Data._Score;
        Common.GetInstance().IsVibrate = Data._Vibrate;
        if (GameObject.Find("SoundManager") != null)
        {
            SoundManager.instance.SoundVolume = Data._Sound;
            SoundManager.instance.BGMVolume = Data._BGM;
        }
    }
}
