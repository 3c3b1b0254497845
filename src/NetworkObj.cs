/*
 * Networked actor component that holds the server SN and drives NavMesh movement, chasing and
 * attack animation for synced objects. The target comes either from a server-given SN, resolved
 * through BattleManager by findLoop, or from FindEnemy's nearest scan. Update runs the timed
 * removal first, then chase or attack, then Run animation and facing. Remote positions arrive
 * through PosMove. Hits are started by AnimAttack calling aniAttack.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.AI;
using System;

/// <summary>
/// 대미지 주고받고, 오브젝트 임시 기능 담당.
/// </summary>
public class NetworkObj : MonoBehaviour
{

    protected int m_SN;
    public int m_Level = 1;

    protected Animator animator;
    /// <summary>
    /// -1 means no target SN.
    /// </summary>
    private int m_targetSn = -1;
    protected NavMeshAgent m_Nav;
    public Transform target;
    public float TargetDistance;
    protected float speed = 3;
    protected float direction = 3;

    // 0:appear 1: ramdompposion 2:item 3: exit
    public int ObjType = -1;

    protected float movingtimer;
    public ObjectState objstate;
    public Vector3 originPos;
    private float originSpeed;

    protected Vector3 vMoveDir;

    private float Destroytimer;
    private bool DeadMode;
    /// <summary>
    /// Looks up the user at most three times, one second apart: immediately, then after 1 s and
    /// after 2 s. It stops early once found. If the user never appears, target stays null.
    /// </summary>
    private System.Collections.IEnumerator findLoop()
    {
        int count = 3;
        NetworkObj objDest = null;
        while (target == null)
        {
            objDest = BattleManager.current.FindUser(m_targetSn);
            if (objDest != null)
            {
                target = objDest.transform;
            }
            yield return new WaitForSeconds(1.0f);
            count--;
            if (count <= 0)
            {
                break;
            }
        }
       

    }
    public int GetTargetSN()
    {
        return m_targetSn;
    }
    /// <summary>
    /// Passing -1 only records the SN; the current target Transform is left as is. Any other SN
    /// drops the current target so findLoop looks the new one up. The coroutine is started by
    /// name, so renaming findLoop breaks it.
    /// </summary>
    public void SetTargetsn(int sn)
    {
        m_targetSn = sn;
        if(m_targetSn != -1)
        {
            target = null;
            StartCoroutine("findLoop");
        }
    }
    public int GetSN()
    {
        return m_SN;       
    }
    public void SetSN(int sn)
    {
        m_SN = sn;
    }
    void Awake()
    {
        objstate = GetComponent<ObjectState>();
        if(ObjType == 2 || ObjType == 3)
        {
            return;
        }
        animator = GetComponent<Animator>();
        m_Nav = GetComponent<NavMeshAgent>();
        if(m_Nav != null)
            originSpeed = m_Nav.speed;
    }
    public void SetAtkAnim(int iIndex)
    {
        animator.SetInteger("AnimState", iIndex);
    }
    /// <summary>
    /// Skips the local player's own SN. y is pinned to the current height. When 3 or more units
    /// behind, speed becomes originSpeed plus distance minus 1 to catch up. Example: with
    /// originSpeed 3.5 and a distance of 6, speed is 8.5.
    /// </summary>
    public void PosMove(Vector3 pos)
    {
        if (ObjType == 2 || ObjType == 3)
        {
            return;
        }
        if(m_SN == BattleManager.current.m_MySN)
        {
            return;
        }
        pos.y = transform.position.y;        
        
        animator.SetBool("Atk", false);
        float dis = Vector3.Distance(transform.position, pos);

        if (dis >= 3)
        {
            dis = dis-1;
            m_Nav.speed = originSpeed + dis;
        }
        else m_Nav.speed = originSpeed;
        m_Nav.SetDestination(pos);
        vMoveDir = pos - transform.position;
        vMoveDir.y = 0;
        vMoveDir.Normalize();
    }
    /// <summary>
    /// Requires target to be set; it is called only when a target exists.
    /// </summary>
    public void TargetMove()
    {
        
        animator.SetBool("Atk", false);
         m_Nav.speed = originSpeed;  
         m_Nav.SetDestination(target.position);      
         vMoveDir = target.position-transform.position;
         vMoveDir.y = 0;
         vMoveDir.Normalize();
    }
    /// <summary>
    /// Within ObjSize, the agent stops by aiming at its own position, attacks and turns to face the
    /// target on the flat. Within 10 units, it chases. Beyond that, it keeps its last destination.
    /// </summary>
    void AttackMode()
    {

        float dis = Vector3.Distance(target.position, transform.position);
        if (dis < objstate.ObjSize)
        {

            m_Nav.SetDestination(transform.position);
            animator.SetBool("Atk", true);
            Vector3 lookatPos = target.position;
            lookatPos.y = transform.position.y;
            transform.LookAt(lookatPos);

        }
        else if (dis < 10.0f)
        {
            TargetMove();
        }
        
    }

    /// <summary>
    /// Only type 1 objects enter the delayed removal.
    /// </summary>
    public void DestroyMeStart()
    {
        if(ObjType != 1)
            return;
        DeadMode = true; 
    }
    public void DestroyMeCancel()
    {
        if (DeadMode)
        {
            DeadMode = false;
            Destroytimer = 0;
        }
    }
   protected void Update()
    {

        if (DeadMode)
        {
            Destroytimer += Time.deltaTime;
            // DeadMode stays set after the call, so DeleteUser repeats every 5 seconds until the
            // object is gone or DestroyMeCancel runs.
            if (Destroytimer >= 5.0f)
            {
                BattleManager.current.DeleteUser(m_SN, false);
                Destroytimer = 0f;
            }
        }
       


        if (ObjType == 2 || ObjType == 3)
        {
            return;
        }
        if (ObjType == 0)
        {
            // Type 0 objects drop their target once 15 units or more from originPos. With no
            // target, they then walk back there through PosMove.
            if (Vector3.Distance(transform.position, originPos) >= 15.0f)
            {
                target = null;
            }
        }
       
        if (target != null)
            AttackMode();
        else
        {
            animator.SetBool("Atk", false);
            if (ObjType == 0)
            {
                PosMove(originPos);
            }
            
        }

            // Run is on while the agent is farther than stoppingDistance from its path end. This
            // holds for both chase and synced moves.
            if (Vector3.Distance(transform.position, m_Nav.pathEndPosition) <= m_Nav.stoppingDistance)
            {
                animator.SetBool("Run", false);

            }
            else
            {
                animator.SetBool("Run", true);
                if (vMoveDir.x != 0 || vMoveDir.z != 0)
                {
                   

                    Quaternion newrotation = Quaternion.LookRotation(vMoveDir);

                    // Turns only when more than 2 degrees off, easing at 11 times delta time
                    // toward the last move direction.
                    if (Quaternion.Angle(transform.rotation, Quaternion.LookRotation(vMoveDir)) > 2)
                    transform.rotation = Quaternion.Lerp(transform.rotation, newrotation, Time.deltaTime * 11.0f);

                }

            }
        
    }
    /// <summary>
    /// Sends the clear request only when a target was set, so repeated calls send it once.
    /// </summary>
    public void Targetnull()
    {
        if (target != null)
        {
            target = null;           
            CPacketSender.ATTACKSTART_REQ_SEND(-1);
        }
    }
    /// <summary>
    /// Picks the nearest object tagged Enemy within 30 units. For example, with enemies at 12 and
    /// 25 it picks 12, and with one at 40 none is chosen. The chosen object must carry a
    /// NetworkObj, whose SN is stored and sent. With no match, TargetDistance stays at infinity.
    /// </summary>
    protected void FindEnemy()
    {
        target = null;
        Vector3 vDistance = Vector3.zero;

        GameObject[] gos;

        gos = GameObject.FindGameObjectsWithTag("Enemy");
        TargetDistance = Mathf.Infinity;
        float fDistance = 10000;
        for (int i = 0; i < gos.Length; i++)
        {
            vDistance = gos[i].transform.position - transform.position;
            fDistance = vDistance.magnitude;
            if (fDistance < 30)
            {
                if (TargetDistance > fDistance)
                {
                    TargetDistance = fDistance;
                    target = gos[i].transform;
                }
            }
        }
        if (target != null)
        {
            m_targetSn = target.GetComponent<NetworkObj>().GetSN();
           
            CPacketSender.ATTACKSTART_REQ_SEND(m_targetSn);

        }
    }
   /// <summary>
   /// Schedules the hit on the target's ObjectState by method name after timedelay: SkillAttack for
   /// index 2, otherwise Fireattack. When a type 0 attacker hits the local player, it also sends
   /// SETHP_ME_REQ_SEND with the attacker's SN. The target must also carry a NetworkObj for that
   /// check.
   /// </summary>
   public virtual void  aniAttack(float timedelay ,byte Index)
   {
        if (target != null)
        {
            ObjectState targetobj = target.GetComponent<ObjectState>();
            if(targetobj == null)
                return;
            if(Index == 2)
                target.GetComponent<ObjectState>().Invoke("SkillAttack", timedelay);
            else
                target.GetComponent<ObjectState>().Invoke("Fireattack", timedelay);
            if(BattleManager.current.m_MySN == target.GetComponent<NetworkObj>().GetSN() && ObjType == 0)
            {
                CPacketSender.SETHP_ME_REQ_SEND(m_SN);
            }
        }
   }
}
