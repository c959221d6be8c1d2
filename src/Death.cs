/*
 * Acts as a trigger volume for falling out of play. Anything entering it gets a splash sound and
 * water effect, and the player entering starts the pre-game-over step. On leaving, enemies are
 * removed by name and the player ends the game.
 */
using UnityEngine;

public class Death : MonoBehaviour
{
    void OnTriggerEnter(Collider Other)
    {
        GameObject SoundManagerObject = GameObject.Find("SoundManager");
        if (SoundManagerObject != null)
        {
            SoundManager.instance.PlaySoundOnce("falling_water", Other.gameObject.GetComponent<AudioSource>());
        }
        Manager.GetInstance().EventManager.WaterEffect(Other.transform.position);
        if (Other.tag.Equals("Player"))
        {
            Manager.GetInstance().CharacterManager.BeforeGameOver();
        }
    }
    void OnTriggerExit(Collider Other)
    {
        if (Other.tag.Equals("Enemy"))
        {
            Manager.GetInstance().EnemyManager.DestroyEnemy(Other.transform.name);
        }

        if (Other.tag.Equals("Player"))
        {
            Manager.GetInstance().GameManager.GameOver();
        }
    }
}
