/*
 * Keeps one CommonManager for the whole run: the first one registers and survives scene loads, and
 * any later copy destroys itself.
 */
using UnityEngine;

namespace Assets.Script.Manager
{
	public class CommonManager : MonoBehaviour {

        private static CommonManager _instance = null;

        public static CommonManager Instance
        {
            get
            {
                return _instance;
            }
        }

        private void Awake()
        {
            if (_instance)
            {
                // The whole game object is removed, not just this component.
                Destroy(gameObject);
            }
            else
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        private void Start()
        {

        }
    }
}
