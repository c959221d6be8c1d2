/*
 * Routes player input and menu actions to the manager singletons. Update maps keys onto the public
 * handlers: Escape exits, F12 starts fever time, and arrow presses and releases switch the turn
 * flags along with matching button visuals. The other handlers pause and resume through
 * Time.timeScale, switch scenes and adjust volumes. They also toggle vibration with its checkmark
 * images and send the player's name and high score to the server.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Event : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Project.Common.GetInstance().ApplicationExit();
        }

        if (Input.GetKeyDown(KeyCode.F12))
        {
            Manager.GetInstance().CharacterManager.StartFeverTime();
        }

        // Press and release are handled separately, so a turn stays on from key down until key up.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            LeftDown();
        }

        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            LeftUp();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            RightDown();
        }

        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            RightUp();
        }
    }

    /// <summary>
    /// Each turn handler pairs a flag change with a UI change, keeping the flag and the button
    /// display in step.
    /// </summary>
    public void LeftDown()
    {
        Manager.GetInstance().CharacterManager.LeftTurnOn();
        Manager.GetInstance().UIManager.DownL();
    }

    public void LeftUp()
    {
        Manager.GetInstance().CharacterManager.LeftTurnOff();
        Manager.GetInstance().UIManager.UpL();
    }

    public void RightDown()
    {
        Manager.GetInstance().CharacterManager.RightTurnOn();
        Manager.GetInstance().UIManager.DownR();
    }

    public void RightUp()
    {
        Manager.GetInstance().CharacterManager.RightTurnOff();
        Manager.GetInstance().UIManager.UpR();
    }

    public void Restart()
    {
        Manager.GetInstance().GameManager.ReStart();
    }

    public void Exit()
    {
        Project.Common.GetInstance().ApplicationExit();
    }

    public void Pause()
    {
        // Pausing is refused during Count and happens only when timeScale is exactly 1, so a
        // second call while paused does nothing.
        if(Manager.GetInstance().GameManager.GameState == Project.gameState.Count)
        {
            return;
        }

        if (Time.timeScale == 1.0f)
        {
            Manager.GetInstance().UIManager.Pause();
            Manager.GetInstance().GameManager.GameState = Project.gameState.Pause;
            Time.timeScale = 0.0f;           
        }                
    }

    public void Resume()
    {
        // Resume acts only when timeScale is exactly 0; it then restores it to 1 and sets the game
        // state to Start.
        if(Time.timeScale == 0.0f)
        {
            Manager.GetInstance().UIManager.Resume();
            Manager.GetInstance().GameManager.GameState = Project.gameState.Start;
            Time.timeScale = 1.0f;
        }        
    }

    public void StartGame()
    {
        // Scenes are loaded by build index here and in GotoMain.
        SceneManager.LoadScene(2);
        // LoadScene completes on a later frame, so the music stops before the scene changes.
        SoundManager.instance.StopMusic();
    }

    public void EndGame()
    {
        Manager.GetInstance().GameManager.GameOver();
    }    

    public void Ranking()
    {
        Manager.GetInstance().NetworkManager.GetScoreOnServer(0, 99);
    }

    public void CloseRanking()
    {
        SceneManager.UnloadScene("Ranking");
    }

    public void GotoMain()
    {
        SceneManager.LoadScene(1);
    }

    public void SoundVolume(float Value)
    {
        // Volume changes are applied only if a SoundManager object exists in the scene.
        GameObject SoundManagerObject = GameObject.Find("SoundManager");
        if (SoundManagerObject != null)
        {
            SoundManager.instance.SoundVolume = Value;
        }
    }

    public void BGMVolume(float Value)
    {
        GameObject SoundManagerObject = GameObject.Find("SoundManager");
        if (SoundManagerObject != null)
        {
            SoundManager.instance.BGMVolume = Value;
        }
    }

    public void VibrateOn()
    {
        // Runs only on an actual change: it sets the shared flag, shows OnCheck's Image child and
        // hides OffCheck's. Missing objects or children are skipped.
        if (!Project.Common.GetInstance().IsVibrate)
        {
            Project.Common.GetInstance().IsVibrate = true;
            GameObject OnCheck = GameObject.Find("OnCheck");
            if (OnCheck != null)
            {
                Transform t = OnCheck.transform.FindChild("Image");
                if (t != null)
                {
                    OnCheck.transform.FindChild("Image").gameObject.SetActive(true);
                }
            }
            GameObject OffCheck = GameObject.Find("OffCheck");
            if (OffCheck != null)
            {
                Transform t = OffCheck.transform.FindChild("Image");
                if (t != null)
                {
                    OffCheck.transform.FindChild("Image").gameObject.SetActive(false);
                }
            }
        }
    }

    public void VibrateOff()
    {
        // Mirrors VibrateOn: it clears the flag, hides OnCheck's image and shows OffCheck's.
        if (Project.Common.GetInstance().IsVibrate)
        {
            Project.Common.GetInstance().IsVibrate = false;
            GameObject OnCheck = GameObject.Find("OnCheck");
            if (OnCheck != null)
            {
                Transform t = OnCheck.transform.FindChild("Image");
                if (t != null)
                {
                    OnCheck.transform.FindChild("Image").gameObject.SetActive(false);
                }
            }
            GameObject OffCheck = GameObject.Find("OffCheck");
            if (OffCheck != null)
            {
                Transform t = OffCheck.transform.FindChild("Image");
                if (t != null)
                {
                    OffCheck.transform.FindChild("Image").gameObject.SetActive(true);
                }
            }
        }
    }

    public void SendName()
    {
        // Any exception, such as a missing NameForRanking object or InputField, is swallowed, and
        // the caller gets no sign of failure.
        try
        {
            InputField Name = GameObject.Find("NameForRanking").GetComponent<InputField>();
            if (string.IsNullOrEmpty(Name.text) == false)
            {
                // A name is accepted only with three or more characters; it is stored in the
                // shared state and sent along with the high score.
                if (Name.text.Length >= 3)
                {
                    Project.Common.GetInstance().Name = Name.text;
                    Manager.GetInstance().NetworkManager.SaveScoreOnServer(Name.text, Project.Common.GetInstance().HighScore);
                }
            }
        }
        catch
        {

        }
    }
}
