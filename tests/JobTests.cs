/*
 * Plays each job end to end through a Play harness, one fresh Play per test, disposed by using.
 * Title or Round brings the game to a scene, and Do then feeds scripted steps as strings: click a
 * path, slide a bar to a value, press a key down or up, place an object at x y z, or wait some
 * seconds. Survive and Kill chain like Do. The test then reads state through C, Game, Player,
 * Chars, Music and object paths. Persistence is checked by giving the Data folder of one Play to a
 * second one.
 */
using System.IO;
using System.Linq;
using Project;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, played through the host's scenes as a player would.</summary>
public class JobTests
{
    [Fact]
    public void FirstScreenGoesToTitleWithMusic()
    {
        using var p = new Play();
        Assert.Equal("Start", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        p.Title();
        Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("title", p.Music.clip.name);
        Assert.True(p.Music.isPlaying);
        Assert.NotNull(Manager.GetInstance().NetworkManager);
    }

    [Fact]
    public void OptionsAreShownChangedSavedAndLoaded()
    {
        string data;
        int high;
        using (var p = new Play())
        {
            p.Title().Do("click Title/OptionButton");
            Assert.Equal(1f, p.Obj("Title/Option/SoundBar").GetComponent<Slider>().value);
            Assert.True(p.Shown("Title/Option/OffCheck/Image"));
            // The stub Slider passes 1.4 and -0.2 through unclamped, so the two asserts below
            // check that the game itself keeps both volumes in 0 to 1.
            p.Do("slide Title/Option/SoundBar 1.4", "slide Title/Option/BgmBar -0.2");
            Assert.Equal(1f, SoundManager.instance.SoundVolume);
            Assert.Equal(0f, SoundManager.instance.BGMVolume);
            p.Do("slide Title/Option/SoundBar 0.3", "slide Title/Option/BgmBar 0.6", "click Title/Option/OnCheck");
            Assert.True(p.C.IsVibrate);
            Assert.True(p.Shown("Title/Option/OnCheck/Image"));
            Assert.False(p.Shown("Title/Option/OffCheck/Image"));
            // The wait of 3.1 s outlasts the countdown. The Player is then placed at z 7.5 and
            // left for 3 s, which ends the round (see the falling test), so a high score is
            // recorded before Data is read.
            p.Do("click Title/Option/Close", "click Title/StartGame", "wait 3.1").Survive(1).Do("place Player 0 -0.5 7.5", "wait 3");
            Assert.True(p.C.HighScore > 0);
            high = p.C.HighScore;
            data = p.Data;
        }
        // Reuses the first run's folder, so options and the high score must come back from disk
        // rather than from defaults.
        using (var p = new Play(data))
        {
            p.Title().Do("click Title/OptionButton");
            // Music volume must follow the loaded BGM bar value of 0.6.
            Assert.Equal((0.3f, 0.6f, 0.6f), (p.Obj("Title/Option/SoundBar").GetComponent<Slider>().value,
                p.Obj("Title/Option/BgmBar").GetComponent<Slider>().value, p.Music.volume));
            Assert.True(p.Shown("Title/Option/OnCheck/Image"));
            Assert.True(p.C.IsVibrate);
            p.Do("click Title/Option/Close");
            // A plain text match on the saved JSON, so it depends on the comma that follows the
            // _Score field.
            Assert.Contains($"\"_Score\":{high},", File.ReadAllText(Path.Combine(data, "PlayerData.json")));
        }
    }

    [Fact]
    public void StartGameCountsDownThenStarts()
    {
        using var p = new Play();
        p.Title().Do("click Title/StartGame");
        Assert.Equal(gameState.Count, p.Game.GameState);
        // Each label, 3, 2, 1 and Start, must be shown and then hidden within 0.9 s. After four
        // steps (3.6 s) the state is Start.
        foreach (string count in new[] { "3", "2", "1", "Start" })
        {
            Assert.True(p.Shown("UI/Ready/" + count));
            p.Do("wait 0.9");
            Assert.False(p.Shown("UI/Ready/" + count));
        }
        Assert.Equal(gameState.Start, p.Game.GameState);
    }

    [Fact]
    public void KeysDriveTurnAndHighlightAndSpeedRisesAfterTenSeconds()
    {
        using var p = new Play();
        p.Round().Do("place Player 0 -0.5 0", "wait 0.5");
        // Moving 1.7 to 2.3 units in 0.5 s fits the starting MoveSpeed of 4 that is asserted below
        // (4 × 0.5 = 2).
        Assert.InRange(p.Player.transform.position.z, 1.7f, 2.3f);
        Color before = p.Obj("UI/Ingame/L").GetComponent<Image>().color;
        p.Do("key LeftArrow down");
        // While the key is held, the arrow's alpha goes above 1. Release must restore the exact
        // earlier colour.
        Assert.True(p.Obj("UI/Ingame/L").GetComponent<Image>().color.a > 1f);
        p.Do("wait 0.1", "key LeftArrow up");
        Assert.Equal(before, p.Obj("UI/Ingame/L").GetComponent<Image>().color);
        // A forward x below -0.5 means the Player has turned more than 30 degrees to the left in
        // about 0.1 s.
        Assert.True(p.Player.transform.forward.x < -0.5f);
        // About 7.6 s into the round the speed is still 4. After 3 more seconds it has risen once,
        // by 0.2, compared to 3 digits.
        p.Survive(7);
        Assert.Equal(4f, p.Player.MoveSpeed);
        p.Survive(3);
        Assert.Equal(4.2f, p.Player.MoveSpeed, 3);
    }

    [Fact]
    public void EnemiesSpawnByStartTimeWithTuningAndChase()
    {
        using var p = new Play();
        // Placed at z -6, so after 0.1 s exactly one enemy has spawned.
        p.Round().Do("place Player 0 -0.5 -6", "wait 0.1");
        Assert.Single(Manager.GetInstance().EnemyManager.EnemyList);
        EnemyMove first = p.Enemy();
        Assert.Equal((6f, 1f, 2f), (first.Power, first._Rigidbody.mass, first.BaseMoveSpeed));
        p.Do("place " + first.name + " 0 -0.5 0", "wait 0.5");
        Assert.Same(p.Player.transform, first._targetTransform);
        // The enemy is placed at z 0 and chases the Player behind it. At a base speed of 2 it
        // covers about 1 unit in 0.5 s, so it ends near z -1.
        Assert.InRange(first.transform.position.z, -1.2f, -0.8f);
        p.Survive(10);
        Assert.Equal(2, p.C.EnemyCount);
        EnemyMove second = p.Enemy(1);
        // The second enemy arrives about 10 s later with heavier tuning: power 8, mass 1.5, speed
        // 2.5 and scale 1.2.
        Assert.Equal((8f, 1.5f, 2.5f, 1.2f), (second.Power, second._Rigidbody.mass, second._MoveSpeed, second.transform.localScale.x));
    }

    [Fact]
    public void RamPushesWithPowerAndScoresBonusInFever()
    {
        using var p = new Play();
        p.Round().Do("place Player 0 -0.5 0", $"place {p.Enemy().name} 0 -0.5 1", "wait 0.02");
        Transform camera = p.Obj("Camera").transform;
        // The camera's target point is 10 behind the Player and 5 above it.
        Vector3 Follow() => p.Player.transform.position - Vector3.forward * 10 + Vector3.up * 5;
        // A lower bound of 1e-6 means the camera is still short of its target 0.02 s after the
        // hit. It only reaches the target exactly after the 0.3 s wait at the end.
        Assert.InRange(Vector3.Distance(camera.position, Follow()), 1e-6f, 0.3f);
        Vector3 v = p.Enemy()._Rigidbody.velocity;
        // Ramming from 1 unit away throws the enemy forward and upward at 9 to 13 units/s.
        Assert.InRange(v.magnitude, 9f, 13f);
        Assert.True(v.y > 3f && v.z > 7f);
        Assert.Equal(0, p.C.BonusScore);
        // F12 starts fever. The same ram then adds a bonus of 5 and throws the enemy faster than
        // 18.
        p.Do("key F12 down", "place Player 0 -0.5 0", $"place {p.Enemy().name} 0 -0.5 1", "wait 0.02");
        Assert.Equal(5, p.C.BonusScore);
        Assert.True(p.Enemy()._Rigidbody.velocity.magnitude > 18f);
        p.Do("wait 0.3");
        Assert.Equal(Follow(), camera.position);
    }

    [Fact]
    public void QuickKillsCountComboAndStartFever()
    {
        using var p = new Play();
        p.Round().Kill();
        Assert.Equal((1, 1, 0), (p.C.KillCount, p.C.ComboCount, p.C.BonusScore));
        Assert.Equal("1", p.Text("UI/Ingame/Kill"));
        p.Kill();
        // A second kill close after the first raises the combo to 2 and gives 5 bonus.
        Assert.Equal((2, 2, 5), (p.C.KillCount, p.C.ComboCount, p.C.BonusScore));
        Assert.Equal("2", p.Text("UI/Ingame/Combo/Text"));
        Assert.False(p.Chars.Fever);
        // The fifth kill in the combo starts fever.
        p.Kill().Kill().Kill();
        Assert.Equal(5, p.C.ComboCount);
        Assert.True(p.Chars.Fever);
    }

    [Fact]
    public void FeverRaisesPowerMassAndPitchUntilItEnds()
    {
        using var p = new Play();
        p.Round().Do("key F12 down");
        // Fever adds 10 to power (11 to 21) and to mass (1 to 11), and sets music pitch to 1.5.
        Assert.Equal((21f, 11f, 1.5f), (p.Player.Power, p.Player.CharRigidbody.mass, p.Music.pitch));
        Assert.True(p.Shown("UI/Buff/Fever"));
        // Pressing F12 again during fever must not stack a second boost.
        p.Survive(1).Do("key F12 up", "key F12 down");
        Assert.Equal((21f, 11f), (p.Player.Power, p.Player.CharRigidbody.mass));
        p.Survive(3.5);
        // Polls for up to 40 × 0.02 = 0.8 s until an item exists.
        for (int i = 0; i < 40 && !p.Items.Any(); i++) p.Do("wait 0.02");
        Item item = p.Items.First();
        // The type is forced so that the test can check how a Powerup combines with fever.
        item.ItemType = ItemManager.EnumItemType.Powerup;
        p.Do("place Player 0 -0.5 0", $"place {item.name} 0 -0.5 0.5", "wait 0.04");
        // Power stays locked at 21 during fever, but the Powerup's +1 mass still applies, giving
        // 12.
        Assert.Equal((21f, 12f), (p.Player.Power, p.Player.CharRigidbody.mass));
        p.Survive(1.5);
        Assert.True(p.Chars.Fever);
        p.Survive(4.5);
        // Once fever ends, power, mass and pitch are back at 11, 1 and 1.
        Assert.Equal((11f, 1f, 1f), (p.Player.Power, p.Player.CharRigidbody.mass, p.Music.pitch));
        Assert.False(p.Chars.Fever);
    }

    [Fact]
    public void ItemsGiveTheirBuffsForAWhileAndExpire()
    {
        using var p = new Play();
        p.Round();
        var seen = new System.Collections.Generic.HashSet<ItemManager.EnumItemType>();
        // Survives in 5 s steps, up to 40 times, until one item of each of the three types has
        // been picked up.
        for (int i = 0; i < 40 && seen.Count < 3; i++)
        {
            p.Survive(5);
            Item item = p.Items.FirstOrDefault(x => !seen.Contains(x.ItemType));
            if (item == null) continue;
            seen.Add(item.ItemType);
            EnemyMove enemy = p.Enemy();
            (float speed, float power, float mass) before = (p.Player.MoveSpeed, p.Player.Power, p.Player.CharRigidbody.mass);
            p.Do("place Player 0 -0.5 0", $"place {item.name} 0 -0.5 0.5", "wait 0.04");
            // The reference is still used just below, so == null here reports that the picked-up
            // item was destroyed.
            Assert.True(item == null);
            if (item.ItemType == ItemManager.EnumItemType.Powerup)
            {
                // The upper bound of 2.21 leaves room for one 0.2 speed rise during the step.
                Assert.InRange(p.Player.MoveSpeed - before.speed, 1.99f, 2.21f);
                Assert.Equal((before.power + 5, before.mass + 1), (p.Player.Power, p.Player.CharRigidbody.mass));
                Assert.True(p.Shown("UI/Buff/Powerup"));
                p.Survive(5);
                // 5 s later the +2 speed has gone again, allowing for at most one 0.2 rise.
                Assert.InRange(p.Player.MoveSpeed - before.speed, -0.01f, 0.21f);
                Assert.Equal((before.power, before.mass), (p.Player.Power, p.Player.CharRigidbody.mass));
            }
            else if (item.ItemType == ItemManager.EnumItemType.Slow)
            {
                Assert.True(enemy.Slow);
                // Slow halves each enemy's speed, and the speed returns to base after 5 s.
                Assert.Equal(enemy.BaseMoveSpeed / 2, enemy._MoveSpeed);
                Assert.True(p.Shown("UI/Buff/Slow"));
                p.Survive(5);
                Assert.Equal(enemy.BaseMoveSpeed, enemy._MoveSpeed);
            }
            else
            {
                Assert.True(p.Chars.Fever);
                // Waits out the fever before the next pickup.
                p.Survive(8);
            }
        }
        Assert.Equal(3, seen.Count);
        int last = p.Items.Max(x => x._Index);
        // Waits frame by frame, at most 300 × 0.02 = 6 s, for an item with a higher _Index. Every
        // 50th frame the Player is put back at the origin so that it never falls off.
        for (int f = 0; p.Items.All(x => x._Index <= last) && f < 300; f++)
            p.Do(f % 50 == 0 ? "place Player 0 -0.5 0" : "wait 0", "wait 0.02");
        Item fresh = p.Items.Single(x => x._Index > last);
        // The new item must still exist after 9.9 s and be gone by 10.1 s, so an item's lifetime
        // is about 10 s.
        p.Survive(9.9);
        Assert.True(fresh != null);
        p.Survive(0.2);
        Assert.True(fresh == null);
    }
}
