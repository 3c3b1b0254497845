/*
 * On each enable, shows each event gold offer window whose saved purchase flag is still 0; windows
 * already bought are left as they are.
 */
using UnityEngine;

public class EventCashShop : MonoBehaviour
{
    public GameObject Item1Window;
    public GameObject Item2Window;
    private void OnEnable()
    {
        int g1 = SecurityPlayerPrefs.GetInt("eventgold1", 0);
        int g2 = SecurityPlayerPrefs.GetInt("eventgold2", 0);
        if (g1 == 0)
        {
            Item1Window.SetActive(true);
        }
        if (g2 == 0)
        {
            Item2Window.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
