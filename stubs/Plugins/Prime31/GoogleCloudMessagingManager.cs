// Stand-in of Prime31's GoogleCloudMessagingManager: the object that receives the push service's
// answers and raises them as events. Like Prime31's, it is a hidden MonoBehaviour; it raises the
// answers queued by GoogleCloudMessaging in its next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Raises the remote push registration events on the main thread, one frame after the request.
    /// </summary>
    public class GoogleCloudMessagingManager : MonoBehaviour
    {
        public static event Action<string> registrationSucceededEvent;
        public static event Action<string> registrationFailedEvent;
        public static event Action unregistrationSucceededEvent;
        public static event Action<string> unregistrationFailedEvent;

        private static GoogleCloudMessagingManager _instance;
        private readonly Queue<Action> _answers = new Queue<Action>();

        internal static void Answer(Action answer)
        {
            if (_instance == null)
            {
                var go = new GameObject("GoogleCloudMessagingManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<GoogleCloudMessagingManager>();
            }
            _instance._answers.Enqueue(answer);
        }

        void Update()
        {
            while (_answers.Count > 0)
                _answers.Dequeue()();
        }

        internal static void OnRegistrationSucceeded(string registrationId)
        {
            if (registrationSucceededEvent != null)
                registrationSucceededEvent(registrationId);
        }

        internal static void OnRegistrationFailed(string error)
        {
            if (registrationFailedEvent != null)
                registrationFailedEvent(error);
        }

        internal static void OnUnregistrationFailed(string error)
        {
            if (unregistrationFailedEvent != null)
                unregistrationFailedEvent(error);
        }

        internal static void OnUnregistrationSucceeded()
        {
            if (unregistrationSucceededEvent != null)
                unregistrationSucceededEvent();
        }
    }
}
