/*
 * Every four seconds, after a three-second delay, this spawns or removes one NPC under each anchor
 * depending on the local player's distance. It also offers that anchor's quest when the player
 * stands close.
 */
using UnityEngine;

public class NPCManager : MonoBehaviour {
    public Transform[] NpcPos;
    public GameObject[] NpcPrefabs;

    void Start()
    {
        InvokeRepeating("loop", 3.0f, 4.0f);
    }

    void loop()
    {
        if (BattleManager.current.myPlayer != null)
        {
            // The quest button is cleared on each tick, so it stays shown only while some anchor
            // within 5 units turns it back on below.
            QuestManager.current.DisActive();
            for (int i = 0; i < NpcPos.Length; ++i)
            {
                // Squared distance is compared against squared radii: 900 for the 30-unit spawn
                // range and 25 for the 5-unit quest range.
                float dist = Vector3.SqrMagnitude(NpcPos[i].position - BattleManager.current.myPlayer.transform.position);
                if (dist < 30.0f * 30.0f)
                {
                    if (NpcPos[i].transform.childCount == 0)
                    {
                        // NpcPrefabs[i] pairs with NpcPos[i], and the quest index passed on below
                        // is the same i.
                        GameObject go = Instantiate(NpcPrefabs[i]);
                        go.transform.SetParent(NpcPos[i].transform);
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localRotation = Quaternion.identity;
                    }

                    if (dist < 5 * 5 && QuestManager.current != null)
                    {
                        QuestManager.current.BtnActive(i);
                    }
                }
                else
                {
                    if (NpcPos[i].transform.childCount != 0)
                    {
                        Destroy(NpcPos[i].transform.GetChild(0).gameObject);
                    }
                }
            }
        }
    }
}
