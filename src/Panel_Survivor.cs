/*
 * Declares a panel type that reports the Survivor panel type and the Normal time type; its show
 * and hide hooks, Start and Update contain no code.
 */
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Panel_Survivor : Assets.Script.UI.UIPanelBase
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override Assets.Script.UI.UIPanelType GetPanelType()
    {
        return Assets.Script.UI.UIPanelType.Survivor;
    }

    public override Assets.Script.UI.UITimeType GetTimeType()
    {
        return Assets.Script.UI.UITimeType.Normal;
    }

    public override void OnShowPanel()
    {
    }

    public override void OnHidePanel()
    {
    }
}
