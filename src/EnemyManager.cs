using UnityEngine;
using System.Collections.Generic;
using Project;

/// <summary>
/// Keeps one enemy of each EnemyInfo entry on the stage once the play time has passed the entry's
/// start time, and counts the kill when an enemy the player hit falls in time.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// Set by the scene, as the inspector would.
    /// </summary>
    public List<EnemyInfo> _EnemyInfo = new List<EnemyInfo>();

    /// <summary>
    /// Enemies are made above a random point within this distance of the stage's centre.
    /// </summary>
    [SerializeField]
    private float _StageRange = 7.0f;
    [SerializeField]
    private float _CreateHeight = 3.0f;

    #region Getter / Setter
    private List<Enemy> _EnemyList = new List<Enemy>();
    public List<Enemy> EnemyList
    {
        get { return _EnemyList; }
    }

    /// <summary>
    /// The enemy that each EnemyInfo entry keeps on the stage.
    /// </summary>
    private Dictionary<int, Enemy> _EntryEnemy = new Dictionary<int, Enemy>();
    #endregion

    void Update()
    {
        if (Manager.GetInstance().GameManager.GameState != gameState.Start)
        {
            return;
        }

        for (int i = 0; i < _EnemyInfo.Count; i++)
        {
            if (Common.GetInstance().PlayTime >= _EnemyInfo[i]._startTime && !_EntryEnemy.ContainsKey(i))
            {
                CreateEnemy(i);
            }
        }
    }

    private void CreateEnemy(int Entry)
    {
        EnemyInfo Info = _EnemyInfo[Entry];
        Vector3 Pos = new Vector3(Random.Range(-_StageRange, _StageRange), _CreateHeight, Random.Range(-_StageRange, _StageRange));
        GameObject GO = (GameObject)Instantiate(Resources.Load(Info._enemyPrefabStr), Pos, Quaternion.identity);

        Common.GetInstance().CurCreateCount++;
        GO.name = "Enemy" + Common.GetInstance().CurCreateCount;
        GO.transform.localScale = Vector3.one * Info._baseScale;
        GO.GetComponent<Rigidbody>().mass = Info._mass;

        EnemyMove Move = GO.GetComponent<EnemyMove>();
        Move.Power = Info._power;
        Move._MoveSpeed = Info._moveSpeed;
        Move.BaseMoveSpeed = Info._moveSpeed;

        Enemy NewEnemy = new Enemy();
        NewEnemy._EnemyMove = Move;
        NewEnemy._GO = GO;
        NewEnemy._Index = Common.GetInstance().CurCreateCount;
        EnemyList.Add(NewEnemy);
        _EntryEnemy[Entry] = NewEnemy;
        Common.GetInstance().EnemyCount = EnemyList.Count;
    }

    /// <summary>
    /// An enemy whose kill timer is still running when it falls is the player's kill.
    /// </summary>
    public void DestroyEnemy(string Name)
    {
        Enemy Target = EnemyList.Find(e => e._GO != null && e._GO.name == Name);
        if (Target == null)
        {
            return;
        }

        if (Target._EnemyMove.TimeForKillCount > 0)
        {
            Common.GetInstance().KillCount++;
            Common.GetInstance().ComboCounting();
            StartCoroutine(Manager.GetInstance().UIManager.ComboText());
        }

        RemoveEnemy(Target);
    }

    public void RemoveAllEnemy()
    {
        StopAllCoroutines();
        while (EnemyList.Count > 0)
        {
            RemoveEnemy(EnemyList[0]);
        }
    }

    private void RemoveEnemy(Enemy Target)
    {
        EnemyList.Remove(Target);
        foreach (KeyValuePair<int, Enemy> Pair in _EntryEnemy)
        {
            if (Pair.Value == Target)
            {
                _EntryEnemy.Remove(Pair.Key);
                break;
            }
        }
        Destroy(Target._GO);
        Common.GetInstance().EnemyCount = EnemyList.Count;
    }
}
