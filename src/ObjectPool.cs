/*
 * Keeps inactive copies of each prefab under one container object and hands them out by prefab
 * index or name. When the pool is empty and growth is allowed, it creates extra copies. Objects
 * are matched back to their list by name, so every instance is renamed to its prefab's name when
 * created. Returned objects are inactive; the caller positions and activates them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject.
    /// </summary>
    public static ObjectPool current;
    public GameObject[] prefabs;
    public List<GameObject>[] pooledObjects;
    /// <summary>
    /// Per-prefab start counts by index; prefabs past the end of this array get
    /// defaultBufferAmount.
    /// </summary>
    public int[] amountToBuffer;
    public int defaultBufferAmount = 10;
    public bool canGrow = true;
    GameObject containerObject;

    void Awake()
    {
        if(current == null)
        {
            current = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        containerObject = new GameObject("ObjectPool");

        pooledObjects = new List<GameObject>[prefabs.Length];

        int index = 0;
        foreach(GameObject o in prefabs)
        {
            pooledObjects[index] = new List<GameObject>();

            int bufferAmount;

            if (index < amountToBuffer.Length)
                bufferAmount = amountToBuffer[index];
            else
                bufferAmount = defaultBufferAmount;

            for(int i = 0; i < bufferAmount; i++)
            {
                GameObject temp = Instantiate(o);
                temp.name = o.name;
                PoolObject(temp);
            }
            index++;
        }
    }

    /// <summary>
    /// Takes the first pooled copy and detaches it from the container. A copy made through canGrow
    /// is not recorded until PoolObject receives it. An out-of-range index, or an empty list with
    /// growth off, returns null.
    /// </summary>
    public GameObject GetObject(int Index)
    {
        if (Index < 0 || Index >= pooledObjects.Length)
            return null;
        if (pooledObjects[Index].Count > 0) //0 보다 큰것은 이미 오브젝트 풀에 넣어 놓아 저장한 의미를 가지고 있슴
        {
            GameObject obj = pooledObjects[Index][0];
            pooledObjects[Index].RemoveAt(0);
            obj.transform.SetParent(null);
            return obj;
        }
        else if (canGrow)
        {
            GameObject temp = Instantiate(prefabs[Index]);
            temp.name = prefabs[Index].name;
            return temp;
        }

        return null;
    }

    ///////////////////////////////////////////////
    // string 으로 오브젝트 가져오게함
    ///////////////////////////////////////////////
    public GameObject GetObject(string objname)
    {
        // Only the first prefab with a matching name is used. If its list is empty and growth is
        // off, the loop breaks and null is returned, as it is for an unknown name.
        for(int i = 0; i < prefabs.Length; i++)
        {
            GameObject obj = prefabs[i];
            if (obj.name == objname)
            {
                if (pooledObjects[i].Count > 0) 
                {
                    GameObject objp = pooledObjects[i][0];
                    pooledObjects[i].RemoveAt(0);
                    objp.transform.SetParent(null);
                    return objp;
                }
                else if (canGrow)
                {
                    GameObject temp = Instantiate(prefabs[i]);
                    temp.name = prefabs[i].name;
                    return temp;
                }
                break;
            }
        }
        return null;
    }

    /// <summary>
    /// An object whose name matches no prefab is left active and unparented.
    /// </summary>
    public void PoolObject(GameObject obj)
    {
        for (int i = 0; i < prefabs.Length; i++)
        {
            if (prefabs[i].name == obj.name)
            { 
                obj.SetActive(false);
                obj.transform.SetParent(containerObject.transform);
                pooledObjects[i].Add(obj);
                return;
            }
        }
    }
}
