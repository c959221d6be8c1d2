using UnityEngine;
using Project;

namespace Project
{
    /// <summary>
    /// Serializable so the whole record can be saved and loaded as one unit.
    /// </summary>
    [System.Serializable]
    public class PlayerData
    {
        public string _PlayerName;     /// Name    
        public int _Score;             /// HightScore
        public float _Sound;           /// Sepcial Sound
        public float _BGM;             /// BackGround Sound
        public bool _Vibrate;          /// Vibrate
    }

    /// <summary>
    /// Scene이 Move할때 널기 위해서 임시 보관용
    /// </summary>
    public class Enemy
    {
        /// <summary>
        /// Holds an enemy's parts while a scene changes.
        /// </summary>
        public EnemyMove _EnemyMove;    ///적 이동용 
        public GameObject _GO;          ///화면에서 보여지는 Object
        public int _Index;              ///몇번째 생성인지 고유값
    }
    /// <summary>
    /// Ranking List Class
    /// </summary>
    public class RankData
    {
        public GameObject _GO;
        public string _Name;
        public int _Score;
    }
}
