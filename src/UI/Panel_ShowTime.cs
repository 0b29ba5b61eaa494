/*
 * Shows the current game date, then hides the panel itself through UIManager after five seconds,
 * without changing the game's time state.
 */
using System.Collections;
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
  public class Panel_ShowTime: UIPanelBase
  {
    public Text timeText;

    public GameObject TopLeft;

    public GameObject BottomRight;


    public override UIPanelType GetPanelType() { return UIPanelType.InGame_ShowTime; }

    public override UITimeType GetTimeType() { return UITimeType.Keep; }

    public override void OnShowPanel()
    {
      timeText.text = TimeManager.Instance.GameTime.ToShortDateString();
      StartCoroutine(HidePanel());
    }

    public override void OnHidePanel()
    {

    }

    /// <summary>
    /// Started on each show. A second show within five seconds starts another coroutine, and that
    /// one also hides the panel.
    /// </summary>
    private IEnumerator HidePanel()
    {
      yield return new WaitForSeconds(5);

      UIManager.Instance.ShowPanel(GetPanelType(), false);
    }
  }
}
