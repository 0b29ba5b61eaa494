/*
 * Declares a component whose Start, Update and both TriggerDisasterHitVFX overloads have empty
 * bodies, so calling them has no effect.
 */
using Assets.Script.Manager;
using Assets.Script.Skill;
using UnityEngine;

public class HotAirVisualBehaviour : MonoBehaviour
{
    void Start()
    {
    }

	// Update is called once per frame
    void Update()
    {
        
    }

    public void TriggerDisasterHitVFX()
    {
        
    }


    public void TriggerDisasterHitVFX(EDisasterType disasterType)
    {
      
    }
}
