/*
 * Riot disaster component. Its stop step first clears the RiotGenerated flag on the city of its
 * affected block, if the block holds one, and then runs the base stop. Update runs zoom steps
 * unless paused.
 */
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using UnityEngine;


namespace Assets.Script.Skill
{
    public class DisasterRiot : DisasterBase
    {
        public DisasterRiot() : base()
        {
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnStop()
        {
            if (this.affectBlock.IsThereCityOnBlock())
            {
                int cityId = this.affectBlock.GetCityIdOnBlock();
                // The node must exist for a block that reports a city; a null node would throw on
                // the next line.
                SourceNode curNode = WorldManager.Instance.GetSourceNode(cityId);
                curNode.RiotGenerated = false;
            }

            base.OnStop();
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
