/*
 * Checks the numeric rules directly on a live round: speed and power clamps, the three-second
 * touch window that decides a kill, the combo window and the score formula.
 */
using Project;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: clamps, the kill timer, the combo window and the score.</summary>
public class RuleTests
{
    [Fact]
    public void SpeedIsClampedAndPowerFlooredAndLockedInFever()
    {
        using var p = new Play();
        p.Round();
        p.Player.MoveSpeed = 20;
        p.Player.TurnSpeed = 1;
        // MoveSpeed is capped at 10 and TurnSpeed is raised to at least 4.
        Assert.Equal((10f, 4f), (p.Player.MoveSpeed, p.Player.TurnSpeed));
        p.Player.Power = 3;
        // Power never drops below 11, and during fever it is held at 21 whatever value is set.
        Assert.Equal(11f, p.Player.Power);
        p.Do("key F12 down");
        p.Player.Power = 50;
        Assert.Equal(21f, p.Player.Power);
    }

    [Fact]
    public void OnlyAnEnemyTouchedWithinThreeSecondsIsAKill()
    {
        using var p = new Play();
        // An enemy dropped below the floor without being touched is not a kill.
        p.Round().Do($"place {p.Enemy().name} 0 -5 0", "wait 0.8");
        Assert.Equal(0, p.C.KillCount);
        string name = p.Enemy().name;
        // The enemy is touched for 0.06 s, then the two are parted for 3 s. The timer resets to 0,
        // so the later fall does not count.
        p.Do("place Player 0 -0.5 -6", $"place {name} 0 -0.5 -5", "wait 0.06", $"place {name} -7 -0.5 7", "place Player 7 -0.5 -7", "wait 3");
        Assert.Equal(0f, p.Enemy().TimeForKillCount);
        p.Do($"place {name} 0 -5 0", "wait 0.8");
        Assert.Equal(0, p.C.KillCount);
        Assert.Equal(1, p.C.EnemyCount);
    }

    [Fact]
    public void ALateKillClosesTheComboWithoutBonus()
    {
        using var p = new Play();
        // A kill 2.5 s after the previous one resets the combo to 0 with no bonus. The next kill
        // starts a new combo at 1.
        p.Round().Kill().Survive(2.5).Kill();
        Assert.Equal((2, 0, 0), (p.C.KillCount, p.C.ComboCount, p.C.BonusScore));
        p.Kill();
        Assert.Equal((3, 1, 0), (p.C.KillCount, p.C.ComboCount, p.C.BonusScore));
    }

    [Fact]
    public void ScoreIsFiveAKillFiveAWholeSecondAndTheBonus()
    {
        using var p = new Play();
        p.C.KillCount = 12;
        p.C.PlayTime = 30.7f;
        p.C.BonusScore = 15;
        // 12 kills × 5 = 60; 30.7 s truncates to 30 and 30 × 5 = 150; 60 + 150 + 15 = 225.
        Assert.Equal((60, 150, 225), (p.C.GetKillScore(), p.C.GetTimeScore(), p.C.GetNowScore()));
    }
}
