/*
 * Drives the player character on a Rigidbody: each physics step it pushes the character forward,
 * turns it while the character manager's turn flags are set, and raises speed over time. Speed,
 * turn rate and power are clamped in their setters against base and maximum values read from the
 * character manager singleton, so every write, including those in Start and AddSpeed, passes
 * through those bounds. Collisions with other rigid bodies apply an impulse and trigger feedback,
 * while contacts with Stage-tagged objects track the Ground flag that shapes that impulse.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class CharacterMove : MonoBehaviour
{
    private float _MoveSpeed;
    public float MoveSpeed
    {
        get { return _MoveSpeed;  }
        set
        {
            // The value is clamped into the range BaseMoveSpeed to BaseMaxSpeed, both read at
            // write time; e.g. with bounds 3 and 8, writing 10 stores 8 and writing 1 stores 3.
            float BaseMoveSpeed = Manager.GetInstance().CharacterManager.BaseMoveSpeed;
            float MaxMoveSpeed = Manager.GetInstance().CharacterManager.BaseMaxSpeed;
            if (value < BaseMoveSpeed)
            {
                _MoveSpeed = BaseMoveSpeed;
            }
            else if (value > MaxMoveSpeed)
            {
                _MoveSpeed = MaxMoveSpeed;
            }
            else
            {
                _MoveSpeed = value;
            }
        }
    }

    private float _TurnSpeed;
    public float TurnSpeed
    {
        get { return _TurnSpeed; }
        set
        {
            // The lower bound is BaseTurnSpeed, but the upper bound is BaseMaxSpeed, the same cap
            // used for MoveSpeed, so turn rate and move speed share one ceiling.
            float BaseTurnSpeed = Manager.GetInstance().CharacterManager.BaseTurnSpeed;
            float MaxMoveSpeed = Manager.GetInstance().CharacterManager.BaseMaxSpeed;
            if (value < BaseTurnSpeed)
            {
                _TurnSpeed = BaseTurnSpeed;
            }
            else if (value > MaxMoveSpeed)
            {
                _TurnSpeed = MaxMoveSpeed;
            }
            else
            {
                _TurnSpeed = value;
            }
        }
    }

    private float _MaxSpeed;
    public float MaxSpeed
    {
        get { return _MaxSpeed; }
        set { _MaxSpeed = value; }
    }

    private float _Power;
    public float Power
    {
        get { return _Power; }
        set {
            // While Fever is on, writes are dropped entirely and the value set before Fever stays
            // in effect; otherwise only a floor of BasePower applies, with no upper limit.
            if (Manager.GetInstance().CharacterManager.Fever)
            {
                return;
            }

            float BasePower = Manager.GetInstance().CharacterManager.BasePower;
            if (value < BasePower)
            {
                _Power = BasePower;
            }
            else
            {
                _Power = value;
            }
        }
    }

    private Project.objectState _charState;
    public Project.objectState CharState
    {
        get { return _charState; }
        set { _charState = value; }
    }

    private Transform _Transform;
    public Transform CharTransform
    {
        get { return _Transform; }
        set { _Transform = value; }
    }

    private Rigidbody _Rigidbody;
    public Rigidbody CharRigidbody
    {
        get { return _Rigidbody; }
        set { _Rigidbody = value; }
    }

    private Vector3 _MoveDirection;
    public Vector3 MoveDirection
    {
        get { return _MoveDirection; }
        set { _MoveDirection = value; }
    }

    private float _ElapsedTimeForAddSpeed;
    public float ElapsedTimeForAddSpeed
    {
        get { return _ElapsedTimeForAddSpeed; }
        set { _ElapsedTimeForAddSpeed = value; }
    }

    /// <summary>
    /// Starts true and is set again in Start; the collision handlers then update it from contact
    /// with Stage-tagged objects.
    /// </summary>
    private bool _Ground = false;
    public bool Ground
    {
        get { return _Ground; }
        set { _Ground = value; }
    }

    private AudioSource _AudioSource;
    public AudioSource EffectSound
    {
        get { return _AudioSource; }
        set { _AudioSource = value; }
    }

    void Start()
    {
        EffectSound = GetComponent<AudioSource>();

        CharTransform = gameObject.GetComponent<Transform>();
        CharRigidbody = gameObject.GetComponent<Rigidbody>();

        MoveDirection = Vector3.zero;

        // The base values are written through the clamping setters, so each lands inside the
        // bounds those setters enforce.
        MoveSpeed = Manager.GetInstance().CharacterManager.BaseMoveSpeed;
        TurnSpeed = Manager.GetInstance().CharacterManager.BaseTurnSpeed;
        MaxSpeed = Manager.GetInstance().CharacterManager.BaseMaxSpeed;
        Power = Manager.GetInstance().CharacterManager.BasePower;

        CharState = Project.objectState.Move;
        Ground = true;
    }

    void FixedUpdate()
    {
        // Nothing moves, turns or accelerates while the game state is Count.
        if (Manager.GetInstance().GameManager.GameState != Project.gameState.Count)
        {
            // The coroutine's work runs synchronously up to its single yield, so the forward step
            // happens during this call; a new coroutine is started every physics step.
            StartCoroutine(ForwardMove());

            // Both flags can be set at once, in which case a left and a right turn are both
            // applied in the same step.
            if (Manager.GetInstance().CharacterManager.LeftTurn)
            {
                LeftTurn();
            }

            if (Manager.GetInstance().CharacterManager.RightTurn)
            {
                RightTurn();
            }

            AddSpeed();
        }
    }

    IEnumerator ForwardMove()
    {
        // No forward step or animation is applied unless the character's y position is below
        // -0.15. The offset per step is forward times MoveSpeed times the step time; e.g. a speed
        // of 5 and a 0.02 s step give 0.1 units.
        if (CharTransform.position.y < -0.15f)
        {
            MoveDirection = CharTransform.forward.normalized * MoveSpeed * Time.deltaTime;
            if (!CharTransform.GetComponent<Animation>().isPlaying)
            {
                CharTransform.GetComponent<Animation>().Play();
            }

            // MovePosition moves the body through the physics engine instead of setting the
            // transform directly.
            CharRigidbody.MovePosition(CharTransform.position + MoveDirection);
        }

        yield return null;
    }

    void LeftTurn()
    {
        if (CharTransform != null)
        {
            // The target is the current right vector flipped, which is 90 degrees to the left; it
            // is recomputed every step from the new rotation, so holding the turn keeps the
            // character rotating.
            Quaternion Rot = Quaternion.LookRotation(CharTransform.right.normalized * -1.0f);

            // Slerp moves a fraction fixedDeltaTime times TurnSpeed toward that target; e.g. 0.02
            // times 5 gives 0.1, about 9 degrees per step. Slerp clamps fractions above 1.
            CharTransform.rotation = Quaternion.Slerp(CharTransform.rotation, Rot, Time.fixedDeltaTime * TurnSpeed);
        }
    }

    void RightTurn()
    {
        if (CharTransform != null)
        {
            Quaternion Rot = Quaternion.LookRotation(CharTransform.right.normalized);

            CharTransform.rotation = Quaternion.Slerp(CharTransform.rotation, Rot, Time.fixedDeltaTime * TurnSpeed);
        }
    }

    void AddSpeed()
    {
        // Time accumulates across physics steps. Once it passes 10 seconds, speed and turn rate
        // each rise by the manager's AddSpeed and the timer resets, so increases come roughly
        // every 10 seconds.
        ElapsedTimeForAddSpeed += Time.deltaTime;
        if (ElapsedTimeForAddSpeed > 10.0f)
        {
            // Increments stop once MoveSpeed reaches MaxSpeed; a sum past BaseMaxSpeed is cut back
            // by the setter, e.g. 7 plus 2 with a cap of 8 stores 8.
            if (MoveSpeed < MaxSpeed)
            {
                MoveSpeed += Manager.GetInstance().CharacterManager.AddSpeed;
                TurnSpeed += Manager.GetInstance().CharacterManager.AddSpeed;
            }

            ElapsedTimeForAddSpeed = 0.0f;
        }
    }
    void OnCollisionEnter(Collision Col)
    {
        // Only bodies with a Rigidbody receive an impulse. Stage contacts are handled in the else
        // branch, so a Stage object that has a Rigidbody takes this branch instead.
        if (Col.rigidbody)
        {
            Vector3 PowerPos = Vector3.zero;
            Vector3 CharacterPos = CharTransform.forward;

            // While grounded, the push direction gets an upward part before normalizing. For
            // example, forward (0,0,1) becomes (0,0.5,1), about (0,0.447,0.894), and a Power of 10
            // gives an impulse of about (0,4.47,8.94).
            if (Ground)
            {
                CharacterPos.y = 0.5f;
            }

            CharacterPos = Vector3.Normalize(CharacterPos);

            PowerPos = CharacterPos * _Power;

            Col.rigidbody.AddForce(PowerPos, ForceMode.Impulse);

            // Vibration requires both the shared IsVibrate setting and an Android or iPhone
            // runtime.
            if (Project.Common.GetInstance().IsVibrate)
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Handheld.Vibrate();
                }
            }
            
            // During Fever, each hit adds 5 to the shared bonus score.
            if (Manager.GetInstance().CharacterManager.Fever)
            {
                Project.Common.GetInstance().BonusScore += 5;
            }

            CharTransform.GetComponent<Animation>().Stop();
            // Stop is called directly on both Animation lookups, so both this object and the other
            // one need an Animation component.
            Col.transform.GetComponent<Animation>().Stop();

            Manager.GetInstance().EventManager.CollidedEffect(CharTransform.position);
            GameObject.Find("Camera").GetComponent<ThirdCamera>().Shake();

            // The sound plays only if an object named SoundManager exists in the scene; the sound
            // manager itself is reached through SoundManager.instance.
            GameObject SoundManagerObject = GameObject.Find("SoundManager");
            if (SoundManagerObject != null)
            {
                SoundManager.instance.PlaySoundOnce("crash_pong", EffectSound);
            }
        }
        else if(Col.gameObject.tag == "Stage")
        {
            Ground = true;
            Manager.GetInstance().CharacterManager.CharacterEffectShow(CharacterManager.EffectType.en_dust, true);
        }
    }

    void OnCollisionExit(Collision col)
    {
        if (col.gameObject.tag == "Stage")
        {
            // Leaving Stage contact clears Ground, so later pushes get no upward part before
            // normalizing, and it hides the dust effect.
            Ground = false;
            Manager.GetInstance().CharacterManager.CharacterEffectShow(CharacterManager.EffectType.en_dust, false);
        }
    }
}
