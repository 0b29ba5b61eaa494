/*
 * Hot-cyclone disaster component that replaces the base per-tick update. Each tick it scans its
 * radius, applies damage, checks temperature effects and counts its life down, fading out near the
 * end and asking DisasterManager to destroy it at zero. Update handles zoom while the game is
 * unpaused.
 */
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using UnityEngine;


namespace Assets.Script.Skill
{
public class DisasterHotCyclone : DisasterBase
	{
        public DisasterHotCyclone()
            : base()
        {
        }

        public override void OnStart()
        {
            base.OnStart();

            this._isPlayedHitVfx = false;
        }

		public  void Update()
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

		public override void OnUpdate()
		{
			this.ScanAffected(this.affectRadius);
			this.CalculateDamage();
			this.CheckTemperatureVFX();

			this._lifeTime--;
			// Once _lifeTime is at or below _fadeGameTime, StartFadeOut is called again on every
			// later tick; e.g. with a fade time of 10, ticks 10 down to 1 fade and tick 0 also
			// destroys.
			if (this._lifeTime <= _fadeGameTime)
			{
				// Looked up on each fading tick; when no VFXFade is attached, only the fade is
				// skipped.
				this.fadeComponent = this.GetComponent<VFXFade>();
				if (this.fadeComponent != null)
				{
					this.fadeComponent.StartFadeOut();
				}

				if (this._lifeTime <= 0)
				{
					DisasterManager.Instance.DestroyDisaster(this);
				}
			}
		}

		private bool _isPlayedHitVfx;
		private void _PlayHitVfx()
		{
			// avoid multiple hit of same source node.
			if (this._isPlayedHitVfx)
			{
				return;
			}

			var vfxHit = DisasterManager.Instance.CreateDisasterHitVfx(this.TriggerInBlockDisasterType);
			if (vfxHit != null)
			{
				vfxHit.transform.position = this.affectBlock.transform.position;
				vfxHit.transform.forward = base.transform.forward;
				WorldManager.Instance.InitializeObjectPlaySpeed(vfxHit);
			}

			this._isPlayedHitVfx = true;
		}
	}
}
