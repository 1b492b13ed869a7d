using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;

/// <summary>
/// Calls methods on the server's "GameHub" over the SignalR connection.
/// </summary>
public class SignalrInvoker : Singleton<SignalrInvoker>
{
    private const string HUB = "GameHub";

    public Task Invoke(string method, object[] args)
    {
        return Singleton<SignalrManager>.Instance.GetHub(HUB).InvokeCoreAsync(method, args);
    }

    public Task<T> Invoke<T>(string method, object[] args)
    {
        return Singleton<SignalrManager>.Instance.GetHub(HUB).InvokeCoreAsync<T>(method, args);
    }
}
