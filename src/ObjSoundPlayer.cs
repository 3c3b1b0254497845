/*
 * Plays the footstep source whenever the parent Animator's Run flag is on and the source is
 * silent. Dead and Hit play the swing and hit sources.
 */
using UnityEngine;

public class ObjSoundPlayer : MonoBehaviour {
    private Animator anim;
    public AudioSource Footaudio;
    public AudioSource Swingaudio;
    public AudioSource Hitaudio;
	void Start () {
        anim = GetComponentInParent<Animator>();
	}
    
    public void Dead()
    {
        Swingaudio.Play();
    }
    public void Hit()
    {
        Hitaudio.Play();
    }

    void Update()
    {

        if (!Footaudio.isPlaying)
        {
            if (anim.GetBool("Run"))
            {
                Footaudio.Play();
            }
        }
        
    }
}
