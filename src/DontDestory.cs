/*
 * Makes sure a SoundManager object and a NetworkManager object exist. It looks each up by name,
 * instantiates its prefab from Resources when absent, and then loads saved data.
 */
using UnityEngine;

public class DontDestory : MonoBehaviour
{
    void Awake()
    {
        GameObject SoundManager = GameObject.Find("SoundManager");
        if (SoundManager == null)
        {
            SoundManager = (GameObject)Instantiate(Resources.Load("Prefabs/Manager/SoundManager"), Vector3.zero, Quaternion.identity);
            // Renaming drops the clone suffix, so later Find calls by this exact name locate the
            // object.
            SoundManager.name = "SoundManager";
        }

        GameObject NetworkManager = GameObject.Find("NetworkManager");
        if (NetworkManager == null)
        {
            NetworkManager = (GameObject)Instantiate(Resources.Load("Prefabs/Manager/NetworkManager"), Vector3.zero, Quaternion.identity);
            NetworkManager.name = "NetworkManager";
        }

        Manager.GetInstance().DataManager.Load();
    }
}
