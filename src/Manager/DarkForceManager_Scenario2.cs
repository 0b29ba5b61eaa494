/*
 * Adds dark force points for this scenario. Each period it turns the world's temperature change
 * into currency. On phase changes it grants entry bonuses: entering phase 2 pays at once, while
 * phases 3 and 4 store the bonus, play a HUD coin effect, shake the camera, and pay only when the
 * effect's callback runs.
 */
using Assets.Script.Cameras;
using Assets.Script.UI;
using UnityEngine;

namespace Assets.Script.Manager
{
    public class DarkForceManager_Scenario2 : DarkForceManager
    {
        /// <summary>
        /// Holds the pending phase bonus from the start of the coin effect until its callback; a
        /// later phase change before the callback overwrites it.
        /// </summary>
        float m_fIncreaseCurrency;

        public override void OnUpdatePerPeriod()
        {
            base.OnUpdatePerPeriod();
            float fIncreaseValue = WorldManager.Instance.GetDeltaTemperature();
            float fIncreaseRatio = WorldManager.Instance.GlobalTable.CurrencyPerDegree;
            // For example, a change of 0.5 degrees at 10 currency per degree adds 5 points.
            float fCurrency = fIncreaseValue * fIncreaseRatio;
            IncreaseDFP(fCurrency);
        }

        #region event handler
        protected override void OnGamePhaseChange(object sender, GamePhaseChangeEventArgs args)
        {
            Panel_InGameHUD panelInGameHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            switch (args.current)
            {
                case GamePhase.Phase2:
                    {
                        IncreaseDFP(WorldManager.Instance.GlobalTable.EnterP2Currency);
                        break;
                    }
                case GamePhase.Phase3:
                    {
                        m_fIncreaseCurrency = WorldManager.Instance.GlobalTable.EnterP3Currency;
                        panelInGameHUD.PlayPhaseChangeCoinEffect(1, OnPhaseChangeEffectOver);
                        CameraControl.Instance.ShakeScreen(true);
                        break;
                    }
                case GamePhase.Phase4:
                    {
                        m_fIncreaseCurrency = WorldManager.Instance.GlobalTable.EnterP4Currency;
                        panelInGameHUD.PlayPhaseChangeCoinEffect(2, OnPhaseChangeEffectOver);
                        CameraControl.Instance.ShakeScreen(true);
                        break;
                    }

            }
        }

        void OnPhaseChangeEffectOver()
        {
            // Pays the bonus stored when the effect was started.
            IncreaseDFP(m_fIncreaseCurrency);
        }
        #endregion
    }
}
