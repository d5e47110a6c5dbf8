// Stand-in for the device notifications asset Assets.SimpleAndroidNotifications, not the real thing:
// the schedule is a dictionary by id, and each change goes to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Coin }

	public enum NotificationExecuteMode { Inexact }

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title, Message, Ticker, LargeIcon, CallbackData;
		public bool Sound, Vibrate, Light;
		public int[] Vibration;
		public int LightOnMs, LightOffMs;
		public Color LightColor, SmallIconColor;
		public NotificationIcon SmallIcon;
		public NotificationExecuteMode ExecuteMode;
	}

	public static class NotificationManager
	{
		public static Dictionary<int, NotificationParams> Scheduled = new Dictionary<int, NotificationParams>();

		public static void SendCustom(NotificationParams notificationParams)
		{
			Scheduled[notificationParams.Id] = notificationParams;
			Debug.Log("Notifications stand-in: " + notificationParams.Id + " in " + notificationParams.Delay + ": " + notificationParams.Message);
		}

		public static void Cancel(int id)
		{
			Scheduled.Remove(id);
			Debug.Log("Notifications stand-in: cancelled " + id);
		}
	}
}
