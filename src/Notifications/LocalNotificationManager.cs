using System;
using System.Collections.Generic;
using Assets.Script.Localization;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;

namespace Assets.Script.Notifications
{
    /// <summary>
    /// Singleton that builds the player's reminder schedule and saves it. Every public call is a
    /// no-op, or returns -1, an empty string or null, when no service is set.
    /// </summary>
    public class LocalNotificationManager : Singleton<LocalNotificationManager>
    {
        /// <summary>
        /// Save keys are the enum's integer values as strings, so reordering these members changes
        /// the keys already written to saves.
        /// </summary>
        private enum SaveLoadItem
        {
            NOTIFICATIONS,
        }

        /// <summary>
        /// Holds the time of the latest schedule so every reminder in one pass is offset from the
        /// same instant.
        /// </summary>
        private DateTime _timeNow;

        private string Loc_Tutorial = "LOC_Notification_Tutorial_Unfinished";

        private string Loc_Retention_1 = "LOC_Notification_Retention_1";
        private string Loc_Retention_2 = "LOC_Notification_Retention_2";

        private string Loc_Retention_3 = "LOC_Notification_Retention_3";
        private string Loc_Retention_4 = "LOC_Notification_Retention_4";

        private string Loc_Scenario1 = "LOC_Notification_Gamplay_Scenario1";
        private string Loc_Scenario2 = "LOC_Notification_Gamplay_Scenario2";
        private string Loc_Scenario3 = "LOC_Notification_Gamplay_Scenario3";
        private string Loc_Scenario4 = "LOC_Notification_Gamplay_Scenario4";

        private string Loc_Scenario5 = "LOC_Notification_Gamplay_Scenario5";
        /// <summary>
        /// Not read in the shown code.
        /// </summary>
        private string loc_retention_random = string.Empty;

        public LocalNotificationManager()
        {
            // The service is always created here, so LocNotify is set for the singleton's whole
            // life unless something assigns it later.
            LocNotify = new AndroidLocalNotificationService();
        }

        private LocalNotificationService LocNotify { get; set; }
        
        /// <summary>
        /// Rebuilds the schedule from scratch: it clears everything, then queues one game-state
        /// reminder and five retention reminders.
        /// </summary>
        public void UpdateAllNotifications()
        {
            // Clearing first keeps repeated calls from piling up reminders. With force true, only
            // the in-memory list is cleared, not what is already on the device.
            Instance.CleanAll(true);

            _timeNow = DateTime.Now;

            // The game-state reminder is skipped until the scenario manager is ready. The
            // retention reminders below are still queued.
            if( ScenarioManager.Instance.isInitialized == true )
            {
                if( ScenarioManager.Instance.IsTutorialFinished == false )
                {
                    // An unfinished tutorial takes priority over the scenario reminder, one hour
                    // out.
                    Notify(LocalizationManager.Instance.GetText(Loc_Tutorial), _timeNow.AddHours(1) );
                }
                else
                {
                    // Scene types other than the five scenarios get no game-state reminder.
                    switch( SceneManager.Instance.GetCurrentSceneType )
                    {
                        case ESceneType.SCENARIO1:
                            Notify( LocalizationManager.Instance.GetText( Loc_Scenario1), _timeNow.AddHours(12) );
                            break;
                        case ESceneType.SCENARIO2:
                            Notify( LocalizationManager.Instance.GetText( Loc_Scenario2), _timeNow.AddHours(12) );
                            break;
                        case ESceneType.SCENARIO3:
                            Notify( LocalizationManager.Instance.GetText( Loc_Scenario3), _timeNow.AddHours(12) );
                            break;
                        case ESceneType.SCENARIO4:
                            Notify( LocalizationManager.Instance.GetText( Loc_Scenario4), _timeNow.AddHours(12) );
                            break;
                        case ESceneType.SCENARIO5:
                            Notify( LocalizationManager.Instance.GetText( Loc_Scenario5), _timeNow.AddHours(12) );
                            break;
                    }
                }
            }

            // Retention reminders fire 1, 2, 3, 6 and 14 days out. Each one draws its text
            // separately, so the same text can repeat.
            Notify( RandomRetentionLocal(), _timeNow.AddDays(1) );
            Notify( RandomRetentionLocal(), _timeNow.AddDays(2) );
            Notify( RandomRetentionLocal(), _timeNow.AddDays(3) );
            Notify( RandomRetentionLocal(), _timeNow.AddDays(6) );
            Notify( RandomRetentionLocal(), _timeNow.AddDays(14) );
        }

