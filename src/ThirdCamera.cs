/*
 * Keeps the camera behind its target at a fixed distance along world back and a fixed height,
 * moving it in LateUpdate whenever the game state is not None. When the character is dead, the
 * camera drops to y = 0 with no height or shake. Shake() loads intensity and decay from the
 * serialized bases. Each frame, the camera is then offset randomly within that radius until
 * intensity falls to zero. Start caches the transform that LateUpdate moves.
 */
using UnityEngine;

public class ThirdCamera : MonoBehaviour 
{
	public Transform _Target; //Target Follow
    private Transform _Transform;//CameraTransform my

    public Transform Target
    {
        get { return _Target; }
        set { _Target = value; }
    }
    public Transform CamTransform
    {
        get { return _Transform; }
    }

    /// <summary>
    /// Camera Shake
    /// </summary>
    [SerializeField]
    private float _BaseShakeIntensity;
    [SerializeField]
    private float _BaseShakeDecay;

    private float _ShakeIntensity;
    private float _ShakeDecay;




    public float _Distance = 10.0f;    //Distances To Follow
    public float _Height = 5.0f;       //Distance To PlayerHeight;

    void Start () 
	{
        _Transform = this.gameObject.GetComponent<Transform>();
	}

    void LateUpdate()
    {
        if(!Manager.GetInstance().GameManager.GameState.Equals(Project.gameState.None))
        {
			if(Manager.GetInstance().CharacterManager.CharacterMoveScript.CharState == Project.objectState.Death)
			{
				Vector3 _NewTargetPos = _Target.position - (Vector3.forward * _Distance);
				_NewTargetPos.y = 0;
				_Transform.position = _NewTargetPos;
			}
			else
			{
				_Transform.position = _Target.position - (Vector3.forward * _Distance) + (Vector3.up * _Height);
                if(_ShakeIntensity > 0)
                {
                    _Transform.position = _Transform.position + Random.insideUnitSphere * _ShakeIntensity;
                    // Example: intensity 0.5 and decay 0.1 give offsets of up to 0.5, 0.4, 0.3,
                    // 0.2 and 0.1 on successive frames. A decay of zero or less keeps the shake
                    // going.
                    _ShakeIntensity -= _ShakeDecay;
                }
			}
		}
    }
    /// <summary>
    /// Random Shake
    /// </summary>
    public void Shake()
    {
        _ShakeIntensity = _BaseShakeIntensity;
        _ShakeDecay = _BaseShakeDecay;
    }
}
