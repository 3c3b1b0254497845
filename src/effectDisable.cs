/*
 * Returns this effect to the object pool lifetimer seconds after each enable.
 */
using UnityEngine;

public class effectDisable : MonoBehaviour
{
    public float lifetimer = 3f;
    private void OnEnable()
    {
        Invoke("Die", lifetimer);
    }

    void Die()
    {
        ObjectPool.current.PoolObject(gameObject);
    }
}
