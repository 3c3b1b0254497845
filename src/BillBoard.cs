/*
 * Turns the object to match the main camera's rotation every frame.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour {
    
	void Start () {
	
	}

    
    void LateUpdate()
    {

        transform.rotation = Camera.main.transform.rotation;
    }
}
