using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
#if UNITY_ANDROID || UNITY_EDITOR

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
    }

#endif
}
