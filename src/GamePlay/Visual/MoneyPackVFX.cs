using Assets.Script.Manager;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    /// <summary>
    /// A part of a region's money pack (the first on the pack's root, the second on its ring): it
    /// turns faster the more income came in during the period, and its meshes can be hidden
    /// (while a disaster is being aimed).
    /// </summary>
    public class MoneyPackVFX : MonoBehaviour
    {
        /// <summary>
        /// Degrees turned per period for each unit of income.
        /// </summary>
        public float degreesPerIncome = 30f;

        private float _ringSpeed;

        /// <summary>
        /// Income came in: the part shows and turns with it.
        /// </summary>
        public void OnUpdateRingSpeed(float increase)
        {
            _ringSpeed = Mathf.Max(0f, increase) * degreesPerIncome;
            if (increase > 0f)
                gameObject.SetActive(true);
        }

        public void EnableMeshRenderer()
        {
            _SetMeshRenderers(true);
        }

        public void DisableMeshRenderer()
        {
            _SetMeshRenderers(false);
        }

        private void _SetMeshRenderers(bool isEnabled)
        {
            foreach (MeshRenderer mesh in GetComponentsInChildren<MeshRenderer>(true))
                mesh.enabled = isEnabled;
        }

        private void Update()
        {
            transform.Rotate(Vector3.up, _ringSpeed * TimeManager.Instance.deltaTime, Space.Self);
        }
    }
}
