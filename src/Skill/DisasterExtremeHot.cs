/*
 * Extreme-heat disaster component. Its Update skips all work while paused and otherwise runs the
 * inherited zoom-in step, or zoom-out only when zoom-in is off.
 */
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using UnityEngine;


namespace Assets.Script.Skill
{
public class DisasterExtremeHot : DisasterBase
	{
		public DisasterExtremeHot()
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
