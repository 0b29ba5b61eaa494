/*
 * Singleton component that takes part in save and load without holding any state: Serialize
 * returns an empty dictionary and Deserialize ignores its input. Awake keeps the first instance
 * and destroys the GameObject of any later one, and OnDestroy clears the static reference only
 * when the live instance is the one being destroyed.
 */
using Assets.Script.Manager.General;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.Script.Manager
{
    public class TutorialManagerTemp : MonoBehaviour, ISerializableData
    {
        private static TutorialManagerTemp _instance;
        public static TutorialManagerTemp Instance
        {
            get
            {
                return _instance;
            }
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
 
        }

        private void Awake()
        {
            if (_instance)
            {
                Destroy(this.gameObject);
            }
            else
            {
                _instance = this;
            }
        }
        private void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }
    }
}
