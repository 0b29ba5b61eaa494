/*
 * Animates a loading text by cycling it through one to four dots, advancing every half second of
 * real time; showing and hiding the panel do nothing, and it leaves the game's time state
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

using Assets.Script.Manager;

namespace Assets.Script.UI {
    public class Panel_IngameLoading : UIPanelBase {

        public Text text_progress;
        float count = 0f;
        int index = 0;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.Ingame_loading;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        public override void OnShowPanel()
        {
            
        }

        void Update()
        {
            // realtimeSinceStartup ignores Time.timeScale, so the dots keep moving while the game
            // is paused.
            if( (Time.realtimeSinceStartup - count) > 0.5f )
            {
                count = Time.realtimeSinceStartup;

                switch(index)
                {
                    case 0:
                        text_progress.text = ".";
                        break;
                    case 1:
                        text_progress.text = "..";
                        break;
                    case 2:
                        text_progress.text = "...";
                        break;
                    case 3:
                        text_progress.text = "....";
                        break;
                    default:
                        break;
                }

                // Cycles 0..3, so after "...." the next tick shows "." again.
                index = (++index) % 4;
            }            
        }

        public override void OnHidePanel()
        {
            
        }
    }
}
