/*
 * Famine disaster component whose start-up is the inherited one; it adds no per-frame Update of
 * its own.
 */
using Assets.Script.GamePlay.Visual;
using UnityEngine;

namespace Assets.Script.Skill
{
    public class DisasterFamine : DisasterBase
    {
        public DisasterFamine()
            : base()
        {
        }

        public override void OnStart()
        {
            base.OnStart();
        }
    }
}