        private string RandomRetentionLocal()
        {
            // The int overload excludes the upper bound, so this yields 0 to 3, one value per
            // retention text.
            int nRandom = UnityEngine.Random.Range( 0, 4 );

            string result = string.Empty;
            switch( nRandom )
            {
                case 0:
                    result = LocalizationManager.Instance.GetText(Loc_Retention_1);
                    break;
                case 1:
                    result = LocalizationManager.Instance.GetText(Loc_Retention_2);
                    break;
                case 2:
                    result = LocalizationManager.Instance.GetText(Loc_Retention_3);
                    break;
                case 3:
                    result = LocalizationManager.Instance.GetText(Loc_Retention_4);
                    break;
            }

            return result;
        }

        public void RegisterDevice()
        {
            if (LocNotify == null)
            {
                return;
            }

            LocNotify.RegisterDevice();
        }

        public void UnRegisterDevice()
        {
            if (LocNotify == null)
            {
                return;
            }

            LocNotify.UnRegisterDevice();
        }

        public string GetDeficeToken()
        {
            if (LocNotify == null)
            {
                return string.Empty;
            }

            return LocNotify.GetDeviceToken();
        }

        /// <summary>
        /// Returns the new notification ID, or -1 when there is no service. Clean ignores negative
        /// IDs, so a -1 passes through it harmlessly.
        /// </summary>
        public long Notify(string msg, DateTime fireDateTime, RepeatUnit unit = RepeatUnit.None)
        {
            if (LocNotify == null)
            {
                return -1;
            }

            return LocNotify.Notify(msg, fireDateTime, unit);
        }

        public void Clean(long notificationID)
        {
            if (LocNotify == null || (notificationID < 0))
            {
                return;
            }

            LocNotify.Clean(notificationID);
        }

        public void NotifyAll()
        {
            if (LocNotify == null)
            {
                return;
            }

            LocNotify.NotifyAll();
        }

        public void CleanAll(bool force = false)
        {
            if (LocNotify == null)
            {
                return;
            }

            LocNotify.CleanAll(force);
        }

        #region Save And Load

        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        /// <summary>
        /// Saves each entry as {"K": id, "V": entry data} inside a list, because the dictionary's
        /// long keys are not used directly as save keys.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            if (LocNotify == null)
            {
                return null;
            }

            Dictionary<string, object> data = new Dictionary<string, object>();

            List<object> notificationData = new List<object>();
            foreach (var item in LocNotify.Notifications)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict["K"] = item.Key;
                dict["V"] = item.Value.Serialize(context);
                notificationData.Add(dict);
            }

            data[T(SaveLoadItem.NOTIFICATIONS)] = notificationData;
            return data;
        }

        /// <summary>
        /// Only updates entries that already exist under the same ID. Saved entries with no live
        /// match are skipped, and no new entries are created.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            List<object> notificationData = data[T(SaveLoadItem.NOTIFICATIONS)] as List<object>;
            for (int i = 0; notificationData != null && i < notificationData.Count; ++i)
            {
                Dictionary<string, object> dict = notificationData[i] as Dictionary<string, object>;
                // The key is converted to an int and widened to long for the lookup. An ID above
                // int range makes Convert.ToInt32 throw.
                int key = Convert.ToInt32(dict["K"]);
                LocalNotificationInfo value = null;
                if (LocNotify.Notifications.TryGetValue(key, out value))
                {
                    CWDictionary<string, object> dictNotification = new CWDictionary<string, object>(dict["V"] as Dictionary<string, object>);
                    value.Deserialize(context, dictNotification);
                }
            }
        }

        #endregion
    }
}
