/*
 * Hides this object's renderer whenever the local player is over 200 units away, rechecking every
 * frame.
 */
using UnityEngine;

public class BackObjectCulling : MonoBehaviour
{
    Renderer mRender;
    void Start()
    {
        mRender = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {     
        if (BattleManager.current.myPlayer != null)
        {
            var dist = BattleManager.current.myPlayer.transform.position - transform.position;
            // Comparing the squared length with 40000 avoids taking a square root.
            if (dist.sqrMagnitude > 200 * 200)
            {
                mRender.enabled = false;
            }
            else
            {
                mRender.enabled = true;
            }
        }
    }
}
