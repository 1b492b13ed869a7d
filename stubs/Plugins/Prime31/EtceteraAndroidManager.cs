// Stand-in of Prime31's EtceteraAndroidManager: the object that receives the device's local
// notifications and raises them as events. Like Prime31's, it is a hidden MonoBehaviour; its Update
// delivers each scheduled notification once its time (the engine's Time.time) has come.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Delivers due local notifications to notificationReceivedEvent with their extra data.
    /// </summary>
    public class EtceteraAndroidManager : MonoBehaviour
    {
        public static event Action<string> notificationReceivedEvent;

        private static EtceteraAndroidManager _instance;

        private class Scheduled
        {
            public int Id;
            public float DueTime;
            public AndroidNotificationConfiguration Config;
        }

        private readonly List<Scheduled> _scheduled = new List<Scheduled>();

        internal static void Schedule(int id, AndroidNotificationConfiguration config)
        {
            if (_instance == null)
            {
                var go = new GameObject("EtceteraAndroidManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<EtceteraAndroidManager>();
            }
            _instance._scheduled.Add(new Scheduled() { Id = id, DueTime = Time.time + config.secondsFromNow, Config = config });
        }

        internal static void Cancel(int id)
        {
            if (_instance != null)
                _instance._scheduled.RemoveAll(x => x.Id == id);
        }

        void Update()
        {
            foreach (var due in _scheduled.Where(x => x.DueTime <= Time.time).ToList())
            {
                _scheduled.Remove(due);
                if (notificationReceivedEvent != null)
                    notificationReceivedEvent(due.Config.extraData);
            }
        }
    }
}
