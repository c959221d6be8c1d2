/*
 * Covers the HUD, pause, game over, ranking and quitting through the same Play harness. Tests that
 * need the ranking board start a local RankingServer at DefaultPrefix and talk to it synchronously
 * over HTTP with one shared client. Server seeds rows by posting form data, and Board reads rows 0
 * to 99 as raw text, one "name,score" line per row. The test without a server checks that ranking
 * leaves everything unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Project;
using UnityEngine;
using Xunit;

/// <summary>The rest of the jobs: HUD, pause, game over, the ranking board, sending a name, quitting.</summary>
public class MoreJobTests
{
    /// <summary>
    /// One client shared by every test. Calls block on .Result.
    /// </summary>
    static readonly HttpClient client = new HttpClient();

    /// <summary>
    /// Start runs before the seed posts, because Post targets the same prefix. The caller disposes
    /// the returned server with using.
    /// </summary>
    static RankingServer Server(params (string name, int score)[] rows)
    {
        var server = new RankingServer(RankingServer.DefaultPrefix());
        server.Start();
        foreach (var (name, score) in rows) Post(name, score);
        return server;
    }

    /// <summary>
    /// Sends name and score as form fields, with the score turned into a string by "" + score.
    /// Server ignores the returned status.
    /// </summary>
    static System.Net.HttpStatusCode Post(string name, int score) => client.PostAsync(RankingServer.DefaultPrefix() + "ranking",
        new FormUrlEncodedContent(new Dictionary<string, string> { ["name"] = name, ["score"] = "" + score })).Result.StatusCode;

    static string Board() => client.GetStringAsync(RankingServer.DefaultPrefix() + "ranking?start=0&end=99").Result;

    [Fact]
    public void HudShowsTimeAndKills()
    {
        using var p = new Play();
        p.Round().Survive(2).Kill();
        Assert.Equal("" + (int)p.C.PlayTime, p.Text("UI/Ingame/PlayTime"));
        Assert.Equal("1", p.Text("UI/Ingame/Kill"));
        // 5 per whole second plus 5 per kill. For example, 2.x s and one kill give 2 × 5 + 5 = 15.
        Assert.Equal((int)p.C.PlayTime * 5 + 5, p.C.GetNowScore());
    }

    [Fact]
    public void PauseFreezesResumesAndRestartsButNotDuringCountdown()
    {
        using var p = new Play();
        p.Title().Do("click Title/StartGame", "click UI/Ingame/PauseButton");
        // A pause click during the countdown is ignored: the state stays Count and timeScale stays
        // 1.
        Assert.Equal((gameState.Count, 1f), (p.Game.GameState, Time.timeScale));
        p.Do("wait 3.1", "click UI/Ingame/PauseButton");
        Assert.Equal((gameState.Pause, 0f), (p.Game.GameState, Time.timeScale));
        Assert.True(p.Shown("UI/Pause"));
        Vector3 at = p.Player.transform.position;
        float time = p.C.PlayTime;
        p.Do("wait 1");
        // With timeScale 0, a 1 s wait must move neither the Player nor the play clock.
        Assert.Equal((at, time), (p.Player.transform.position, p.C.PlayTime));
        p.Do("click UI/Pause/Resume", "wait 0.5");
        Assert.Equal(gameState.Start, p.Game.GameState);
        Assert.False(p.Shown("UI/Pause"));
        // After resuming, 0.5 s at speed 4 should move the Player about 2 units.
        Assert.True(p.Player.transform.position.z > at.z + 1.5f);
        p.Do("place Player 0 -5 0", "wait 0.1", "click UI/Ingame/PauseButton", "click UI/Pause/Restart");
        // Restart goes back to the countdown and clears the kill count and play time.
        Assert.Equal((gameState.Count, 1f, 0, 0f), (p.Game.GameState, Time.timeScale, p.C.KillCount, p.C.PlayTime));
        Assert.False(p.Shown("UI/TBWindow") || p.Shown("UI/Pause"));
    }

    [Fact]
    public void FallingEndsTheRoundAndYesRestartsKeepingTheHighScore()
    {
        using var p = new Play();
        p.Round().Survive(3).Kill().Do("place Player 0 -0.5 7.5", "wait 3");
        Assert.Equal(gameState.None, p.Game.GameState);
        Assert.True(p.Shown("UI/TBWindow"));
        int total = p.C.GetNowScore();
        // The game-over panel shows, in order, the time score, the kill score (5 for one kill),
        // the bonus (0) and the total.
        Assert.Equal(new[] { "" + (int)p.C.PlayTime * 5, "5", "0", "" + total },
            new[] { "Msg2", "Msg3", "Msg4", "Msg5" }.Select(m => p.Text("UI/TBWindow/" + m)));
        Assert.Equal(total, p.C.HighScore);
        Assert.Contains($"\"_Score\":{total},", File.ReadAllText(Path.Combine(p.Data, "PlayerData.json")));
        p.Do("click UI/TBWindow/YesButton");
        Assert.Equal(gameState.Count, p.Game.GameState);
        Assert.Equal((0f, 0, 0, 0, total), (p.C.PlayTime, p.C.KillCount, p.C.BonusScore, p.C.EnemyCount, p.C.HighScore));
        Assert.False(p.Shown("UI/TBWindow"));
        // The restarted Player is back at floor height.
        Assert.InRange(p.Player.transform.position.y, -0.6f, 0.1f);
        // Ending from the pause menu leads to the same game-over state and panel.
        p.Do("wait 3.1", "click UI/Ingame/PauseButton", "click UI/Pause/EndGame");
        Assert.Equal(gameState.None, p.Game.GameState);
        Assert.True(p.Shown("UI/TBWindow"));
    }

    [Fact]
    public void RankingBoardShowsTheServersRowsAndOwnScore()
    {
        // The rows are seeded out of order. The board must show them sorted by score, highest
        // first.
        using var server = Server(("Ann", 300), ("Bob", 500), ("Cid", 100), ("Dee", 50));
        using var p = new Play();
        p.Title().Do("click Title/Ranking");
        Transform Row(int i) => p.C.RankingList[i]._GO.transform;
        string Part(int i, string part) => Row(i).FindChild(part).GetComponent<UnityEngine.UI.Text>().text;
        Assert.True(Row(0).parent.name == "ScrollContents");
        Assert.Equal(new[] { "1 Bob 500", "2 Ann 300", "3 Cid 100", "4 Dee 50" },
            Enumerable.Range(0, 4).Select(i => $"{Part(i, "Grade")} {Part(i, "Name")} {Part(i, "Score")}"));
        // The first three grades get gold, silver and bronze sprites. The fourth keeps the sprite
        // named Image.
        Assert.Equal(new[] { "gold", "silver", "bronze", "Image" },
            Enumerable.Range(0, 4).Select(i => Row(i).FindChild("Grade").FindChild("Image").GetComponent<UnityEngine.UI.Image>().sprite?.name));
        // A fresh save shows the default name Player and a score of 0.
        Assert.Equal(("Name : Player", "Score : 0"), (p.Text("Canvas/Panel/MyName"), p.Text("Canvas/Panel/MyScore")));
        p.Do("click Canvas/Panel/Close");
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Ranking").isLoaded);
    }

    [Fact]
    public void RankingWithoutTheServerChangesNothing()
    {
        using var p = new Play();
        p.Title().Do("click Title/Ranking");
        // With no server listening, the Ranking scene is not loaded and the list stays empty.
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Ranking").isLoaded);
        Assert.Empty(p.C.RankingList);
    }

    [Fact]
    public void SendingANameStoresItOnceAndWarnsOnTheSameName()
    {
        using var server = Server(("Bob", 500));
        string data = Directory.CreateTempSubdirectory().FullName;
        // Seeds a save with a score of 20, which is the score that a later send posts.
        File.WriteAllText(Path.Combine(data, "PlayerData.json"), "{\"_PlayerName\":\"Player\",\"_Score\":20,\"_Sound\":1,\"_BGM\":1}");
        using var p = new Play(data);
        p.Title().Do("click Title/Ranking", "type Canvas/Panel/NameForRanking ab-c!de_fghijklm");
        // Only letters are kept and the result is cut to ten: "ab-c!de_fghijklm" becomes
        // "abcdefghij".
        Assert.Equal("abcdefghij", p.Obj("Canvas/Panel/NameForRanking").GetComponent<UnityEngine.UI.InputField>().text);
        p.Do("type Canvas/Panel/NameForRanking Al", "click Canvas/Panel/Send");
        // Sending the two-letter name Al adds no row.
        Assert.Equal("Bob,500\n", Board());
        p.Do("type Canvas/Panel/NameForRanking Ann", "click Canvas/Panel/Send");
        Assert.Equal("Bob,500\nAnn,20\n", Board());
        Assert.Equal("Ann", p.C.RankingList[1]._GO.transform.FindChild("Name").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(p.Shown("Canvas/Panel/SameNameWarning"));
        // Sending a name that is already on the board shows the warning and posts nothing.
        p.Do("type Canvas/Panel/NameForRanking Ann", "click Canvas/Panel/Send");
        Assert.True(p.Shown("Canvas/Panel/SameNameWarning"));
        Assert.Equal("Bob,500\nAnn,20\n", Board());
    }

    [Fact]
    public void EscapeSavesAndQuits()
    {
        using var p = new Play();
        p.Title().Do("click Title/OptionButton", "slide Title/Option/SoundBar 0.5", "key Escape down");
        // Escape both requests quit and saves the slider's 0.5 to disk.
        Assert.True(Engine.QuitRequested);
        Assert.Contains("\"_Sound\":0.5", File.ReadAllText(Path.Combine(p.Data, "PlayerData.json")));
    }
}
