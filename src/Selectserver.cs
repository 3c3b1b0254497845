/*
 * Keeps a dropdown in step with the stored server choice: Start selects the index saved under
 * svid, and OnchangeVal saves each new selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class Selectserver : MonoBehaviour {

    public Dropdown myServer;

	// Use this for initialization
	void Start () {
        int currentServer =  SecurityPlayerPrefs.GetInt("svid", 0);
        myServer.value = currentServer;
	}
	
	public void OnchangeVal(int index)
    {
        SecurityPlayerPrefs.SetInt("svid", index);
        SecurityPlayerPrefs.Save();
    }
}
