/*
 * Button handlers that open fixed external social pages through Application.OpenURL.
 */
using UnityEngine;

public class WebPageMove : MonoBehaviour {

    public void GotoTwitterPage()
    {
        Application.OpenURL("https://twitter.com/examplestudio");
    }
    public void GotoFaceBookPage()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }
}
