/*
 * Unity component that only holds a public CurrencyCoin reference and has no behavior.
 */
using UnityEngine;
using Assets.Script.Data;

public class CoinCollider : MonoBehaviour {

    public CurrencyCoin currencyCoin;
    #region MonoBehaviour

    #endregion
}
