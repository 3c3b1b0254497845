/*
 * Binds a text input to the stored ID: Start fills the field from it, and OnSetNick writes the
 * given name back and saves.
 */
using UnityEngine;
using UnityEngine.UI;
public class NickSetting : MonoBehaviour {

    public InputField myInput;
	public void Start () {

        myInput.text = SecurityPlayerPrefs.GetString("ID",string.Empty);
	}
	
    public void OnSetNick(string name)
    {
        SecurityPlayerPrefs.SetString("ID",name);
        SecurityPlayerPrefs.Save();
    }

}
