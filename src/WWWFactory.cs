/*
 * Sends each server call as a JSON POST and retries it after a failure. The public methods differ
 * only in how many extra attempts Call allows: two for both Invoke overloads, none for
 * InvokeWithoutRetry. The untyped Invoke reads the reply as object and hands it back as a plain
 * Task. Each call reads the URL and token once and serializes the body once, then builds a fresh
 * request for every attempt.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

/// <summary>
/// Calls the game server: POSTs the name/value pairs as a JSON object to BaseUrl/route with the
/// signed-in user's token and reads the JSON reply. A call that still fails faults its task.
/// </summary>
public class WWWFactory : Singleton<WWWFactory>
{
    /// <summary>
    /// The number of extra attempts after the first, so a retrying call sends at most three times.
    /// </summary>
    private const int RETRIES = 2;
    private const int RETRY_DELAY_MS = 500;

    private static readonly HttpClient _http = new HttpClient();

    public Task<T> Invoke<T>(string route, params object[] nameValuePairs)
    {
        return Call<T>(route, nameValuePairs, RETRIES);
    }

    public Task<T> InvokeWithoutRetry<T>(string route, params object[] nameValuePairs)
    {
        return Call<T>(route, nameValuePairs, 0);
    }

    public Task Invoke(string route, params object[] nameValuePairs)
    {
        return Call<object>(route, nameValuePairs, RETRIES);
    }

    async Task<T> Call<T>(string route, object[] nameValuePairs, int retries)
    {
        // Read on the calling thread, before the first await.
        var url = Singleton<ConnectionManager>.Instance.BaseUrl + "/" + route;
        var authToken = Singleton<AuthenticationManager>.Instance.AuthToken;

        var pairs = new Dictionary<string, object>();
        // The items are read in pairs. An odd last item has no value and is skipped, and a
        // repeated name keeps its later value.
        for (var i = 0; i + 1 < nameValuePairs.Length; i += 2)
        {
            pairs[(string)nameValuePairs[i]] = nameValuePairs[i + 1];
        }
        var body = JsonConvert.SerializeObject(pairs);

        for (var attempt = 0; ; attempt++)
        {
            try
            {
                // A new request is built on each attempt because HttpClient will not send the same
                // HttpRequestMessage twice.
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                if (authToken != null)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken.Token);
                }

                using (var response = await _http.SendAsync(request).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception) when (attempt < retries)
            {
                // The last failure does not pass the filter and faults the task. This includes a
                // non-success status raised by EnsureSuccessStatusCode.
                await Task.Delay(RETRY_DELAY_MS).ConfigureAwait(false);
            }
        }
    }
}
