using UnityEngine;

public class Main : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Starts the title track when this scene's object starts.
        SoundManager.instance.PlayMusic("title");
    }
}
