using System.Collections.Generic;
using UnityEngine;
using Assets.Script.SaveLoad;

namespace Assets.Script.Manager
{
    /// <summary>
    /// On the HUD's VFX canvas: each time the world gets warmer it plays a burst
    /// (WorldManager.TemperatureGetVFXPrefab), removed after vfxLifeTime seconds.
    /// </summary>
    public class TemperatureGetVFXManager : MonoBehaviour
    {
        public float vfxLifeTime = 1.5f;

        private float _lastTemperature;

        public void Initialize()
        {
            Reset();
        }

        /// <summary>
        /// The current temperature becomes the one to rise from.
        /// </summary>
        public void Reset()
        {
            _lastTemperature = WorldManager.Instance.WorldTemperature;
        }

        private void Update()
        {
            float temperature = WorldManager.Instance.WorldTemperature;
            if (temperature > _lastTemperature && WorldManager.Instance.TemperatureGetVFXPrefab != null)
            {
                GameObject vfx = Instantiate(WorldManager.Instance.TemperatureGetVFXPrefab);
                vfx.transform.SetParent(transform, false);
                Destroy(vfx, vfxLifeTime);
            }
            _lastTemperature = temperature;
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["0"] = _lastTemperature;
            return data;
        }
    }
}
