/*
 * Keeps a fixed set of inactive copies of one prefab, parented to this object, and hands out the
 * first that is not active in the hierarchy, or null when all are in use; SharedInstance is the
 * pooler that woke last.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Residuum
{
    public class ObjectPooler : MonoBehaviour
    {

        public static ObjectPooler SharedInstance;
        public List<GameObject> pooledObjects;
        public GameObject objectToPool;
        public int amountToPool;
        

        private void Awake()
        {
            SharedInstance = this;
        }
        
        private void Start () {
            pooledObjects = new List<GameObject>();
            for (var i = 0; i < amountToPool; i++)
            {
                var obj = Instantiate (objectToPool, transform);
                obj.SetActive(false);
                pooledObjects.Add(obj);
            }
        }

        public GameObject GetPooledObject () {
            return pooledObjects.FirstOrDefault (t => !t.activeInHierarchy);
        }
    }
}
