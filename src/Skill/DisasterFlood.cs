/*
 * Flood disaster component. Its Unity Update does nothing while the game is paused, and otherwise
 * runs the inherited zoom-in step, or zoom-out when zoom-in is not set.
 */
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using Assets.Script.Data;

namespace Assets.Script.Skill
{
    public class DisasterFlood : DisasterBase
    {
        public DisasterFlood()
            : base()
        {
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public void Update()
        {
            if (TimeManager.Instance.GetGameState() == TimeManager.EGameState.GAME_PAUSE)
                return;

            // Zoom-in is checked first, so it wins when both flags are set.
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
