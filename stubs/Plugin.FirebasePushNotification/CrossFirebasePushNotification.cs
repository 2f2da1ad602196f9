// Stand-in for Plugin.FirebasePushNotification: a device token, topic subscriptions and notification events that only a test raises.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data, string identifier)
        {
            Data = data;
            Identifier = identifier;
        }

        public string Identifier { get; }

        public IDictionary<string, object> Data { get; }
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; } = new FirebasePushNotificationManager();
    }

    public class FirebasePushNotificationManager
    {
        private readonly List<string> _subscribedTopics = new List<string>();

        internal FirebasePushNotificationManager()
        {
            // One token per process, as a device gets from the messaging service.
            Token = Guid.NewGuid().ToString("N");
        }

        public string Token { get; private set; }

        public IReadOnlyList<string> SubscribedTopics => _subscribedTopics.AsReadOnly();

        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;

        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;

        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;

        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationAction;

        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationDeleted;

        /// <summary>
        /// Only records the topic in this list; Plugin.FirebasePushNotification subscribes the
        /// device to the topic with Firebase Cloud Messaging.
        /// </summary>
        public void Subscribe(string topic)
        {
            if (!_subscribedTopics.Contains(topic))
            {
                _subscribedTopics.Add(topic);
            }
        }

        /// <summary>
        /// Gives the device a new token and raises OnTokenRefresh.
        /// </summary>
        public void RefreshToken()
        {
            Token = Guid.NewGuid().ToString("N");
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(Token));
        }

        /// <summary>
        /// These raisers are the only way the events fire here; the plugin raises them itself when
        /// a notification arrives, is opened, is acted on or is dismissed.
        /// </summary>
        public void RaiseNotificationReceived(IDictionary<string, object> data)
        {
            OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        }

        public void RaiseNotificationOpened(IDictionary<string, object> data, string identifier = null)
        {
            OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data, identifier));
        }

        public void RaiseNotificationAction(IDictionary<string, object> data, string identifier)
        {
            OnNotificationAction?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data, identifier));
        }

        public void RaiseNotificationDeleted(IDictionary<string, object> data)
        {
            OnNotificationDeleted?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        }
    }
}
