using UnityEngine;

/// <summary>
/// Makes the effect objects from their prefabs. Effects at a point remove themselves after a
/// short time; the player's dust and fever effects follow the player as its children.
/// </summary>
public class EventManager
{
    private float _EffectTime = 1.0f;

    public GameObject DustEffect(GameObject Target)
    {
        return ChildEffect("Prefabs/Effect/Dust", Target);
    }

    public GameObject Fever(GameObject Target)
    {
        return ChildEffect("Prefabs/Effect/Fever", Target);
    }

    public void CollidedEffect(Vector3 Pos)
    {
        PointEffect("Prefabs/Effect/Collided", Pos);
    }

    public void WaterEffect(Vector3 Pos)
    {
        PointEffect("Prefabs/Effect/Water", Pos);
    }

    /// <summary>
    /// The landing effect when an enemy first touches the stage.
    /// </summary>
    public void CreateEnemy(GameObject Enemy)
    {
        PointEffect("Prefabs/Effect/Create", Enemy.transform.position);
    }

    private GameObject ChildEffect(string PrefabStr, GameObject Target)
    {
        GameObject Effect = (GameObject)Object.Instantiate(Resources.Load(PrefabStr), Target.transform.position, Quaternion.identity);
        Effect.transform.SetParent(Target.transform, true);
        return Effect;
    }

    private void PointEffect(string PrefabStr, Vector3 Pos)
    {
        GameObject Effect = (GameObject)Object.Instantiate(Resources.Load(PrefabStr), Pos, Quaternion.identity);
        Object.Destroy(Effect, _EffectTime);
    }
}
