/*
 * A pickup that spins at 200 degrees per second around its vertical axis, with its x tilt held at
 * -90. It flags itself for destruction after 10 seconds, and on player contact hands its index to
 * the item manager and plays a sound.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public int _Index;

    private bool _ToBeDestroyed;
    public bool ToBeDestroyed
    {
        get { return _ToBeDestroyed; }
        set { _ToBeDestroyed = value; }
    }

    private float _YRot;
    private float _Age = 10.0f;

    private GameObject _ItemObj = null;
    private ItemManager.EnumItemType _ItemType = ItemManager.EnumItemType.None;
    public ItemManager.EnumItemType ItemType
    {
        get { return _ItemType; }
        set { _ItemType = value; }
    }
    // Use this for initialization
    void Start()
    {
        _ItemObj = gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // Only sets ToBeDestroyed once the age drops below zero; nothing here destroys the object.
        _Age -= Time.deltaTime;
        if (_Age < 0)
        {
            ToBeDestroyed = true;
        }

        _YRot += Time.deltaTime * 200.0f;
        // Wraps to 0 rather than subtracting 360, e.g. 361 becomes 0.
        if (_YRot > 360)
            _YRot = 0;

        transform.rotation = Quaternion.Euler(new Vector3(-90, _YRot, 0));
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            Manager.GetInstance().ItemManager.ProcessItem(_Index);
            SoundManager.instance.PlaySoundOnce("buff");
        }
    }
}
