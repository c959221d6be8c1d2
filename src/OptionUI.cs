/*
 * Syncs the options panel with the current settings each time it is enabled. If a SoundManager
 * object exists, the sound and BGM sliders take their values from SoundManager.instance. The
 * On/Off check images show the vibration flag held by Project.Common. When the panel is disabled,
 * data is saved through the manager's DataManager.
 */
using UnityEngine;

public class OptionUI : MonoBehaviour
{
    GameObject Sound;
    GameObject BGM;
    GameObject On;
    GameObject Off;
    private void OnEnable()
    {
        GameObject _Object = GameObject.Find("SoundManager");
        // Slider values are read from SoundManager.instance only when a scene object named
        // SoundManager is found; otherwise both sliders keep their current values.
        if (_Object != null)
        {
            Sound = GameObject.Find("SoundBar");
            if (Sound != null)
            {
                UnityEngine.UI.Slider _Slider = Sound.GetComponent<UnityEngine.UI.Slider>();
                if (_Slider != null)
                {
                    _Slider.value = SoundManager.instance.SoundVolume;
                }
            }
            BGM =GameObject.Find("BgmBar");
            if (BGM != null)
            {
                UnityEngine.UI.Slider _Slider = BGM.GetComponent<UnityEngine.UI.Slider>();
                if (_Slider != null)
                {
                    _Slider.value = SoundManager.instance.BGMVolume;
                }
            }

        }

        On = GameObject.Find("OnCheck");
        if (On != null)
        {
            Transform _OnCheck = On.transform.FindChild("Image");
            if (_OnCheck != null)
            {
                // On's image and Off's image are always set to opposite states. So when both
                // objects exist, exactly one check mark is visible: vibration on shows On's and
                // hides Off's.
                if (Project.Common.GetInstance().IsVibrate == true)
                {
                    On.transform.FindChild("Image").gameObject.SetActive(true);
                }
                else
                {
                    On.transform.FindChild("Image").gameObject.SetActive(false);
                }
            }
        }          
        Off = GameObject.Find("OffCheck");
        if (Off != null)
        {
            Transform _OffCheck = Off.transform.FindChild("Image");
            if (_OffCheck != null)
            {
                if (Project.Common.GetInstance().IsVibrate == true)
                {
                    Off.transform.FindChild("Image").gameObject.SetActive(false);
                }
                else
                {
                    Off.transform.FindChild("Image").gameObject.SetActive(true);
                }
            }
        }
    }
    private void OnDisable()
    {
        // Hiding or closing the panel is what triggers the save; nothing in this class saves while
        // it is open.
        Manager.GetInstance().DataManager.Save();
    }
}
