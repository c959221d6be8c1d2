using UnityEngine;
using Project;

/// <summary>
/// Runs the round: sets it up when the state is Ready, advances the in-game display while it is
/// Start, ends it on GameOver and starts it again on ReStart.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Getter / Setter
    private gameState _GameState = gameState.None;
    public gameState GameState
    {
        get { return _GameState; }
        set { _GameState = value; }
    }

    [SerializeField]
    private float _ComboTimeLimit = 2.0f;
    public float ComboTimeLimit
    {
        get { return _ComboTimeLimit; }
        set { _ComboTimeLimit = value; }
    }

    [SerializeField]
    private int _MaxComboCount = 5;
    public int MaxComboCount
    {
        get { return _MaxComboCount; }
        set { _MaxComboCount = value; }
    }
    #endregion

    void Update()
    {
        if (GameState == gameState.Ready)
        {
            RoundSet();
        }
        else if (GameState == gameState.Start)
        {
            Common.GetInstance().DisplayIngame();
        }
    }

    /// <summary>
    /// The countdown sets the state to Count at once and to Start when it ends.
    /// </summary>
    private void RoundSet()
    {
        Manager.GetInstance().CharacterManager.CreateCharacter();
        Manager.GetInstance().UIManager.IngameSet();
        Common.GetInstance().DisplayInit();
        StartCoroutine(Manager.GetInstance().UIManager.SetReady());
    }

    public void GameOver()
    {
        // TBWindowShow fills in the scores and the high score only in the None state.
        GameState = gameState.None;
        Common.GetInstance().TBWindowShow("Yes", Common.GetInstance().ReStart, "No", Common.GetInstance().ApplicationExit);
        // The next round loads the saved data again, so the high score is saved here.
        Manager.GetInstance().DataManager.Save();
    }

    public void ReStart()
    {
        StopAllCoroutines();
        Manager.GetInstance().CharacterManager.StopAllCoroutines();
        Manager.GetInstance().CharacterManager.DeleteCharacter();
        Manager.GetInstance().CharacterManager.Initialization();
        Manager.GetInstance().EnemyManager.RemoveAllEnemy();
        Manager.GetInstance().ItemManager.RemoveAllItem();
        SoundManager.instance.SetMusicPitch(1.0f);

        Common.GetInstance().InitData();

        Time.timeScale = 1.0f;
        GameState = gameState.Ready;
    }
}
