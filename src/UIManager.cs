/*
 * Drives the in-game UI: window switching through Common, the press tint on the left and right
 * buttons, the 3-2-1-Start countdown, the combo counter, the buff icon and a name warning. Scene
 * objects are found by name on first use and cached in properties, and Initialization clears most
 * of those caches. IngameSet opens the Ingame window, closes TBWindow and Pause, and hides the
 * countdown, buff and combo visuals, which also caches Ready, Buff and Combo. The coroutines act
 * only on objects already cached, so IngameSet has to run before them, and since the class is not
 * a MonoBehaviour, some MonoBehaviour must start them with StartCoroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Project;

public class UIManager
{
    #region Getter / Setter
    /// <summary>
    /// A single slot shared by both buttons: whichever Down call ran most recently saved the color
    /// that either Up call restores.
    /// </summary>
    private Color _OriginColor = Color.zero;
    public Color OrgColor
    {
        get { return _OriginColor; }
        set { _OriginColor = value; }
    }

    /// <summary>
    /// Each cached object starts null, which means it has not been looked up yet, and each helper
    /// retries its lookup while the value is still null.
    /// </summary>
    private GameObject _L = null;
    public GameObject L
    {
        get { return _L; }
        set { _L = value; }
    }

    private GameObject _R = null;
    public GameObject R
    {
        get { return _R; }
        set { _R = value; }
    }

    private GameObject _Ready = null;
    public GameObject Ready
    {
        get { return _Ready; }
        set { _Ready = value; }
    }

    private GameObject _Combo = null;
    public GameObject Combo
    {
        get { return _Combo; }
        set { _Combo = value; }
    }

    private GameObject _Buff = null;
    public GameObject Buff
    {
        get { return _Buff; }
        set { _Buff = value; }
    }
    #endregion

    /// <summary>
    /// GameObject.Find returns only active objects, so Buff is found only while it is still
    /// visible. After this hides it, later code depends on the cached reference, which
    /// Initialization does not clear.
    /// </summary>
    private void HideBuff()
    {
        if (Buff == null)
        {
            Buff = GameObject.Find("Buff");
        }
        if (Buff != null)
        {
            Buff.SetActive(false);
        }
    }

    private void HideReady()
    {
        if (Ready == null)
        {
            Ready = GameObject.Find("Ready");
        }

        if (Ready != null)
        {
            // Turns off each countdown child by its name: 3, 2, 1 and Start.
            GameObject IMG = Ready.transform.FindChild("3").gameObject;
            if (IMG != null)
            {
                IMG.SetActive(false);
            }
            IMG = Ready.transform.FindChild("2").gameObject;
            if (IMG != null)
            {
                IMG.SetActive(false);
            }
            IMG = Ready.transform.FindChild("1").gameObject;
            if (IMG != null)
            {
                IMG.SetActive(false);
            }
            IMG = Ready.transform.FindChild("Start").gameObject;
            if (IMG != null)
            {
                IMG.SetActive(false);
            }
        }
    }

    private void HideCombo()
    {
        if (Combo == null)
        {
            // Combo is reached through the Ingame object, and GameObject.Find skips inactive
            // objects, so Ingame must be active when this runs.
            GameObject ig = GameObject.Find("Ingame");
            if (ig != null)
            {
                Combo = ig.transform.FindChild("Combo").transform.gameObject;
            }
        }
        
        if (Combo != null)
        {
            Text comboTxt = Combo.transform.FindChild("Text").transform.GetComponent<Text>();
            if (comboTxt != null)
            {
                // Empties the count so the counter starts blank the next time ComboText shows it.
                comboTxt.text = "";
            }

            Combo.SetActive(false);
        }
    }

    #region Public Method
    public void Initialization()
    {
        // Clears the cached objects so later calls look them up again; Buff is not cleared and
        // keeps its earlier reference.
        OrgColor = Color.zero;

        L = null;
        R = null;
        Ready = null;
        Combo = null;
    }

    public void IngameSet()
    {
        // Enabling Ingame comes before HideCombo, which finds Ingame with GameObject.Find and
        // would miss it while it is inactive.
        Common.GetInstance().WindowEnabler("Ingame", true);
        Common.GetInstance().WindowEnabler("TBWindow", false);
        Common.GetInstance().WindowEnabler("Pause", false);

        HideReady();
        HideBuff();
        HideCombo();
    }

    /// <summary>
    /// Pause and Resume differ only in the state of the Pause window; both close TBWindow, and
    /// neither changes Time.timeScale.
    /// </summary>
    public void Pause()
    {
        Common.GetInstance().WindowEnabler("TBWindow", false);
        Common.GetInstance().WindowEnabler("Pause", true);
    }

    public void Resume()
    {
        Common.GetInstance().WindowEnabler("TBWindow", false);
        Common.GetInstance().WindowEnabler("Pause", false);
    }

    /// <summary>
    /// Saves the current color, then adds 255 to alpha with no clamping in between. An alpha of 0.5
    /// becomes 255.5, far above the 1.0 of full opacity.
    /// </summary>
    public void DownL()
    {
        if (L == null)
        {
            L = GameObject.Find("L");
        }
        if (L != null)
        {
            Image IMG = _L.transform.GetComponent<Image>();
            if (IMG != null)
            {
                OrgColor = IMG.color;
                IMG.color = IMG.color + (new Color(0, 0, 0, 255));
            }
        }
    }

    /// <summary>
    /// Restores OrgColor, so it relies on a prior DownL. If DownR ran last it applies R's saved
    /// color, and if neither has run it applies Color.zero.
    /// </summary>
    public void UpL()
    {
        if (L == null)
        {
            L = GameObject.Find("L");
        }
        if (L != null)
        {
            Image IMG = _L.transform.GetComponent<Image>();
            if (IMG != null)
            {
                IMG.color = OrgColor;
            }
        }
    }

    /// <summary>
    /// Mirrors DownL for the R button and overwrites the same OrgColor slot.
    /// </summary>
    public void DownR()
    {
        if (R == null)
        {
            R = GameObject.Find("R");
        }
        if (R != null)
        {
            Image IMG = _R.transform.GetComponent<Image>();
            if (IMG != null)
            {
                OrgColor = IMG.color;
                IMG.color = IMG.color + (new Color(0, 0, 0, 255));
            }
        }
    }

    public void UpR()
    {
        if (R == null)
        {
            R = GameObject.Find("R");
        }
        if (R != null)
        {
            Image IMG = _R.transform.GetComponent<Image>();
            if (IMG != null)
            {
                IMG.color = OrgColor;
            }
        }
    }

    /// <summary>
    /// Does nothing unless Ready was already cached, for example by IngameSet. The full countdown
    /// lasts 0.9 * 3 + 0.32 = 3.02 seconds.
    /// </summary>
    public IEnumerator SetReady()
    {
        if (Ready != null)
        {
            // WaitForSeconds counts scaled time, so a timeScale of 0 would stall the countdown;
            // resetting it to 1 keeps the waits at their stated lengths.
            Time.timeScale = 1.0f;
            // GameState stays Count for the whole countdown and becomes Start only after the Start
            // image hides again.
            Manager.GetInstance().GameManager.GameState = gameState.Count;

            HideReady();

            GameObject IMG = null;
            IMG = Ready.transform.FindChild("3").gameObject;
            if (IMG != null)
            {
                IMG.SetActive(true);
                yield return new WaitForSeconds(0.9f);
                IMG.SetActive(false);
            }
            IMG = Ready.transform.FindChild("2").gameObject;
            if (IMG != null)
            {
                IMG.SetActive(true);
                yield return new WaitForSeconds(0.9f);
                IMG.SetActive(false);
            }
            IMG = Ready.transform.FindChild("1").gameObject;
            if (IMG != null)
            {
                IMG.SetActive(true);
                yield return new WaitForSeconds(0.9f);
                IMG.SetActive(false);
            }
            IMG = Ready.transform.FindChild("Start").gameObject;
            if (IMG != null)
            {
                IMG.SetActive(true);
                yield return new WaitForSeconds(0.32f);
                IMG.SetActive(false);
            }

            HideReady();
            Manager.GetInstance().GameManager.GameState = gameState.Start;
        }

        // The final yield lets the coroutine end after one frame even when Ready is null and
        // nothing else runs.
        yield return null;
    }

    /// <summary>
    /// Shows ComboCount for ComboTimeLimit seconds, then blanks and hides the counter; a count of
    /// zero or less hides it at once. The count is read only at the start, so showing a newer count
    /// means starting this again.
    /// </summary>
    public IEnumerator ComboText()
    {
        if (Combo != null)
        {
            Combo.SetActive(true);
            Text ComboTxt = null;
            ComboTxt = Combo.transform.FindChild("Text").transform.GetComponent<Text>();
            if (ComboTxt != null)
            {
                if (Common.GetInstance().ComboCount > 0)
                {
                    ComboTxt.text = "" + Common.GetInstance().ComboCount;
                    // If another ComboText starts during this wait, this earlier run still blanks
                    // and hides the counter when its own wait ends.
                    yield return new WaitForSeconds(Manager.GetInstance().GameManager.ComboTimeLimit);
                }
                ComboTxt.text = "";
                Combo.SetActive(false);
            }
        }

        yield return null;
    }
    /// <summary>
    /// Shows exactly one buff icon: index 0 shows Powerup, 1 shows Slow, and any other value, such
    /// as 2 or -1, shows Fever. After time seconds the whole Buff object hides, and nothing happens
    /// unless Buff is cached.
    /// </summary>
    public IEnumerator BuffImage(int buffIndex, float time)
    {
        if (Buff != null)
        {
            Buff.SetActive(true);
            if (buffIndex == 0)
            {
                GameObject Img = Buff.transform.FindChild("Powerup").transform.gameObject;
                if (Img != null)
                {
                    Img.SetActive(true);
                }
                Img = Buff.transform.FindChild("Slow").transform.gameObject;
                if (Img != null)
                {
                    Img.SetActive(false);
                }
                Img = Buff.transform.FindChild("Fever").transform.gameObject;
                if (Img != null)
                {
                    Img.SetActive(false);
                }
            }
            else if(buffIndex == 1)
            {
                GameObject Img = Buff.transform.FindChild("Powerup").transform.gameObject;
                if (Img != null)
                {
                    Img.SetActive(false);
                }
                Img = Buff.transform.FindChild("Slow").transform.gameObject;
                if (Img != null)
                {
                    Img.SetActive(true);
                }
                Img = Buff.transform.FindChild("Fever").transform.gameObject;
                if (Img != null)
                {
                    Img.SetActive(false);
                }
            }
            else
            {
                GameObject Img = Buff.transform.FindChild("Powerup").transform.gameObject;
                if (Img != null)
                {
                    Img.SetActive(false);
                }
                Img = Buff.transform.FindChild("Slow").transform.gameObject;
                if (Img != null)
                {
                    Img.SetActive(false);
                }
                Img = Buff.transform.FindChild("Fever").transform.gameObject;
                if (Img != null)
                {
                    Img.SetActive(true);
                }
            }

            // This is scaled time: with timeScale at 0.5, a time of 5 lasts 10 real seconds.
            yield return new WaitForSeconds(time);
            Buff.SetActive(false);
        }

        yield return null;
    }
    /// <summary>
    /// The lookup runs on every call without caching. Transform lookups reach inactive children, so
    /// the warning can be shown again after being hidden, but Canvas itself must be active for
    /// GameObject.Find.
    /// </summary>
    public void SameNameExistsOnOff(bool bShow)
    {
        GameObject WarningObj = GameObject.Find("Canvas").transform.FindChild("Panel").FindChild("SameNameWarning").transform.gameObject;
        WarningObj.SetActive(bShow);
    }
    #endregion
}
