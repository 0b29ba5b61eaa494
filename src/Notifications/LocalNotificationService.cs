/*
 * An abstract base that keeps the in-memory table of scheduled notifications, keyed by id. Notify
 * adds entries, Clean removes one and CleanAll empties the table. NotifyAll sorts entries by fire
 * time and passes each future one to Send2Device, dropping past ones. Subclasses supply device
 * registration, the token, Send2Device and CleanOnDevice.
 */
using Assets.Script.Localization;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;


namespace Assets.Script.Notifications
{
    public abstract class LocalNotificationService
    {
        public Dictionary<long, LocalNotificationInfo> Notifications { get { return notifications; } set { notifications = value; } }

        /// <summary>
        /// Static, so ids come from one counter shared by every service instance. It starts at 0
        /// each run, so the first id is 1.
        /// </summary>
        private static long uniqueID;

        public abstract void RegisterDevice();

        public abstract void UnRegisterDevice();

        public abstract string GetDeviceToken();

        protected abstract void Send2Device(int badget, LocalNotificationInfo notificationInfo);

        protected abstract void CleanOnDevice();

        protected Dictionary<long, LocalNotificationInfo> notifications = new Dictionary<long, LocalNotificationInfo>();

        protected LocalNotificationService() { }

        private static long GenerateNotificationID()
        {
            // Interlocked.Increment makes the read and increment atomic, so concurrent callers
            // never get the same id.
            return Interlocked.Increment(ref uniqueID);
        }

        public long Notify(string msg, DateTime fireDateTime, RepeatUnit unit = RepeatUnit.None)
        {
            long uniqueID = GenerateNotificationID();

            Debug.Log( string.Format(@"Schedule Notification[{0}] for notify[{1}] at {2}", msg, uniqueID, fireDateTime.ToString()) );

            LocalNotificationInfo notificationInfo = new LocalNotificationInfo(uniqueID, msg, fireDateTime, unit);
            // Dictionary.Add throws on a duplicate key, which cannot happen here because each id
            // comes from the counter.
            notifications.Add(uniqueID, notificationInfo);
            return uniqueID;
        }

        public void Clean(long notificationID)
        {
            Debug.Log( string.Format(@"Clean local Notification<{0}>", notificationID) );

            // An unknown id logs a warning and leaves the table unchanged.
            if (!notifications.ContainsKey(notificationID))
            {
                string strTip = string.Format(@"Not find local notification[{0}]", notificationID);
                Debug.LogWarning(strTip);
                return;
            }

            this.notifications.Remove(notificationID);
        }

        /// <summary>
        /// Orders by FireDateTime, earliest first. Equal times compare as 0, and List.Sort is
        /// unstable, so such entries have no fixed relative order.
        /// </summary>
        private class SortedLocalNotificationCompare : IComparer<LocalNotificationInfo>
        {
            public int Compare(LocalNotificationInfo obj_l, LocalNotificationInfo obj_r)
            {
                if (obj_l.FireDateTime < obj_r.FireDateTime)
                    return -1;
                else if (obj_l.FireDateTime == obj_r.FireDateTime)
                    return 0;

                return 1;
            }
        }

        public void NotifyAll()
        {
            // Iterates over a copy so past entries can be removed from the table inside the loop.
            List<LocalNotificationInfo> notificList = new List<LocalNotificationInfo>(notifications.Values);
            notificList.Sort(new SortedLocalNotificationCompare());

            DateTime now = DateTime.Now;
            // The badge count is each notification's 1-based place among future ones. For example,
            // future entries at 9:00, 10:00 and 12:00 get 1, 2 and 3, while past entries are not
            // counted.
            int nDisplayCount = 0;
            foreach (var notification in notificList)
            {
                if (notification.FireDateTime > now)
                {
                    ++nDisplayCount;
                    Send2Device(nDisplayCount, notification);
                }
                else
                {
                    // Entries due now or earlier are removed from the table and never sent.
                    notifications.Remove(notification.UID);
                    continue;
                }
            }
        }

        /// <summary>
        /// force=true skips CleanOnDevice. The table is cleared in both cases.
        /// </summary>
        public void CleanAll(bool force = false)
        {
            if (!force)
            {
                CleanOnDevice();
            }

            notifications.Clear();
        }
    }
}
