/*
 * Floating damage or message label that faces the camera and drifts upward. Its text and colour
 * are set through OnDamageText. DestroyThis hands the object back to ObjectPool.current instead of
 * destroying it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DamageText : MonoBehaviour {

void LateUpdate () {
		transform.rotation = Camera.main.transform.rotation;

        // Runs after the rotation is copied, so the local up it moves along is the camera's up, at
        // one unit per second.
        transform.Translate(Vector3.up*Time.deltaTime);
	}

    public void OnDamageText(int _Damage ,bool Critical = false)
    {
        
        Text DamageStr = transform.GetChild(0).GetComponent<Text>();
        // A negative value is shown as its absolute value in green. For example, -35 shows "35" in
        // green, while 35 shows in red.
        if(_Damage < 0)
        {
            _Damage = _Damage * -1;
            DamageStr.color = new Color(0f, 0.5f, 0f, 1f);
     
        }
        else
        {
            DamageStr.color = new Color(1f, 0.1f, 0f, 1f);
        }
        DamageStr.text = _Damage.ToString();
    }
    public void OnDamageText(String msgtext, bool Critical = false)
    {
        
        Text DamageStr = transform.GetChild(0).GetComponent<Text>();
        if (Critical)
        {
            DamageStr.color = new Color(0f, 0.5f, 0f, 1f);

        }
        else
        {
            DamageStr.color = new Color(1f, 0.1f, 0f, 1f);
        }
        DamageStr.text = msgtext;
    }
    public void DestroyThis()
    {
       ObjectPool.current.PoolObject(gameObject);
       
        
    }

}
