/*
 * Schedules a set of local Android reminder notifications when the first instance of this
 * component starts. Start registers the single static instance and clears the five fixed IDs
 * through Cancel. Unless the stored Notif preference is off, it then queues five notifications
 * through SendNotif, each with its own ID and delay.
 */
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationController : MonoBehaviour
    {
        private SmartLocalization.LanguageManager langManager;
        public static NotificationController instance;
        public void Start()
        {
            if (instance != null)
            {

                // Only this component is destroyed, not its GameObject.
                Destroy(this);
                return;
            }
            instance = this;

            langManager = SmartLocalization.LanguageManager.Instance;


            // Cancel runs before the preference check, so the five IDs are cleared even when
            // reminders are turned off.
            Cancel();
            if (PlayerPrefs.GetInt("Notif", 1) == 1)
            {
                // Delays are in seconds. 86400 is one day, so these fire after 1, 3, 7, 14 and 28
                // days.
                SendNotif(86400, 111111);
                SendNotif(259200, 333333);
                SendNotif(604800, 777777);
                SendNotif(1209600, 141414);
                SendNotif(2419200, 303030);
            }

        }

        public void Cancel()
        {
            NotificationManager.Cancel(111111);
            NotificationManager.Cancel(333333);
            NotificationManager.Cancel(777777);
            NotificationManager.Cancel(141414);
            NotificationManager.Cancel(303030);
        }
        /// <summary>
        /// time is a delay in seconds. id must be one of the IDs in Cancel for a later launch to
        /// clear it.
        /// </summary>
        public void SendNotif(int time, int id)
        {
            var notificationParams = new NotificationParams
            {

                Id = id,
                Delay = TimeSpan.FromSeconds(time),
                Title = "Ride to hill",
                Message = langManager.GetTextValue("backToGame"),
                Ticker = "Ride to hill",
                Sound = true,
                Vibrate = true,
                Vibration = new[] { 300, 300, 300 },
                Light = true,
                LightOnMs = 1000,
                LightOffMs = 1000,
                LightColor = Color.red,
                SmallIcon = NotificationIcon.Coin,
                SmallIconColor = new Color(0, 0.5f, 0),
                LargeIcon = "app_icon",
                ExecuteMode = NotificationExecuteMode.Inexact,
                CallbackData = "notification created at " + DateTime.Now,

            };
            NotificationManager.SendCustom(notificationParams);
        }
    }
}
