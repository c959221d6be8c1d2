/*
 * Caps a Unity InputField at ten characters, and each call to onChangeInput rewrites its text
 * keeping only ASCII letters and digits.
 */
using UnityEngine;

public class CharacterLimit : MonoBehaviour 
{
    public UnityEngine.UI.InputField _inputField;
	// Use this for initialization
	void Start () 
	{
	    if(_inputField != null)
        {
            _inputField.characterLimit = 10;
        }
	}
    /// <summary>
    /// English Number Control
    /// </summary>
    public void onChangeInput()
    {
        string Check = _inputField.text;
        string Char = string.Empty;
        // The checks compare character codes, so accented letters and full-width digits are
        // dropped too: "a-B 3" becomes "aB3".
        foreach(char Ch in Check)
        {
            if('a' <= Ch && Ch <= 'z')
            {
                Char += Ch;
            }
            else if('A' <= Ch && Ch <= 'Z')
            {
                Char += Ch;
            }
            else if('0' <= Ch && Ch <= '9')
            {
                Char += Ch;
            }
        }
        _inputField.text = Char;
    }
}
