using UnityEngine;

namespace Assets.Script.Data
{
    /// <summary>
    /// Marks a city object of the Earth model as a place where its region takes damage; the
    /// region keeps these in its damageNodes list.
    /// </summary>
    public class DamageNode : MonoBehaviour
    {
        public int regionId;
    }
}
