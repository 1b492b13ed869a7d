/*
 * Registers the device for Google Cloud Messaging push and reports the resulting id to the game
 * server. The constructor hooks the plugin's four registration events. Register stores a
 * completion callback and starts remote registration. After that, a success reports true and
 * uploads the id once, a failed registration reports false, and a successful unregistration also
 * reports false. Register, RegisterForRemotePush, Clear and the success handler share
 * _didSendRegistrationToServer, which decides whether the next success uploads the id again.
 */
using System;
using Prime31;
using UnityEngine;

public class PushRegistrationHandler
{
    private const string ANDROID_SENDER_ID = "YOUR_GCM_SENDER_ID";

    /// <summary>
    /// Holds only the callback from the latest Register call and stays null until Register runs.
    /// </summary>
    private Action<bool> _completedAction;
    private bool _didSendRegistrationToServer;

    public PushRegistrationHandler()
    {
        GoogleCloudMessagingManager.registrationSucceededEvent += OnRegistrationSucceded;
        GoogleCloudMessagingManager.unregistrationFailedEvent += OnUnRegistrationFailed;
        GoogleCloudMessagingManager.registrationFailedEvent += OnRegistrationFailed;
        GoogleCloudMessagingManager.unregistrationSucceededEvent += OnUnRegistrationSucceded;
    }

    public void Register(Action<bool> completedAction)
    {
        _completedAction = completedAction;
        // Reset so that the success callback for this round uploads its id even if an earlier
        // round already did.
        _didSendRegistrationToServer = false;

        RegisterForRemotePush();
        RegisterForLocalPush();
    }

    public void Clear()
    {
        // Clears only the upload flag; the GCM registration and the stored callback stay as they
        // are.
        _didSendRegistrationToServer = false;
    }

    #region Registration Callbacks

    private void OnRegistrationSucceded(string registrationID)
    {
        // Runs on every success callback, before the upload, so it reports true even when the
        // server upload later fails.
        if (_completedAction != null)
        {
            _completedAction(true);
        }

        Debug.LogWarning("Succeded in registering for push with following ID: " + registrationID);

        if (_didSendRegistrationToServer == false)
        {
            Debug.LogWarning("Updating device with pelbenix server");

            // Blocks further uploads for repeated success callbacks until Register,
            // RegisterForRemotePush or Clear resets the flag. It is set before the call, which is
            // not awaited; a failed or refused call clears it again so the next success callback
            // sends the id.
            _didSendRegistrationToServer = true;
            NotificationProxy.RegisterDevice(registrationID, Singleton<AppStateManager>.Instance.InstallId, SystemInfo.operatingSystem).ContinueWith(
                (t) =>
                {
                    Debug.LogWarning("Got RegisterPushDevice response");
                    // Result is read only after the task ran to completion, because reading it on
                    // a faulted task throws.
                    if (t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                    {
                        Debug.LogWarning("Result: " + t.Result);
                    }
                    if (t.Status != System.Threading.Tasks.TaskStatus.RanToCompletion || !t.Result)
                    {
                        _didSendRegistrationToServer = false;
                    }
                });
        }
    }

    public void ClearPushRegistration()
    {
        // The server call is keyed on the install id, not the push id, and plugin unregistration
        // starts without waiting for its answer.
        NotificationProxy.UnregisterDevice(Singleton<AppStateManager>.Instance.InstallId);

        UnRegisterForRemotePush();
    }

    #endregion

    #region Regisitration Call and unregistration call


    public void RegisterForRemotePush()
    {
        _didSendRegistrationToServer = false;
        Debug.LogWarning("Registering for android push with sender id: " + ANDROID_SENDER_ID);
        GoogleCloudMessaging.register(ANDROID_SENDER_ID);
    }

    public void UnRegisterForRemotePush()
    {
        GoogleCloudMessaging.unRegister();
    }

    public void RegisterForLocalPush()
    {
        // no reg for local push needed on android
    }

    public void UnRegisterForLocalPush()
    {
        // no reg for local push needed on android
    }

#endregion

    #region Registration / Unregistration callback handling

    private void OnRegistrationFailed(string input)
    {
        Debug.LogWarning("Failed in registering for push with following error:");
        Debug.LogWarning(input);

        if (_completedAction != null)
        {
            _completedAction(false);
        }
    }

    private void OnUnRegistrationSucceded()
    {
        Debug.LogWarning("Succeded in Un-registering for push");

        // Reports false, the same value a failed registration reports.
        if (_completedAction != null)
        {
            _completedAction(false);
        }
    }

    private void OnUnRegistrationFailed(string input)
    {
        // A failed unregistration is only logged and never invokes the callback.
        Debug.LogWarning("Failed in Un-registering for push with following error:");
        Debug.LogWarning(input);
    }

    #endregion
}
