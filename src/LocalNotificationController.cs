/*
 * Clears every pending local notification when the component starts and again whenever the app
 * resumes. When the app is paused, it refreshes all notifications and then schedules them. Pause
 * and resume are both ignored while ScenarioManager reports a false lastNotifyWarningResult.
 */
using UnityEngine;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Notifications;
using Assets.Script.Manager.General;
using Assets.Script.UI;

public class LocalNotificationController : MonoBehaviour
{
    private float _saveDeltaTime = 0;
    private float _SaveTimeInterval = 60;

	// Use this for initialization
	void Start ()
    {
        Singleton<LocalNotificationManager>.Instance.CleanAll();
	}
    // Update is called once per frame
    void Update()
    {
        if (_saveDeltaTime >= _SaveTimeInterval)
        {
            _saveDeltaTime = 0;
        }
        else
        {
            _saveDeltaTime += Time.deltaTime;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {

        // This check runs before the pause test, so while the flag is false neither scheduling on
        // pause nor clearing on resume takes place.
        if (ScenarioManager.Instance.lastNotifyWarningResult == false)
            return;

        if (!pauseStatus)
        {
            //恢复时，取消所有暂未推送的通知
            Singleton<LocalNotificationManager>.Instance.CleanAll();
        }
        else
        {
            //暂停时，推送所有未被推送的通知
            Singleton<LocalNotificationManager>.Instance.UpdateAllNotifications();
            Singleton<LocalNotificationManager>.Instance.NotifyAll();
        }
    }
}
