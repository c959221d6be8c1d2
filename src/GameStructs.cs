/*
 * Serializable data holders for per-enemy spawn, force and movement values and for a server
 * address.
 */
using UnityEngine;

[System.Serializable]
public class EnemyInfo
{
    public string _enemyPrefabStr;
    public float _power;
    public float _mass;
    public int _startTime;
    public float _moveSpeed;
    public float _baseScale;
}

[System.Serializable]
public class SettingInfo
{
    public string _serverUrl;
}
