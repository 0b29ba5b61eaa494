/*
 * Each EventArgs class has its own event, and DispatchEvent is the single entry point.
 * DispatchEvent hands the arguments to Raise once per event, in declared order, until one event's
 * argument type matches. Raise reports a match even when the event has no subscribers. Because of
 * this, only argument types with no event at all are logged as warnings. Instance is set in Awake
 * and is not cleared anywhere in this class.
 */
using System;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// The scenario scene's event hub: one event per EventArgs class, raised by DispatchEvent,
    /// which picks the event from the type of the arguments. The latest instance to wake up is
    /// the one that Instance gives; it stays readable while the scene is torn down, so handlers
    /// can still unsubscribe from their own OnDestroy.
    /// </summary>
    public class EventManager : MonoBehaviour
    {
        /// <summary>
        /// Each Awake overwrites this field, so the newest hub wins. Nothing here resets it to
        /// null.
        /// </summary>
        private static EventManager _instance;

        public static EventManager Instance
        {
            get { return _instance; }
        }

        #region Events
        /// <summary>
        /// DispatchEvent fires the first event whose argument type the arguments are an instance
        /// of. An EventArgs class derived from another listed class would therefore go to whichever
        /// of the two is checked first. A new event also has to be added to the chain in
        /// DispatchEvent.
        /// </summary>
        public event EventHandler<ClickOnWorldEventArgs> OnClickWorld;
        public event EventHandler<GamePhaseChangeEventArgs> OnGamePhaseChange;
        public event EventHandler<EarthClickEventArgs> OnClickEarth;
        public event EventHandler<EarthDownEventArgs> OnEarthDown;
        public event EventHandler<EarthUpEventArgs> OnEarthUp;
        public event EventHandler<AbilityGenerateEventArgs> OnAbilityGenerated;
        public event EventHandler<AbilityDegenerateEventArgs> OnAbilityDegenerated;
        public event EventHandler<OnProfitCoinGenerateEventArgs> OnProfitCoinGenerate;
        public event EventHandler<OnDisasterButtonFullArgs> OnDisasterButtonFull;
        public event EventHandler<OnRegionKillArgs> OnRegionKill;
        public event EventHandler<OnRegionAffectedArgs> OnRegionAffected;
        public event EventHandler<LeoAppearEventArgs> OnLeoAppear;
        public event EventHandler<LeoTravelEventArgs> OnLeoTravel;
        public event EventHandler<LeoWeakEventArgs> OnLeoWeak;
        public event EventHandler<DisasterBeginEventArgs> OnDisasterBegin;
        public event EventHandler<DisasterSelectedEventArgs> OnDisasterSelected;
        public event EventHandler<DisasterDamageEventArgs> OnDisasterDamage;
        public event EventHandler<DisasterEndEventArgs> OnDisasterEnd;
        public event EventHandler<DisasterSequenceEndEventArgs> OnDisasterSequenceEnd;
        public event EventHandler<DisasterMakeDamageEventArgs> OnDisasterMakeDamage;
        public event EventHandler<DarkForcePointIncreasedEventArgs> OnDarkForcePointIncreased;
        public event EventHandler<DisasterPointIncreasedEventArgs> OnDisasterPointIncreased;
        public event EventHandler<DarkForcePointVFXArriveDestEventArgs> OnDarkForcePointVFXArriveDest;
        public event EventHandler<DisasterPointVFXArriveDestEventArgs> OnDisasterPointVFXArriveDest;
        public event EventHandler<CarbonBarbleGenerateEventArgs> OnCarbonBarbleGenerate;
        public event EventHandler<GameStateChangeEventArgs> OnGameStateChange;
        public event EventHandler<GameSpeedChangeEventArgs> OnGameSpeedChange;
        public event EventHandler<UIClickEventArgs> OnClickUI;
        public event EventHandler<ScreenClickEventArgs> OnClickScreen;
        public event EventHandler<IconArivedHarborEventArgs> OnIconArivedHarbor;
        public event EventHandler<AwarenessCountDownBeginEventArgs> OnAwarenessCountDownBegin;
        public event EventHandler<AwarenessCountDownEndEventArgs> OnAwarenessCountDownEnd;
        #endregion

        /// <summary>
        /// Unity runs Awake when the component is added to an active object, so Instance can be
        /// used right after AddComponent.
        /// </summary>
        private void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Raises the event whose arguments have the type of args, with this hub as the sender.
        /// </summary>
        public void DispatchEvent(EventArgs args)
        {
            // The || chain stops at the first Raise that returns true, so at most one event fires
            // per call. For example, a DisasterEndEventArgs fails the first 17 checks, fires
            // OnDisasterEnd (the 18th), and the rest are skipped.
            bool known = Raise(OnClickWorld, args) || Raise(OnGamePhaseChange, args) || Raise(OnClickEarth, args)
                || Raise(OnEarthDown, args) || Raise(OnEarthUp, args) || Raise(OnAbilityGenerated, args)
                || Raise(OnAbilityDegenerated, args) || Raise(OnProfitCoinGenerate, args) || Raise(OnDisasterButtonFull, args)
                || Raise(OnRegionKill, args) || Raise(OnRegionAffected, args) || Raise(OnLeoAppear, args)
                || Raise(OnLeoTravel, args) || Raise(OnLeoWeak, args) || Raise(OnDisasterBegin, args)
                || Raise(OnDisasterSelected, args) || Raise(OnDisasterDamage, args) || Raise(OnDisasterEnd, args)
                || Raise(OnDisasterSequenceEnd, args) || Raise(OnDisasterMakeDamage, args) || Raise(OnDarkForcePointIncreased, args)
                || Raise(OnDisasterPointIncreased, args) || Raise(OnDarkForcePointVFXArriveDest, args) || Raise(OnDisasterPointVFXArriveDest, args)
                || Raise(OnCarbonBarbleGenerate, args) || Raise(OnGameStateChange, args) || Raise(OnGameSpeedChange, args)
                || Raise(OnClickUI, args) || Raise(OnClickScreen, args) || Raise(OnIconArivedHarbor, args)
                || Raise(OnAwarenessCountDownBegin, args) || Raise(OnAwarenessCountDownEnd, args);
            // A null args matches no event, and args.GetType() then throws a
            // NullReferenceException.
            if (!known)
            {
                Debug.LogWarning("EventManager: no event for " + args.GetType().Name);
            }
        }

        /// <summary>
        /// Calls the handlers when args is a T; false when it is not.
        /// </summary>
        private bool Raise<T>(EventHandler<T> handler, EventArgs args) where T : EventArgs
        {
            // is tests the runtime type, so instances of classes derived from T match as well.
            if (!(args is T))
            {
                return false;
            }
            // handler is null when nobody has subscribed. The method still returns true, so the
            // search stops and no warning is logged.
            if (handler != null)
            {
                // Delegates are immutable, so handlers added or removed during this call take
                // effect only from the next dispatch. An exception in a handler skips the handlers
                // after it and propagates out of DispatchEvent.
                handler(this, (T)args);
            }
            return true;
        }
    }
}
