/*
 * Escape opens the quit window, and OnExitGame opens the result window.
 */
using UnityEngine;

public class QuitManager : MonoBehaviour {


    public GameObject QuitWindow;
    public GameObject ResultWindow;

	void Start () {
	
	}


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitWindow.SetActive(true);
        }
    }

    public void OnExitGame()
    {
        ResultWindow.SetActive(true);
    }


}
