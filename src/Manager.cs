using UnityEngine;

/// <summary>
/// Singleton like Common. The MonoBehaviour managers are found through their objects and found
/// again once a scene change has destroyed the old ones; the plain managers are made once.
/// </summary>
public class Manager
{
    private static Manager instance;

    public static Manager GetInstance()
    {
        if (instance == null)
        {
            instance = new Manager();
        }
        return instance;
    }

    private Manager()
    {
    }

    #region Getter / Setter
    private GameManager _GameManager;
    public GameManager GameManager
    {
        get { return _GameManager = FindManager(_GameManager, "GameManager"); }
    }

    private CharacterManager _CharacterManager;
    public CharacterManager CharacterManager
    {
        get { return _CharacterManager = FindManager(_CharacterManager, "CharacterManager"); }
    }

    private EnemyManager _EnemyManager;
    public EnemyManager EnemyManager
    {
        get { return _EnemyManager = FindManager(_EnemyManager, "EnemyManager"); }
    }

    private ItemManager _ItemManager;
    public ItemManager ItemManager
    {
        get { return _ItemManager = FindManager(_ItemManager, "ItemManager"); }
    }

    private NetworkManager _NetworkManager;
    public NetworkManager NetworkManager
    {
        get { return _NetworkManager = FindManager(_NetworkManager, "NetworkManager"); }
    }

    private UIManager _UIManager = new UIManager();
    public UIManager UIManager
    {
        get { return _UIManager; }
    }

    private EventManager _EventManager = new EventManager();
    public EventManager EventManager
    {
        get { return _EventManager; }
    }

    private DataManager _DataManager = new DataManager();
    public DataManager DataManager
    {
        get { return _DataManager; }
    }
    #endregion

    /// <summary>
    /// A destroyed manager compares equal to null, so it is looked up again by its object's name.
    /// </summary>
    private static T FindManager<T>(T cached, string name) where T : Component
    {
        if (cached != null)
        {
            return cached;
        }
        GameObject managerObject = GameObject.Find(name);
        return managerObject != null ? managerObject.GetComponent<T>() : null;
    }

    /// <summary>
    /// For a freshly loaded round scene: false when one of its managers is missing.
    /// </summary>
    public bool Initialization()
    {
        UIManager.Initialization();

        return CharacterManager != null && GameManager != null && EnemyManager != null && ItemManager != null;
    }
}
