/*
 * Stores a mute setting under SoundOn and applies it through AudioListener.pause. A stored 1 means
 * muted, so the toggle is shown inverted: Start turns the toggle on when sound plays, and
 * SetOnoffSound treats an on toggle as sound enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundOnOff : MonoBehaviour {

    public Toggle soundtoggle;
    public void SetOnoffSound(bool select)
    {
        // Inverted because the toggle means sound on while pause means muted: a toggle switched
        // off pauses audio and stores 1.
        select = !select;
        AudioListener.pause = select;

        if(select)
        {
            SecurityPlayerPrefs.SetInt("SoundOn", 1);
        }
        else
        {
            SecurityPlayerPrefs.SetInt("SoundOn", 0);
        }

    }
	// Use this for initialization
	void Start () {
        if(SecurityPlayerPrefs.GetInt("SoundOn",0)==1)
        {
            AudioListener.pause = true;
        }
        else
        {
            AudioListener.pause = false;
        }
        if(soundtoggle!=null)
        {
            if (SecurityPlayerPrefs.GetInt("SoundOn", 0) == 1)
            {
                soundtoggle.isOn = false;
            }
            else
            {
                soundtoggle.isOn = true;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
