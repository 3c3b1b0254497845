using UnityEngine;

public class KeyTuto : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("Tuto") >= 3)
        {
            gameObject.SetActive(false);
        }
    }
}
