/*
 * Pestilence disaster component. Its Update returns at once while the game is paused, and
 * otherwise runs the inherited zoom-in step, or zoom-out when zoom-in is off.
 */
using Assets.Script.GamePlay.Visual;
using UnityEngine;

namespace Assets.Script.Skill
{
    public class DisasterPestilence : DisasterBase
    {
        public DisasterPestilence()
            : base()
        {
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public void Update()
        {
            if (Manager.TimeManager.Instance.GetGameState() == Manager.TimeManager.EGameState.GAME_PAUSE)
                return;

            // Zoom-in has priority over zoom-out.
            if (this._isZoomIn)
            {
                this.OnZoomIn();
            }
            else if (this._isZoomOut)
            {
                this.OnZoomOut();
            }
        }
    }
}
