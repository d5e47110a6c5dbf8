/*
 * Holds an integer id alongside a string payload, with no behaviour of its own.
 */
using UnityEngine;

namespace Assets.SimpleAndroidNotifications {
    public class NotificationCallback {

        public int Id;
        public string Data;
    }
}
