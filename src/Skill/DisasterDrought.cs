/*
 * Drought disaster component that adds a Unity Update to the inherited behaviour. While the game
 * is not paused, Update runs the inherited zoom-in step, or the zoom-out step when zoom-in is not
 * active.
 */
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;

namespace Assets.Script.Skill
{
    public class DisasterDrought : DisasterBase
    {
        public DisasterDrought()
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

            // Zoom-in takes priority, so zoom-out never runs while both flags are set.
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
