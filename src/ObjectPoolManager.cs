/*
 * Keeps named pools of prefab copies made in Awake under this object. The static TryGetNextObject
 * hands out inactive copies, setting position and rotation before activating so OnEnable already
 * sees them. For pools with a positive lifeTime, each handed-out object is registered in
 * remainTimes, and Update counts it down and turns it off at zero. AllDisable clears every timer
 * and turns off every pooled object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 이름별 오브젝트 풀. 수명이 있는 풀의 오브젝트는 그 시간 뒤에 스스로 꺼짐
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
    [System.Serializable]
    public class Pool
    {
        public string name;
        public GameObject prefab;
        public int count;
        public float lifeTime; // 0 이면 자동으로 꺼지지 않음

        /// <summary>
        /// Rebuilt in Awake, so the inspector never fills this list.
        /// </summary>
        [System.NonSerialized]
        public List<GameObject> objects = new List<GameObject>();
    }

    private static ObjectPoolManager sInstance = null;
    public static ObjectPoolManager Instance
    {
        get
        {
            return sInstance;
        }
        private set
        {

        }
    }

    [SerializeField]
    private List<Pool> pools = new List<Pool>();

    private Dictionary<string, Pool> poolDic = new Dictionary<string, Pool>();
    // 켜진 뒤 꺼질 때까지 남은 시간 (다시 꺼내면 새로 덮어씀)
    private Dictionary<GameObject, float> remainTimes = new Dictionary<GameObject, float>();
    /// <summary>
    /// Reused each frame to copy keys, since remainTimes changes while being walked.
    /// </summary>
    private List<GameObject> timeKeys = new List<GameObject>();

    private void Awake()
    {
        sInstance = this;

        foreach (Pool pool in pools)
        {
            pool.objects = new List<GameObject>();
            for (int i = 0; i < pool.count; i++)
            {
                GameObject obj = Instantiate(pool.prefab);
                obj.transform.SetParent(transform);
                obj.SetActive(false);
                pool.objects.Add(obj);
            }
            // Add throws on a duplicate pool name.
            poolDic.Add(pool.name, pool);
        }
    }

    /// <summary>
    /// 해당 풀의 꺼진 오브젝트 하나를 위치, 회전을 주고 켬. 없으면 false
    /// </summary>
    public static bool TryGetNextObject(string poolName, Vector3 position, Quaternion rotation, out GameObject obj)
    {
        obj = null;

        Pool pool;
        // Relies on sInstance set by Awake; an unknown name returns false with obj null.
        if (!sInstance.poolDic.TryGetValue(poolName, out pool))
            return false;

        foreach (GameObject temp in pool.objects)
        {
            if (!temp.activeSelf)
            {
                obj = temp;
                break;
            }
        }

        // If every object is active the call returns false; the pool does not grow.
        if (obj == null)
            return false;

        obj.transform.position = position;
        obj.transform.rotation = rotation;

        // A lifeTime of zero or less adds no timer, so the object stays on until its own code or
        // AllDisable turns it off.
        if (pool.lifeTime > 0f)
            sInstance.remainTimes[obj] = pool.lifeTime;

        obj.SetActive(true);
        return true;
    }

    private void Update()
    {
        timeKeys.Clear();
        timeKeys.AddRange(remainTimes.Keys);

        foreach (GameObject obj in timeKeys)
        {
            // Example: 0.5 s left with a 0.02 s frame leaves 0.48; at 0 or below the object turns
            // off.
            float remain = remainTimes[obj] - Time.deltaTime;
            if (remain > 0f)
            {
                remainTimes[obj] = remain;
            }
            else
            {
                remainTimes.Remove(obj);
                obj.SetActive(false);
            }
        }
    }

    public void AllDisable()
    {
        remainTimes.Clear();

        foreach (Pool pool in pools)
        {
            foreach (GameObject obj in pool.objects)
            {
                obj.SetActive(false);
            }
        }
    }
}
