/*
 * Spawns an item of a random kind at a random spot on the stage every _CreateInterval seconds of
 * play and keeps the live items in a list, each tagged with a running index. ProcessItem, called
 * with an item's index, removes that item and applies its effect: Powerup and Slow are timed
 * changes undone after _BuffTime by coroutines, and Fever is handed to CharacterManager. Items
 * mark themselves through ToBeDestroyed and are swept each frame. RemoveAllItem clears the items,
 * the timers and the spawn clock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Project;

/// <summary>
/// Puts an item of a random type on the stage every few seconds while the round runs, removes the
/// items that have expired, and applies the item that the player touched.
/// </summary>
public class ItemManager : MonoBehaviour
{
    /// <summary>
    /// Powerup, Slow and Fever match UIManager.BuffImage's indices 0, 1 and 2.
    /// </summary>
    public enum EnumItemType
    {
        None,
        Powerup,
        Slow,
        Fever,
    }

    [SerializeField]
    private string _ItemPrefabStr = "Prefabs/Item";
    [SerializeField]
    private float _CreateInterval = 5.0f;
    [SerializeField]
    private float _StageRange = 7.0f;
    [SerializeField]
    private float _ItemHeight = -0.5f;
    [SerializeField]
    private float _BuffTime = 5.0f;
    [SerializeField]
    private float _PowerupSpeed = 2.0f;
    [SerializeField]
    private float _PowerupPower = 5.0f;
    [SerializeField]
    private float _PowerupMass = 1.0f;
    [SerializeField]
    private float _SlowRate = 0.5f;

    private List<Item> _ItemList = new List<Item>();
    private int _CreateCount = 0;
    private float _ElapsedTime = 0.0f;

    void Update()
    {
        // Walks backwards because RemoveItem takes entries out of the list being walked; expired
        // items are swept even when the round is not running.
        for (int i = _ItemList.Count - 1; i >= 0; i--)
        {
            if (_ItemList[i].ToBeDestroyed)
            {
                RemoveItem(_ItemList[i]);
            }
        }

        if (Manager.GetInstance().GameManager.GameState != gameState.Start)
        {
            return;
        }

        _ElapsedTime += Time.deltaTime;
        // The clock resets to 0, dropping any overshoot; with 0.02 s frames at normal speed, a 5 s
        // interval spawns an item about every 250 frames.
        if (_ElapsedTime >= _CreateInterval)
        {
            _ElapsedTime = 0.0f;
            CreateItem();
        }
    }

    private void CreateItem()
    {
        // x and z are drawn from -7 to 7 (the float Range includes both ends), and the height is
        // fixed at -0.5.
        Vector3 Pos = new Vector3(Random.Range(-_StageRange, _StageRange), _ItemHeight, Random.Range(-_StageRange, _StageRange));
        GameObject GO = (GameObject)Instantiate(Resources.Load(_ItemPrefabStr), Pos, Quaternion.identity);
        _CreateCount++;
        GO.name = "Item" + _CreateCount;

        Item NewItem = GO.GetComponent<Item>();
        NewItem._Index = _CreateCount;
        // Integer Random.Range excludes its upper bound: Range(1, 4) gives 1, 2 or 3, that is
        // Powerup, Slow or Fever, never None.
        NewItem.ItemType = (EnumItemType)Random.Range((int)EnumItemType.Powerup, (int)EnumItemType.Fever + 1);
        _ItemList.Add(NewItem);
    }

    public void ProcessItem(int Index)
    {
        // An index not in the list, because the item was already taken or expired, is ignored, so
        // a second report for the same item does nothing.
        Item Target = _ItemList.Find(i => i._Index == Index);
        if (Target == null)
        {
            return;
        }
        EnumItemType Type = Target.ItemType;
        RemoveItem(Target);

        UIManager UI = Manager.GetInstance().UIManager;
        if (Type == EnumItemType.Powerup)
        {
            StartCoroutine(UI.BuffImage(0, _BuffTime));
            StartCoroutine(PowerupTime());
        }
        else if (Type == EnumItemType.Slow)
        {
            StartCoroutine(UI.BuffImage(1, _BuffTime));
            StartCoroutine(SlowTime());
        }
        else if (Type == EnumItemType.Fever)
        {
            Manager.GetInstance().CharacterManager.StartFeverTime();
        }
    }

    IEnumerator PowerupTime()
    {
        CharacterManager Character = Manager.GetInstance().CharacterManager;
        Character.SpeedUpDown(_PowerupSpeed);
        Character.PowerUpDown(_PowerupPower);
        Character.MassUpDown(_PowerupMass);

        // Powerups stack: each adds its amounts, and its own coroutine subtracts them again
        // _BuffTime later.
        yield return new WaitForSeconds(_BuffTime);

        Character.SpeedUpDown(-_PowerupSpeed);
        Character.PowerUpDown(-_PowerupPower);
        Character.MassUpDown(-_PowerupMass);
    }

    IEnumerator SlowTime()
    {
        // A copy of the current enemies, so enemies spawned during the slow keep their normal
        // speed and the restore loop touches exactly the set that was slowed.
        List<Enemy> Slowed = new List<Enemy>(Manager.GetInstance().EnemyManager.EnemyList);
        foreach (Enemy Target in Slowed)
        {
            Target._EnemyMove.Slow = true;
            // Speed is set from BaseMoveSpeed, not multiplied, so a second Slow still gives half
            // speed with _SlowRate 0.5, not a quarter.
            Target._EnemyMove._MoveSpeed = Target._EnemyMove.BaseMoveSpeed * _SlowRate;
        }

        yield return new WaitForSeconds(_BuffTime);

        foreach (Enemy Target in Slowed)
        {
            // Enemies destroyed in the meantime are skipped.
            if (Target._GO != null)
            {
                Target._EnemyMove.Slow = false;
                Target._EnemyMove._MoveSpeed = Target._EnemyMove.BaseMoveSpeed;
            }
        }
    }

    public void RemoveAllItem()
    {
        // Every coroutine started here stops, including the buff images' coroutines, and the spawn
        // clock restarts from 0.
        StopAllCoroutines();
        _ElapsedTime = 0.0f;
        while (_ItemList.Count > 0)
        {
            RemoveItem(_ItemList[0]);
        }
    }

    private void RemoveItem(Item Target)
    {
        _ItemList.Remove(Target);
        Destroy(Target.gameObject);
    }
}
