/*
 * Moves a NavMeshAgent from joystick input when there is no target. When there is one, it chases
 * and faces the target, switching the Run and Atk animator flags by distance. Space picks the
 * nearest Enemy-tagged object within 6 units when no target is set. MoveBegin and MoveEnd resume
 * and stop the agent.
 */
using UnityEngine;
using UnityEngine.AI;

public class Playermovement : MonoBehaviour {
    Vector3 PrePos;
    Animator animator;
    Vector2 m_vJoyDir;
    Vector3 MoveDir;
    NavMeshAgent m_Nav;
    public Transform target;
    public float TargetDistance = 0;
    /// <summary>
    /// Passed by reference to JoystickToEvents.Do, which may change them.
    /// </summary>
    float speed = 3.0f;
    float direction=3.0f;

    public void JoyStickMove(Vector2 _direction)
    { m_vJoyDir = _direction; }

    /// <summary>
    /// Aims the agent 3 units ahead in the stick direction. Each frame it turns a fraction of
    /// deltaTime times 11 of the remaining angle toward that direction.
    /// </summary>
    void Move()
    {
        
        JoystickToEvents.Do(transform, Camera.main.transform, ref speed, ref direction, out MoveDir, m_vJoyDir);
        if (MoveDir.sqrMagnitude == 0)
            return;
        m_Nav.SetDestination(transform.position + MoveDir.normalized * 3.0f);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(MoveDir.normalized), Time.deltaTime * 11);
    }



    /// <summary>
    /// Moves like Move but keeps facing the target, with the target's height set to 0. It feeds the
    /// move direction, split into forward and right parts, to the z and x animator floats, so a
    /// target must be set.
    /// </summary>
    void AttackMove()
    {
        JoystickToEvents.Do(transform, Camera.main.transform, ref speed, ref direction, out MoveDir, m_vJoyDir);
        if (MoveDir.sqrMagnitude == 0)
            return;
        m_Nav.SetDestination(transform.position + MoveDir.normalized * 3.0f);

        Vector3 Targetpos = target.position;
        Targetpos.y = 0.0f;
        transform.LookAt(Targetpos);

        float z = Vector3.Dot(transform.forward, MoveDir);
        float x = Vector3.Dot(transform.right, MoveDir);
        animator.SetFloat("x", x);
        animator.SetFloat("z", z);
        PrePos = this.gameObject.transform.position;
    }

    public void MoveBegin()
    {
        PrePos = transform.position;
        m_Nav.Resume();
        animator.SetBool("Run", true);
    }

    public void MoveEnd()
    {
        animator.SetBool("Run", false);
        m_Nav.Stop();
        m_Nav.SetDestination(this.transform.position);
    }
    
    void Awake()
    {
        animator = GetComponent<Animator>();
        m_Nav = GetComponent<NavMeshAgent>();
    }
    /// <summary>
    /// Within 1.5 units the agent stops and Atk replaces Run. Otherwise it chases the target's
    /// current position every frame.
    /// </summary>
    void MoveFollow()
    {

        Vector3 Targetpos = target.position;
        Targetpos.y = transform.position.y;
        transform.LookAt(Targetpos);

        float distance = Vector3.Distance(target.position, transform.position);
        if (distance < 1.5f)
        {
            m_Nav.Stop();
            animator.SetBool("Atk", true);
            animator.SetBool("Run", false);
        }
        else
        {
            animator.SetBool("Atk", false);
            animator.SetBool("Run", true);
            m_Nav.Resume();
            m_Nav.SetDestination(target.position);
        }
    }

    void Update()
    {
       
        if (target == null)
        {
            Move();
        }
        else
        {
            MoveFollow();
        }

        // With a target set, Space runs MoveFollow a second time in the same frame.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (target == null)
                FindEnemy();
            else
                MoveFollow();
        }
    }

    /// <summary>
    /// Clears the target first, so with nothing within 6 units the player ends up without a target.
    /// The closest object in range wins.
    /// </summary>
    void FindEnemy()
    {
        target = null;
        Vector3 Distance = Vector3.zero;
        GameObject[] ObjStation = GameObject.FindGameObjectsWithTag("Enemy");
        TargetDistance = float.PositiveInfinity;
       float disDistance = 10000.0f;

        for (int i = 0; i < ObjStation.Length; i++)
        {
            Distance = ObjStation[i].transform.position - transform.position;
            disDistance = Distance.magnitude;
            if (disDistance < 6.0f)
            {
                if (TargetDistance > disDistance)
                {
                    TargetDistance = disDistance;
                    target = ObjStation[i].transform;
                }
            }
        }
    }
}
