/*
 * Drives a minimap. A singleton places enemy markers from given 2D positions and, while obj is
 * active, moves and rotates the player marker every frame to follow the main camera.
 */
using UnityEngine;

public class mapPrinter : MonoBehaviour
{
    public RectTransform player;
    Transform myplayer;
    public Transform[] EnemyList;
    public static mapPrinter current;
    public GameObject obj;
    void Awake()
    {
        if (current == null)
        {
            current = this;
        }
        else
        {
            Debug.LogError("Not Single mapPrinter");
        }
        // Every enemy marker starts hidden until EnemyMapSetting shows it.
        EnemyMapClear();
    }

    public void EnemyMapClear()
    {
        for(int i=0;i< EnemyList.Length; i++)
        {
            EnemyList[i].gameObject.SetActive(false);
        }
    }

    public void MySpot(int Index)
    {
        if(Index < EnemyList.Length)
        {
            EnemyList[Index].gameObject.SetActive(false);
        }
    }

    public void EnemyMapSetting(int Index, Vector2 pos)
    {
        // World to map conversion halves the position and then shifts it by 200, so (400, 400)
        // becomes (0, 0) and (0, 0) becomes (-200, -200).
        pos *= 0.5f;
        pos.x -= 200;
        pos.y -= 200;
        EnemyList[Index].localPosition = pos;
        EnemyList[Index].gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (!obj.activeSelf)
        {
            return;
        }
        if(myplayer == null)
        {
            myplayer = Camera.main.transform;
        }
        else
        {
            Vector3 pos = myplayer.transform.position;
            // The camera's x and z become map x and y, scaled and offset the same way as enemy
            // markers.
            pos.y = pos.z;
            pos.z = 0;
            pos *= 0.5f;
            pos.x -= 200;
            pos.y -= 200;
            player.localPosition = pos;
            Vector3 rotate = myplayer.transform.rotation.eulerAngles;
            // Yaw becomes a negative z rotation, so a camera turned 90 degrees shows the marker at
            // -90.
            rotate.z = -rotate.y;
            rotate.y = 0;
            rotate.x = 0;
            player.rotation = Quaternion.Euler(rotate);
        }
    }
}
