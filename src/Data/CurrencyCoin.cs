using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Data
{
    /// <summary>
    /// A pooled coin: it rises from the globe and goes back to the pool after its life time.
    /// </summary>
    public class CurrencyCoin : MonoBehaviour
    {
        public float flySpeed = 20f;
        public float lifeTime = 1f;

        private float _age;

        private void OnEnable()
        {
            _age = 0f;
        }

        private void Update()
        {
            _age += Time.deltaTime;
            transform.position += (transform.position - GameConstConfig.earthcenter).normalized * flySpeed * Time.deltaTime;
            if (_age < lifeTime)
                return;
            if (SimpleObjectPool.Instance != null)
                SimpleObjectPool.Instance.RecycleObject(gameObject);
            else
                Destroy(gameObject);
        }
    }
}
