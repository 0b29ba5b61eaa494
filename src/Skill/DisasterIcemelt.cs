/*
 * Ice-melt disaster component. After the base start-up, it hands itself to the affected block's
 * ice-melting component to set up the melt state; a block without that component is only logged as
 * an error. Update runs zoom steps unless paused.
 */
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using UnityEngine;

namespace Assets.Script.Skill
{
    public class DisasterIcemelt : DisasterBase
    {
		public DisasterIcemelt()
			: base()
		{

		}

		public override void OnStart()
		{
			base.OnStart();

			// Unity's implicit bool treats a missing or destroyed component as false.
			if (this.affectBlock.IceMeltingComponent)
			{
				this.affectBlock.IceMeltingComponent.InitMeltState(this);
			}
			else
			{
                Debug.LogErrorFormat("Why block {0} has not component IceMelt", this.affectBlock.blockId);
			}
		}

        public void Update()
        {
            if (TimeManager.Instance.GetGameState() == TimeManager.EGameState.GAME_PAUSE)
                return;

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
