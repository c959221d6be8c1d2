/*
 * Runs an enemy on a Rigidbody. Each physics step it picks the nearest target among the player and
 * the other enemies, faces it, walks toward it and counts down TimeForKillCount. A collision with
 * a rigid body pushes that body and drops the current target, so a new one is chosen next step; it
 * also arms the kill timer when the body is the player. The first Stage contact after Initialize
 * reports the enemy to the event manager once.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class EnemyMove : MonoBehaviour
{
    private bool _Create = false;
    public bool Create
    {
        get { return _Create; }
        set { _Create = value; }
    }

    public float _MoveSpeed = 1.0f;
    public float _TurnSpeed = 1.0f;
    [SerializeField]
    float _BaseMoveSpeed;
    public float BaseMoveSpeed
    {
        get;
        set;
    }    
    
    float _Power;
    public float Power
    {
        get { return _Power; }
        set { _Power = value; }
    }

    public Transform _Transform;
    public Rigidbody _Rigidbody;
    Vector3 _MoveDirection;

    public Transform _targetTransform;
    float _maxRange;
    public float MaxRange
    {
        get { return _maxRange; }
    }


    /// <summary>
    /// Counts down each physics step and is floored at 0 by the setter; a hit on the player sets it
    /// to 3.
    /// </summary>
    private float _timeForKillCount;
    public float TimeForKillCount
    {
        get { return _timeForKillCount; }
        set
        {
            if (value < 0)
            {
                _timeForKillCount = 0.0f;
            }
            else
            {
                _timeForKillCount = value;
            }
        }
    }

    public bool Slow
    {
        get;
        set;
    }
    
    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Can be called again beyond Start; each call re-arms Create, clears the target and retags the
    /// object as Enemy.
    /// </summary>
    public void Initialize()
    {
        Create = true;
        _maxRange = 10.0f;

        _Transform = gameObject.GetComponent<Transform>();
        _Rigidbody = gameObject.GetComponent<Rigidbody>();

        _MoveDirection = Vector3.zero;

        _targetTransform = null;

        Slow = false;

        if(_Transform != null)
        {
            _Transform.tag = "Enemy";
        }
    }

    void FixedUpdate()
    {
        AutoTarget();
        AutoMove();

        TimeForKillCount -= Time.deltaTime;
    }

    void AutoMove()
    {
        if (_targetTransform != null)
        {
            // Normalizing happens before y is zeroed, so a height difference shortens the step;
            // e.g. offset (3,4,0) normalizes to (0.6,0.8,0), becomes (0.6,0,0) and moves at 60% of
            // _MoveSpeed.
            Vector3 directionForTarget = Vector3.Normalize(_targetTransform.position - _Transform.position);
            directionForTarget.y = 0;

            Quaternion rotationForDir = Quaternion.LookRotation(directionForTarget);
            // Rotation snaps to face the target at once, with no turn rate.
            _Transform.rotation = rotationForDir;

            // Forward steps and animation happen only while y is below -0.1.
            if (_Transform.position.y < -0.1f)
            {
                _MoveDirection = directionForTarget * _MoveSpeed * Time.deltaTime;
                if (!_Transform.GetComponent<Animation>().isPlaying)
                {
                    _Transform.GetComponent<Animation>().Play();
                }
                _Rigidbody.MovePosition(_Transform.position + _MoveDirection);
            }
        }
    }

    void OnCollisionEnter(Collision Col)
    {
        if (Col.rigidbody)
        {
            Vector3 TargetPos = Col.transform.forward.normalized;
            Vector3 EnemyPos = transform.forward;
            EnemyPos.y = 0.5f;

            EnemyPos = Vector3.Normalize(EnemyPos);

            float Dot = Vector3.Dot(TargetPos, EnemyPos);

            Vector3 PowerPos = Vector3.zero;

            // Dot is set to 1 right after being computed. The impulse is therefore the normalized,
            // lifted forward direction times the other body's x scale times Power; e.g. scale 2
            // and Power 3 give a magnitude of 6.
            Dot = 1;
            if (Dot < 0)
            {
                Dot *= -1;
                PowerPos = EnemyPos * (Col.transform.localScale.x * Power * Dot);
            }
            else
            {
                PowerPos = EnemyPos * (Col.transform.localScale.x * Power * Dot);
            }

            Col.rigidbody.AddForce(PowerPos, ForceMode.Impulse);
            _Transform.GetComponent<Animation>().Stop();
            Col.transform.GetComponent<Animation>().Stop();

            // Clearing the target makes AutoTarget search again on the next physics step.
            _targetTransform = null;   
            
            if(Col.gameObject.tag == "Player")
            {
                TimeForKillCount = 3.0f;
            }     
        }

        if (Col.transform.tag.Equals("Stage"))
        {
            // Create stays true from Initialize until the first Stage contact, so CreateEnemy runs
            // once per Initialize.
            if (Create)
            {
                Manager.GetInstance().EventManager.CreateEnemy(gameObject);
                Create = false;
            }
        }
    }

    void AutoTarget()
    {
        // An existing target is kept until a collision clears it, even if something closer
        // appears.
        if (_targetTransform != null)
        {
            return;
        }


        // Without a player, the starting limit is 100, so only enemies closer than 100 units can
        // be picked; with a player, the player's distance becomes the limit.
        float minDistance = 100.0f;
        Transform player = null;

        if (Manager.GetInstance().CharacterManager.Player != null)
        {
            player = Manager.GetInstance().CharacterManager.Player.transform;
        }

        if (player != null)
        {
            minDistance = Vector3.Distance(transform.position, player.position);
            _targetTransform = player;
        }

        for (int i = 0; i < Manager.GetInstance().EnemyManager.EnemyList.Count; i++)
        {
            Project.Enemy target = Manager.GetInstance().EnemyManager.EnemyList[i];

            // The enemy skips its own entry. A tie keeps the earlier pick because the test is
            // strictly less than.
            if (target._GO != gameObject)
            {
                float distance = Vector3.Distance(transform.position, target._GO.transform.position);

                if (distance < minDistance)
                {
                    _targetTransform = target._GO.transform;
                    minDistance = distance;
                }
            }
        }
    }
}
