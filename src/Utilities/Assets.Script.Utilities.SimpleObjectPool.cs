/*
 * Keeps pools of prefab instances for each type, built from the inspector list, with one
 * persistent instance reachable through Instance. Initialize fills every pool through SpawnObject,
 * which activates each new object, then calls Reset to deactivate them and zero the search
 * indices. SpawnObject hands out an inactive pooled object and grows the pool up to its poolSize.
 * When all pooled objects are active, it creates an extra complementary object outside the pool.
 * RecycleObject deactivates pooled objects but destroys complementary and unknown ones, and a map
 * from each created object to its type lets it tell them apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Skill;

namespace Assets.Script.Utilities
{
    public class SimpleObjectPool : MonoBehaviour
    {
        #region Variables

        [Serializable]
        public class ObjectInfo
        {
            public EPoolObjectType objectType;
            /// <summary>
            /// Upper bound on pooled instances of this type; requests beyond it while all are busy
            /// become complementary objects.
            /// </summary>
            public int poolSize;
            public GameObject prefab;
        }

        public List<ObjectInfo> poolList;
        /// <summary>
        /// Parent of every created object.
        /// </summary>
        private GameObject _poolContainer;
        /// <summary>
        /// Inspector entries keyed by type; spawning a type missing here throws on the lookup.
        /// </summary>
        private Dictionary<EPoolObjectType, ObjectInfo> _poolInfoDictionary;
        /// <summary>
        /// Pool lists for each type; objects stay in these lists and are only deactivated when
        /// recycled or reset.
        /// </summary>
        private Dictionary<EPoolObjectType, List<GameObject>> _pooledObjectDictionary;
        /// <summary>
        /// Reverse lookup from each created object to its type, used by RecycleObject and Reset.
        /// </summary>
        private Dictionary<GameObject, EPoolObjectType> _spawnedObjectDictionary;
        /// <summary>
        /// Overflow objects made when every pooled object of a type is active; they are destroyed
        /// on recycle or Reset.
        /// </summary>
        private Dictionary<EPoolObjectType, List<GameObject>> _complementaryObjectDictionary;
        /// <summary>
        /// Slot where the search for a free pooled object starts; Reset sets it to 0.
        /// </summary>
        private Dictionary<EPoolObjectType, Int32> _currentIndexOfPoolObject;

        #endregion //Variables


        #region Properties

        private static SimpleObjectPool _instance;

        public static SimpleObjectPool Instance
        {
            get { return _instance; }
        }

        #endregion //Properties


        #region Methods

        private void Awake()
        {
            // A later duplicate destroys itself so the first instance stays the singleton.
            if (_instance)
            {
                Destroy(gameObject);
                return;
            }

            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        #region Public Methods

        public void Initialize()
        {
            _CreateStartupPool();
            // Startup spawning leaves every new object active, so Reset has to deactivate them
            // before use.
            Reset();
        }

        public void Reset()
        {
            //先销毁complementary
            if (_complementaryObjectDictionary != null)
            {
                // Complementary objects leave the spawned map before destruction, so afterwards
                // the map holds only pooled objects.
                foreach (var item in _complementaryObjectDictionary.Values)
                {
                    for (int i = 0; i < item.Count; i++)
                    {
                        if (_spawnedObjectDictionary.ContainsKey(item[i]))
                        {
                            _spawnedObjectDictionary.Remove(item[i]);
                        }
                        Destroy(item[i]);
                        item[i] = null;
                    }
                }
                _complementaryObjectDictionary.Clear();
            }

            //再销毁普通的pooledObject
            if (_pooledObjectDictionary != null)
            { 
                foreach (var item in _pooledObjectDictionary.Values)
                {
                    for (int i = 0; i < item.Count; i++)
                    {
                        // Pooled objects are kept but deactivated, which marks them free for
                        // SpawnObject; their map entries remain.
                        item[i].SetActive(false);
                    }
                }
            }

            

            if (_currentIndexOfPoolObject != null)
            {
                // Keys are copied first because writing through the indexer while enumerating Keys
                // can invalidate the enumerator.
                List<EPoolObjectType> currentIndexKeyList = new List<EPoolObjectType>(_currentIndexOfPoolObject.Keys);
                for (int i = 0; i < currentIndexKeyList.Count; i++)
                {
                    _currentIndexOfPoolObject[currentIndexKeyList[i]] = 0;
                }
            }
        }

        private void _CheckQualitySetting(GameObject obj,EPoolObjectType type)
        {
            if (Singleton<GlobalSettings>.Instance.IsUseHighQuality)
            {
                // Relies on enum order: every type declared from BladeStorm through Duststorm gets
                // its additional effect switched to match the quality setting.
                if (type >= EPoolObjectType.BladeStorm && type<=EPoolObjectType.Duststorm)
                {
                    DisasterBase disaster = obj.GetComponent<DisasterBase>();
                    if (disaster != null)
                        disaster.SwitchAdditionalEffect(true);
                }
            }
            else
            {
                if (type >= EPoolObjectType.BladeStorm && type <= EPoolObjectType.Duststorm)
                {
                    DisasterBase disaster = obj.GetComponent<DisasterBase>();
                    if (disaster != null)
                        disaster.SwitchAdditionalEffect(false);
                }
            }
        }

        #endregion //Public Methods


        #region Private Methods

        private void _CreateStartupPool()
        {
            if (_poolContainer == null)
            {
                _poolContainer = new GameObject("Pool Container");
            }
            _poolInfoDictionary = new Dictionary<EPoolObjectType, ObjectInfo>();
            _pooledObjectDictionary = new Dictionary<EPoolObjectType, List<GameObject>>();

            _complementaryObjectDictionary = new Dictionary<EPoolObjectType, List<GameObject>>();
            _spawnedObjectDictionary = new Dictionary<GameObject, EPoolObjectType>();
            _currentIndexOfPoolObject = new Dictionary<EPoolObjectType, int>();

            for (int i = 0; i < poolList.Count; i++)
            {
                ObjectInfo objectInfo = poolList[i];
                // Add throws on a repeated objectType, so each type may appear only once in
                // poolList.
                _poolInfoDictionary.Add(objectInfo.objectType, objectInfo);

                for (int j = 0; j < objectInfo.poolSize; j++)
                {
                    // The first call finds no list for the type and creates it with one object;
                    // later calls grow it until poolSize.
                    SpawnObject(objectInfo.objectType);
                }

                // Added after the fill, which works because the growing branch of SpawnObject
                // never reads the search index.
                _currentIndexOfPoolObject.Add(objectInfo.objectType, 0);
            }
        }

        #endregion //Private Methods

        public GameObject SpawnObject(EPoolObjectType type)
        {
            #region pooledObjectDictionary
            if (_pooledObjectDictionary.ContainsKey(type))
            {
                // Below poolSize the pool grows by a new active object instead of reusing one.
                if (_pooledObjectDictionary[type].Count < _poolInfoDictionary[type].poolSize)
                {
                    GameObject obj = Instantiate(_poolInfoDictionary[type].prefab);
                    _pooledObjectDictionary[type].Add(obj);
                    _spawnedObjectDictionary.Add(obj, type);
                    obj.transform.SetParent(_poolContainer.transform);
                    obj.SetActive(true);
                    WorldManager.Instance.InitializeObjectPlaySpeed(obj);
                    _CheckQualitySetting(obj, type);
                    return obj;
                }
                else
                {
                    // Full pool: check the slot at the start index first, then walk the others
                    // circularly.
                    int startChecInex = _currentIndexOfPoolObject[type];
                    GameObject returnObj = _pooledObjectDictionary[type][startChecInex];
                    if (!returnObj.activeSelf) //如果不忙的话直接返回！
                    {
                        returnObj.SetActive(true);
                        WorldManager.Instance.InitializeObjectPlaySpeed(returnObj);
                        _CheckQualitySetting(returnObj, type);
                        return returnObj;
                    }

                    // With poolSize 3 and start 0 the walk checks 1, 2, then wraps to 0 and stops;
                    // starting at 2 it wraps at once and checks 0, 1, then stops at 2.
                    int checkIndex = startChecInex + 1;
                    while (checkIndex != startChecInex)
                    {
                        if (checkIndex > _poolInfoDictionary[type].poolSize - 1)
                        {
                            checkIndex = 0;
                        }

                        if (!_pooledObjectDictionary[type][checkIndex].activeSelf)
                        {
                            _pooledObjectDictionary[type][checkIndex].SetActive(true);
                            WorldManager.Instance.InitializeObjectPlaySpeed(_pooledObjectDictionary[type][checkIndex]);
                            _CheckQualitySetting(_pooledObjectDictionary[type][checkIndex], type);
                            return _pooledObjectDictionary[type][checkIndex];
                        }

                        checkIndex++;

                        if (checkIndex > _poolInfoDictionary[type].poolSize - 1)
                        {
                            checkIndex = 0;
                        }
                    }
                }
            }
            else
            {
                // First request for a type with no list yet, including the startup fill, creates
                // the list with this object.
                GameObject obj = Instantiate(_poolInfoDictionary[type].prefab);
                _pooledObjectDictionary[type] = new List<GameObject>() { obj };
                _spawnedObjectDictionary.Add(obj, type);
                obj.transform.SetParent(_poolContainer.transform);
                obj.SetActive(true);
                WorldManager.Instance.InitializeObjectPlaySpeed(obj);
                _CheckQualitySetting(obj, type);
                return obj;
            }
            #endregion //pooledObjectDictionary


            #region complementaryObjectDictionary
            // Reached only when every pooled object of the type is active; the overflow object is
            // tracked apart so recycling destroys it instead of keeping it.
            GameObject returnComboObject = Instantiate(_poolInfoDictionary[type].prefab);
            returnComboObject.transform.SetParent(_poolContainer.transform);
            returnComboObject.SetActive(true);
            if (_complementaryObjectDictionary.ContainsKey(type))
            {
                _complementaryObjectDictionary[type].Add(returnComboObject);
            }
            else
            {
                _complementaryObjectDictionary[type] = new List<GameObject>() { returnComboObject };
            }
            _spawnedObjectDictionary.Add(returnComboObject, type);
            WorldManager.Instance.InitializeObjectPlaySpeed(returnComboObject);
            _CheckQualitySetting(returnComboObject, type);
            return returnComboObject;
            #endregion //complementaryObjectDictionary
        }

        public void RecycleObject(GameObject obj)
        {
            //如果没有存储 那就删掉它
            if (!_spawnedObjectDictionary.ContainsKey(obj))
            {
                // Objects not in the spawned map are destroyed rather than adopted.
                Debug.LogWarning("Can't find the obj to recycle!");
                Destroy(obj);
                obj = null;
                return;
            }
            

            EPoolObjectType objType = _spawnedObjectDictionary[obj];

            //如果是comboObject
            if (_complementaryObjectDictionary != null && _complementaryObjectDictionary.ContainsKey(objType) && _complementaryObjectDictionary[objType].Contains(obj))
            {
                // Empty overflow lists are dropped so the dictionary holds only types with live
                // overflow objects.
                _complementaryObjectDictionary[objType].Remove(obj);
                //如果为0把它移除
                if (_complementaryObjectDictionary[objType].Count == 0)
                {
                    _complementaryObjectDictionary.Remove(objType);
                }
                _spawnedObjectDictionary.Remove(obj);
                Destroy(obj);
                obj = null;
                return;
            }

            //如果是pooledObject
            if (_pooledObjectDictionary != null && _pooledObjectDictionary.ContainsKey(objType) && _pooledObjectDictionary[objType].Contains(obj))
            {
                // Pooled objects stay in their list and in the spawned map; deactivation is what
                // lets SpawnObject treat them as free.
                WorldManager.Instance.ResetObjAnimationSpeed(obj);
                obj.SetActive(false);
            }
            else
            {
                // An object mapped to a type but found in neither collection is forgotten and
                // destroyed.
                Debug.LogWarning("some thing goes wrong here!");
                _spawnedObjectDictionary.Remove(obj);
                Destroy(obj);
                obj = null;
                return;
            }
        }

        #endregion //Methods
    } 
}
