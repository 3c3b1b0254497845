/*
 * Every 3 seconds, checks whether the local player has come within 5 units of this fire while not
 * yet marked as in a campfire. On entry it sets the player's campfire flags and sends
 * SELF_HPDOWN_REQ_SEND with this object's SN. It refreshes the craft list on entry and on every
 * later check while the flag stays set.
 */
using UnityEngine;

public class CampFire : MonoBehaviour
{

    private float firetimer;
    public bool IsEat;

    void Update()
    {
        
       firetimer += Time.deltaTime;
       // The timer resets to 0, so checks happen about every 3 seconds and never every frame.
       if(firetimer >= 3.0f)
       {
           firetimer = 0;
           if(BattleManager.current.myPlayer != null)
           {
               if (BattleManager.current.myPlayer.IsIncampFire == false)
               {
                   if (Vector3.Distance(transform.position, BattleManager.current.myPlayer.transform.position) < 5.0f)
                   {
                       BattleManager.current.myPlayer.IsIncampFire = true;
                       // The eat flag is only ever set here, on entry, for fires marked IsEat.
                       if (IsEat == true)
                           BattleManager.current.myPlayer.IsIncampFireEat = true;

                       NetworkObj obj = GetComponent<NetworkObj>();
                       if (obj != null)
                           CPacketSender.SELF_HPDOWN_REQ_SEND(obj.GetSN());

                       CraftManager.current.OnListUpdate();
                   }
               }
               else
               {
                   CraftManager.current.OnListUpdate();
               }
           }
       }    
    }
}
