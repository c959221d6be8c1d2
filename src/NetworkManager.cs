using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using HttpUtility;
using Project;

/// <summary>
/// Talks to the ranking server named in Resources/Setting through the HttpHelper on the same
/// object. The board comes back as one "name,score" line a rank, best first; a name the board
/// already holds is refused with 409.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    private SettingInfo _Setting;
    private HttpHelper _HttpHelper;
    private int _RankStart = 0;
    private int _RankEnd = 99;

    void Awake()
    {
        TextAsset SettingText = (TextAsset)Resources.Load("Setting");
        _Setting = JsonUtility.FromJson<SettingInfo>(SettingText.text);
        _HttpHelper = GetComponent<HttpHelper>();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Fills Common.RankingList with ranks Start to End and opens the board; one already open is
    /// replaced.
    /// </summary>
    public void GetScoreOnServer(int Start, int End)
    {
        _RankStart = Start;
        _RankEnd = End;
        WWW www = _HttpHelper.GET(_Setting._serverUrl + "ranking?start=" + Start + "&end=" + End);
        StartCoroutine(ReceiveRanking(www));
    }

    IEnumerator ReceiveRanking(WWW www)
    {
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }

        Common.GetInstance().InitRanking();
        foreach (string Line in www.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int Comma = Line.LastIndexOf(',');
            Common.GetInstance().InsertRank(Line.Substring(0, Comma), int.Parse(Line.Substring(Comma + 1)));
        }

        if (SceneManager.GetSceneByName("Ranking").isLoaded)
        {
            SceneManager.UnloadScene("Ranking");
        }
        SceneManager.LoadScene("Ranking", LoadSceneMode.Additive);
    }

    public void SaveScoreOnServer(string Name, int Score)
    {
        Dictionary<string, string> Post = new Dictionary<string, string>();
        Post.Add("name", Name);
        Post.Add("score", "" + Score);
        _HttpHelper.POST(_Setting._serverUrl + "ranking", Post, SaveResult);
    }

    private void SaveResult(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            Manager.GetInstance().UIManager.SameNameExistsOnOff(false);
            GetScoreOnServer(_RankStart, _RankEnd);
        }
        else if (www.error.StartsWith("409"))
        {
            Manager.GetInstance().UIManager.SameNameExistsOnOff(true);
        }
    }
}
