/*
 * Spawns the player from a prefab, points the camera at it, registers its dust and fever effects,
 * and keeps the turn flags and tuning values that other code reads. Start calls Initialization,
 * which must run before CreateCharacter because CreateCharacter adds to the dictionary
 * Initialization builds. The speed, mass, power and fever methods act on the CharacterMove
 * component of the spawned player, so they need CreateCharacter to have succeeded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterManager : MonoBehaviour
{
    public enum EffectType
    {
        en_dust,
        en_fever,

        en_max,
    }

    private bool _Fever = false;
      public bool Fever
    {
        get { return _Fever; }
        set { _Fever = value; }
    }

    private bool _LeftTurn = false;
      public bool LeftTurn
    {
        get { return _LeftTurn; }
        set { _LeftTurn = value; }
    }

    private bool _RightTurn = false;
    public bool RightTurn
    {
        get { return _RightTurn; }
        set { _RightTurn = value; }
    }

    private Dictionary<EffectType, GameObject> _EffectList;
    public Dictionary<EffectType, GameObject> EffectList
    {
        get { return _EffectList; }
        set { _EffectList = value; }
    }

    private CharacterMove _CharacterMoveScript;
    public CharacterMove CharacterMoveScript
    {
        get { return _CharacterMoveScript; }
        set { _CharacterMoveScript = value; }
    }

    private GameObject _Player;
    public GameObject Player
    {
        get { return _Player; }
        set { _Player = value; }
    }

    public float _MaxSpeed = 1.0f;
    [SerializeField]
    private float _AddSpeed = 0.2f; //+으로만적용
    [SerializeField]
    private float _BaseMoveSpeed = 4.0f;
    [SerializeField]
    private float _BaseTurnSpeed = 4.0f;
    [SerializeField]
    private float _BasePower = 11.0f;
    [SerializeField]
    private float _BaseMaxSpeed = 10.0f;
    [SerializeField]
    private float _FeverTime = 7.0f;

    public float MaxSpeed
    {
        get { return _MaxSpeed; }
        set { _MaxSpeed = value; }
    }
    public float AddSpeed
    {
        get { return _AddSpeed; }
        set { _AddSpeed = value; }
    }
    public float BaseMoveSpeed
    {
        get { return _BaseMoveSpeed; }
        set { _BaseMoveSpeed = value; }
    }
    public float BaseTurnSpeed
    {
        get { return _BaseTurnSpeed; }
        set { _BaseTurnSpeed = value; }
    }
    public float BasePower
    {
        get { return _BasePower; }
        set { _BasePower = value; }
    }
    public float BaseMaxSpeed
    {
        get { return _BaseMaxSpeed; }
        set { _BaseMaxSpeed = value; }
    }
    public float FeverTime
    {
        get { return _FeverTime; }
        set { _FeverTime = value; }
    }

    void Start()
    {
        // 초기화
        Initialization();
    }

    public void Initialization()
    {
        LeftTurn = false;
        RightTurn = false;

        Fever = false;

        if (EffectList != null)
        {            
            // 초기화
            EffectList.Clear();
        }
        // Leaves an empty dictionary so the Add calls in CreateCharacter meet no keys from an
        // earlier run, since Dictionary.Add throws on a duplicate key.
        EffectList = new Dictionary<EffectType, GameObject>();
    }

    public bool CreateCharacter()
    {
        // 오브젝트 생성
        Player = Instantiate(Resources.Load("Prefabs/Player"), Vector3.zero, Quaternion.identity) as GameObject;
        // Resources.Load gives null when no prefab exists at that path, and the cast then yields
        // null, so none of the setup below runs.
        if (Player == null) return false;
        CharacterMoveScript = Player.GetComponent<CharacterMove>();

        Player.name = "Player";

        // 카메라 타겟 설정
        GameObject.Find("Camera").GetComponent<ThirdCamera>().Target = Player.transform;

        // 먼지 이펙트 생성
        GameObject EffectObject = Manager.GetInstance().EventManager.DustEffect(Player);
        // An effect is registered only when the event manager returns an object, so either entry
        // can be absent.
        if (EffectObject != null)
            EffectList.Add(EffectType.en_dust, EffectObject);

        // 피버 이펙트 생성
        EffectObject = Manager.GetInstance().EventManager.Fever(Player);
        if (EffectObject != null)
            EffectList.Add(EffectType.en_fever, EffectObject);

        // 피버 이펙트 출력
        CharacterEffectShow(EffectType.en_fever, Fever);

        Manager.GetInstance().DataManager.Load();

        return true;
    }

    public bool DeleteCharacter()
    {
        // 오브젝트가 있으면 삭제
        if (Player != null)
        {
            Destroy(Player);

            // 카메라 타겟 해제
            GameObject.Find("Camera").GetComponent<ThirdCamera>().Target = null;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Turning one side on clears the other, but each Off call clears only its own flag: LeftTurnOn
    /// followed by RightTurnOff leaves LeftTurn true.
    /// </summary>
    public void LeftTurnOn()
    {
        LeftTurn = true;
        RightTurn = false;
    }
    public void LeftTurnOff()
    {
        LeftTurn = false;
    }
    public void RightTurnOn()
    {
        LeftTurn = false;
        RightTurn = true;
    }
    public void RightTurnOff()
    {
        RightTurn = false;
    }

    // 속도 증감
    public void SpeedUpDown(float fSpeed)
    {
        // The same amount goes to both speeds, and a negative value lowers them; 0.2 adds 0.2 to
        // each.
        CharacterMoveScript.MoveSpeed += fSpeed;
        CharacterMoveScript.TurnSpeed += fSpeed;
    }
    // 무게 증감
    public void MassUpDown(float fMass)
    {
        CharacterMoveScript.CharRigidbody.mass += fMass;
    }
    // 파워 증감
    public void PowerUpDown(float fPower)
    {
        CharacterMoveScript.Power += fPower;
    }

    public void StartFeverTime()
    {
        // A fever already running is not started again, so the values it restores stay unboosted.
        if (Fever) return;
        // StartCoroutine runs the coroutine up to its first yield before returning, so Fever is
        // already true when this method ends and a second call in the same frame is refused.
        StartCoroutine("FeverTimeCoroutine");
    }
    IEnumerator FeverTimeCoroutine()
    {
        // 피버 스킬 사용
        // 피버 동안 파워와 무게 증가
        float PrevPower = CharacterMoveScript.Power;

        // With Power 11 and mass m, fever gives 21 and m+10; if a powerup adds 2 power meanwhile,
        // power still ends at 11.
        CharacterMoveScript.Power += 10.0f;
        CharacterMoveScript.CharRigidbody.mass += 10.0f;

        Fever = true;
        CharacterEffectShow(EffectType.en_fever, Fever);

        // 음악 피치 변경
        SoundManager.instance.SetMusicPitch(1.5f);

        // 버프 이펙트 사용
        StartCoroutine(Manager.GetInstance().UIManager.BuffImage(2, FeverTime));

        // Power returns to the value captured when this fever started, not to the base value; mass
        // drops by the 10 it gained, so a powerup's mass taken or lost meanwhile still counts.
        yield return new WaitForSeconds(FeverTime);

        // The combo count is reset as the fever ends, before Fever is cleared.
        Project.Common.GetInstance().InitComboCount();

        Fever = false;
        CharacterEffectShow(EffectType.en_fever, Fever);

        // 음악 피치 되돌리기
        SoundManager.instance.SetMusicPitch(1.0f);

        // 수치 되돌리기
        CharacterMoveScript.Power = PrevPower;
        CharacterMoveScript.CharRigidbody.mass -= 10.0f;
    }

    //이펙트 컨트롤
    public void CharacterEffectShow(EffectType effectList, bool show = true)
    {
        // Throws KeyNotFoundException for any type that was never registered, such as en_max.
        EffectList[effectList].SetActive(show);
    }


    // 게임 종료
    public void BeforeGameOver()
    {
        // 캐릭터 상태 변경
        CharacterMoveScript.CharState = Project.objectState.Death;
    }
}
