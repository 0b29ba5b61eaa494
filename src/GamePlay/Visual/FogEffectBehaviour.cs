/*
 * Declares a component with no fields or methods, so it adds no behavior.
 */
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    public class FogEffectBehaviour : MonoBehaviour
    {
       
    }
}
