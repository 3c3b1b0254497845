/*
 * Each frame, places a floor marker under the local player's current target and passes that target
 * to the target UI. With no player or no target, both are hidden.
 */
using UnityEngine;

public class TargetFloor : MonoBehaviour
{
    public Transform target;
    public TargetUI targetUI;
    // Update is called once per frame
    void Update()
    {
        if(BattleManager.current.myPlayer != null)
        {
            if(BattleManager.current.myPlayer.target != null)
            {
                target.gameObject.SetActive(true);
                Vector3 pos = BattleManager.current.myPlayer.target.position;
                pos.y += 0.15f;
                target.position = pos;
                // This script never activates targetUI itself; it only hides it, and otherwise
                // hands over the target's NetworkObj every frame.
                targetUI.SetTarget(BattleManager.current.myPlayer.target.GetComponent<NetworkObj>());
            }
            else
            {
                target.gameObject.SetActive(false);
                targetUI.gameObject.SetActive(false);
            }
        }
        else
        {
            target.gameObject.SetActive(false);
            targetUI.gameObject.SetActive(false);
        }
        
    }
}
