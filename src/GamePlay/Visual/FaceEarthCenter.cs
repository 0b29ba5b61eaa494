/*
 * Each frame turns the object so its forward axis points at the world origin, the fixed value of
 * earthCenter.
 */
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    public class FaceEarthCenter : MonoBehaviour
    {
        Vector3 earthCenter = Vector3.zero;

        void Update()
        {
            this.transform.LookAt(earthCenter);
        }
    }
}
