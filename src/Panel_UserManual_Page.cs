/*
 * UI references for one manual page: a title plus per-item row, icon and description text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_UserManual_Page : MonoBehaviour {

    public Text Page_Title;
    public RectTransform[] Item_Tran;
    public Image[] Item_Icon;
    public Text[] Item_Descrition;
}
