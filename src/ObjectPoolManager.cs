/*
 * Gives static access to a single ObjectPool component, adding one in Awake when none is assigned
 * or present. Pools are keyed by object name: GetObject creates a pool of three copies the first
 * time it sees a name, then hands out an instance with its inactive descendants switched back on.
 * Every static method logs an error or returns quietly when no instance exists.
 */
using UnityEngine;
using Rensaren;

public class ObjectPoolManager : Singleton<ObjectPoolManager> {

	[SerializeField]
	ObjectPool pool;
		
	protected override void Awake()
	{
		base.Awake();

		// Only the object that is the singleton instance sets up a pool, and other copies skip
		// this.
		if(this == Singleton<ObjectPoolManager>.Instance && pool == null )
		{
			pool = GetComponent<ObjectPool>();

			if(pool == null)
			{
				pool = gameObject.AddComponent<ObjectPool>();
				pool.parent = transform;
			}
		}
	}

	public static GameObject GetObject(GameObject obj)
	{
		if(Singleton<ObjectPoolManager>.Instance == null)
		{
			Debug.LogError("NOT SET ObjectPoolManager Instance");
			return null;
		}

		ObjectPool tempPool = Singleton<ObjectPoolManager>.Instance.pool;

		if(tempPool.isCheckTag(obj.name))//no exist objpool
		{
			tempPool.CreateGameObjectPools(obj,obj.name, 3);
		}

		GameObject rtObj = tempPool.GetInstance( obj.name);

		if(rtObj)
		{
			// true includes inactive children, and rtObj itself is excluded, so its own active
			// state is left to the caller.
			Transform[] trans = rtObj.GetComponentsInChildren<Transform>(true);

			for(int i = 0; i < trans.Length; ++i)
			{
				if(trans[i].gameObject.activeSelf == false && rtObj != trans[i].gameObject)
				{
					trans[i].gameObject.SetActive(true);
				}
			}
		}
        
        return rtObj;
	}

	public static void DeActive(GameObject obj)
	{
		if(Singleton<ObjectPoolManager>.Instance == null)
		{
			Debug.LogError("NOT SET ObjectPoolManager Instance");
			return ;
		}	

		Singleton<ObjectPoolManager>.Instance.pool.Deactive(obj, obj.name);
	}

	public static bool isCheck(GameObject obj)
	{
		if(Singleton<ObjectPoolManager>.Instance == null)
		{
			Debug.LogError("NOT SET ObjectPoolManager Instance");			
			return false;
		}	

		// isCheckTag is true when no pool exists, so this returns true only once a pool for the
		// name has been created.
		return !Singleton<ObjectPoolManager>.Instance.pool.isCheckTag(obj.name);
	}

	public static void Clear()
    {
        if (Singleton<ObjectPoolManager>.Instance == null)
            return;

        Singleton<ObjectPoolManager>.Instance.pool.Clear();
    }
}
