/*
 * Schedules and cancels Android local notifications through static calls on a Java
 * notification-manager class. Send2Device converts one notification's fire time into a millisecond
 * delay and passes it with a localized title, the message, vibration, light and sound flags, and
 * an exact-while-idle delivery mode. CleanOnDevice cancels every notification held in the base
 * class's dictionary by its UID. Device registration and tokens are no-ops on this platform.
 */
using System;
using UnityEngine;
using Assets.Script.Localization;

namespace Assets.Script.Notifications
{
    public class AndroidLocalNotificationService : LocalNotificationService
    {

        public AndroidLocalNotificationService() : base() { }
        /// <summary>
        /// The integer values are passed to the Java side as the delivery mode argument.
        /// </summary>
        public enum NotificationExecuteMode : int
        {
            Inexact = 0,
            Exact,
            ExactAndAllowWhileIdle
        }
        /// <summary>
        /// This is the Java class whose static SetNotification and CancelNotification methods are
        /// invoked.
        /// </summary>
        static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
        static string mainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

        public override void RegisterDevice()
        {
        }

        public override void UnRegisterDevice()
        {
        }

        public override string GetDeviceToken()
        {
            return string.Empty;
        }

        protected override void Send2Device(int badget, LocalNotificationInfo notificationInfo)
        {
            bool GiveVibration = true;
            bool GiveLight = true;
            bool GiveSound = true;
            string Ringtone = string.Empty;
            //title
            string Title = LocalizationManager.Instance.GetText("LOC_MainMenu_CarbonWarfare");
            string Message = notificationInfo.Msg;
            //Deliver requirement
            NotificationExecuteMode ExecMode = NotificationExecuteMode.ExactAndAllowWhileIdle;

            // The long UID is narrowed to int for the Java call. CleanOnDevice narrows it the same
            // way, so cancellation targets the same ID.
            long ID = notificationInfo.UID;
            TimeSpan ts = (notificationInfo.FireDateTime - DateTime.Now);
            // Seconds are truncated before scaling; for example, 90.7 s ahead gives 90000 ms. A
            // fire time in the past gives a negative delay.
            long TimeFromNow = (long)(ts.TotalSeconds) * 1000;


            AndroidJavaClass notifications = new AndroidJavaClass(fullClassName);
            if (notifications != null)
            {
                notifications.CallStatic(
                   "SetNotification",
                   (int)ID,
                   TimeFromNow,
                   Title,
                   Message,
                   string.Empty,
                   GiveVibration ? 1 : 0,
                   GiveLight ? 1 : 0,
                   GiveSound ? 1 : 0,
                   Ringtone,
                   "notify_icon_small",
                   0,
                   (int)ExecMode,
                   mainActivityClassName);//set main activity name
            }
        }

        /// <summary>
        /// The local `notifications` is the Java class, while `this.notifications` is the inherited
        /// dictionary of pending notifications. Entries are cancelled on the device but not removed
        /// from the dictionary here.
        /// </summary>
        protected override void CleanOnDevice()
        {
            AndroidJavaClass notifications = new AndroidJavaClass(fullClassName);

            if (this.notifications.Count == 0) Debug.Log("NotificationList is empty.");
            foreach (LocalNotificationInfo info in this.notifications.Values)
            {
                if (notifications != null)
                {
                    string temp = info.Msg;
                    notifications.CallStatic("CancelNotification", (int)info.UID);
                    Debug.Log("Notification {" + temp + "} has been cleaned.");
                }
            }
        }
    }
}
