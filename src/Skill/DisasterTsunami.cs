/*
 * Tsunami disaster component. On start, it turns its wave child toward the centre of the affected
 * block's region; on stop, after the base stop, it changes that block's landscape to sea. Update
 * runs zoom steps unless paused.
 */
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using UnityEngine;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;


namespace Assets.Script.Skill
{
public class DisasterTsunami : DisasterBase
	{
        public DisasterTsunami()
            : base()
        {
        }

        /// <summary>
        /// Wave child assigned in the Inspector; if it is left empty, the wave is not turned.
        /// </summary>
        [SerializeField]
        private GameObject WaveObject;

        public override void OnStart()
        {
            base.OnStart();

            this._FaceToRegionCenter();
        }

        public override void OnStop()
        {
            base.OnStop();

            // Runs after base.OnStop, so the landscape becomes sea after the shared stop logic.
            this.affectBlock.GetLandscape().ChangeLandscapeByType(ELandscapeChangeType.SEA);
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

        /// <summary>
        /// Turns the wave child about its local Z axis so its up axis swings toward the region's
        /// link point.
        /// </summary>
        private void _FaceToRegionCenter()
        {
            if (this.affectBlock != null && this.WaveObject != null )
            {
                Vector3 centerPos = this.affectBlock.belongRegion.linkPointObject.transform.position;

                Vector3 childRotAxis = this.WaveObject.transform.position;
                Vector3 lookDir = centerPos - childRotAxis;

                Vector3 upDir = this.WaveObject.transform.up;

                // Vector3.Angle is unsigned, 0 to 180 degrees, so the turn direction is worked out
                // separately.
                float angle = Vector3.Angle(upDir, lookDir);

                Vector3 cenPos = new Vector3(0, 0, 0) - this.WaveObject.transform.position;
                Vector3 newUp = Vector3.Cross(upDir, lookDir);
                float dir = 1;
                // The cross product's side relative to the direction to the world origin picks the
                // sign; e.g. if it points toward the origin, the rotation is negated.
                if (Vector3.Dot(newUp, cenPos) > 0)
                {
                    dir = -1;
                }
                else
                {
                    dir = 1;
                }
                // Rotation is in local space about Z, so the result depends on the child's current
                // orientation.
                this.WaveObject.transform.Rotate(new Vector3(0, 0, 1), angle * dir, Space.Self);
            }
        }
	}
}
