/*
 * Initializes the shared common state and, on success, sets the game state to Ready.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{
    void Awake()
    {
        if (!Project.Common.GetInstance().Initialization())
        {
            return;
        }

        Manager.GetInstance().GameManager.GameState = Project.gameState.Ready;
    }
}
