using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Runs work off the main thread and queues actions from other threads back to the main thread,
/// where they run in the next Update.
/// </summary>
public class ThreadManager : Singleton<ThreadManager>
{
    private static int _mainThreadId;

    private readonly ConcurrentQueue<Action> _mainThreadActions = new ConcurrentQueue<Action>();

    public static bool IsMainThread
    {
        get { return Thread.CurrentThread.ManagedThreadId == _mainThreadId; }
    }

    protected override void Awake()
    {
        base.Awake();
        _mainThreadId = Thread.CurrentThread.ManagedThreadId;
    }

    /// <summary>
    /// Runs work on the thread pool; then doneOnMainThread, or onErrorOnMainThread when work threw,
    /// runs on the main thread.
    /// </summary>
    public void AsyncTask(Action work, Action<Exception> onErrorOnMainThread, Action doneOnMainThread)
    {
        Task.Run(work).ContinueWith(t =>
        {
            if (t.IsFaulted)
            {
                if (onErrorOnMainThread != null)
                {
                    RunOnMainThread(() => onErrorOnMainThread(t.Exception.InnerException));
                }
            }
            else
            {
                RunOnMainThread(doneOnMainThread);
            }
        }, TaskScheduler.Default);
    }

    /// <summary>
    /// Queues an action to run on the main thread in the next Update.
    /// </summary>
    public void RunOnMainThread(Action action)
    {
        _mainThreadActions.Enqueue(action);
    }

    void Update()
    {
        // Only what was queued before this frame runs now; actions queued meanwhile wait a frame.
        Action action;
        for (var n = _mainThreadActions.Count; n > 0 && _mainThreadActions.TryDequeue(out action); n--)
        {
            action();
        }
    }
}
