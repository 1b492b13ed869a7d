// Stand-in of the game's own server (which cannot be had): the host, the routing, the sign-in
// token check and the "GameHub" SignalR hub.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Think.Data.Models;

namespace GameServer
{
    /// <summary>
    /// Starts the stand-in: Kestrel on the given url, the routes POST /{controller}/{action}[/{id}]
    /// taking the proxies' name/value pairs as one JSON object and answering JSON, and the
    /// "GameHub" hub that pushes to a user. A request carrying "Authorization: Bearer
    /// &lt;token&gt;" acts as that token's user.
    /// </summary>
    public static class GameServerHost
    {
        static readonly Dictionary<string, Func<Call, object>> Routes = CreateRoutes();

        /// <summary>
        /// The store of the server started last, so a test can read what the server holds.
        /// </summary>
        public static Store Store { get; private set; }

        /// <summary>
        /// Binds exactly to the url and seeds the store from data.json beside this assembly.
        /// Disposing the result stops the server.
        /// </summary>
        public static IDisposable Start(string url)
        {
            var store = new Store(Path.Combine(Path.GetDirectoryName(typeof(GameServerHost).Assembly.Location), "data.json"));

            // No settings files, environment settings or logging: only what the stand-in uses.
            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().UseUrls(url);
            builder.Services.AddSingleton<IHostLifetime, HostedLifetime>();
            builder.Services.AddSingleton(store);
            builder.Services.AddSingleton<IUserIdProvider, TokenUserIdProvider>();
            builder.Services.AddSignalR();
            var app = builder.Build();
            store.Hub = app.Services.GetRequiredService<IHubContext<GameHub>>();

            // The hub takes signed-in users only.
            app.Use(async (context, next) =>
            {
                if (context.Request.Path.StartsWithSegments("/GameHub") && UserOf(store, context) == null)
                {
                    context.Response.StatusCode = 401;
                    return;
                }
                await next();
            });
            app.MapHub<GameHub>("/GameHub");
            app.MapPost("/{controller}/{action}", context => Handle(store, context));

            app.StartAsync().GetAwaiter().GetResult();
            Store = store;
            return new Running(app);
        }

        static Dictionary<string, Func<Call, object>> CreateRoutes()
        {
            var routes = new Dictionary<string, Func<Call, object>>(StringComparer.OrdinalIgnoreCase);
            AccountRoutes.Add(routes);
            ContentRoutes.Add(routes);
            SocialRoutes.Add(routes);
            MatchRoutes.Add(routes);
            return routes;
        }

        static async Task Handle(Store store, HttpContext context)
        {
            var values = context.Request.RouteValues;
            Func<Call, object> route;
            if (!Routes.TryGetValue(values["controller"] + "/" + values["action"], out route))
            {
                context.Response.StatusCode = 404;
                return;
            }

            var body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            var user = UserOf(store, context);
            object result;
            Call call;
            try
            {
                lock (store)
                {
                    if (user != null)
                    {
                        store.LastSeen[user.Id] = DateTime.UtcNow;
                    }
                    call = new Call(store, user, body, context.Connection.RemoteIpAddress.ToString());
                    result = route(call);
                }
            }
            catch (UnauthorizedAccessException)
            {
                context.Response.StatusCode = 401;
                return;
            }

            await Send(store.Hub.Clients, call.Pushes);
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(JsonConvert.SerializeObject(result, Store.Json));
        }

        /// <summary>
        /// The user of the token in the "Authorization: Bearer" header, or in the access_token
        /// query value (websocket clients send it there).
        /// </summary>
        internal static User UserOf(Store store, HttpContext context)
        {
            string header = context.Request.Headers.Authorization;
            string token = header != null && header.StartsWith("Bearer ") ? header.Substring(7) : context.Request.Query["access_token"];
            lock (store)
            {
                return store.UserOf(token);
            }
        }

        /// <summary>
        /// Sends the pushes in order.
        /// </summary>
        internal static async Task Send(IHubClients<IClientProxy> clients, List<Push> pushes)
        {
            foreach (var push in pushes)
            {
                await clients.User(push.UserId.ToString()).SendAsync(push.Method, JsonDocument.Parse(push.Argument).RootElement);
            }
        }

        /// <summary>
        /// Leaves the process's signals to the program that started the server.
        /// </summary>
        class HostedLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(System.Threading.CancellationToken cancellationToken)
            {
                return Task.CompletedTask;
            }

            public Task StopAsync(System.Threading.CancellationToken cancellationToken)
            {
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// The running server; disposing it stops the server.
        /// </summary>
        class Running : IDisposable
        {
            readonly WebApplication _app;

            public Running(WebApplication app)
            {
                _app = app;
            }

            public void Dispose()
            {
                _app.StopAsync().GetAwaiter().GetResult();
                ((IDisposable)_app).Dispose();
            }
        }
    }

    /// <summary>
    /// One request to a route: the signed-in user, the posted values and the pushes to send once
    /// the route has answered.
    /// </summary>
    public class Call
    {
        static readonly Newtonsoft.Json.JsonSerializer Reader = Newtonsoft.Json.JsonSerializer.Create(Store.Json);

        readonly User _user;
        readonly JObject _values;

        public readonly Store Store;
        /// <summary>
        /// The caller's IP address.
        /// </summary>
        public readonly string Address;
        public readonly List<Push> Pushes = new List<Push>();

        public Call(Store store, User user, string body, string address)
        {
            Store = store;
            Address = address;
            _user = user;
            _values = string.IsNullOrEmpty(body) ? new JObject() : JsonConvert.DeserializeObject<JObject>(body, Store.Json);
        }

        /// <summary>
        /// The signed-in user; a route that needs one answers 401 without it.
        /// </summary>
        public User Me
        {
            get
            {
                if (_user == null)
                {
                    throw new UnauthorizedAccessException();
                }
                return _user;
            }
        }

        /// <summary>
        /// The posted value of that name, or the type's default when it was not sent.
        /// </summary>
        public T Get<T>(string name)
        {
            var value = _values[name];
            return value == null || value.Type == JTokenType.Null ? default(T) : value.ToObject<T>(Reader);
        }

        public void Push(Guid userId, string method, object argument)
        {
            Pushes.Add(new Push(userId, method, argument));
        }
    }

    /// <summary>
    /// A push to all of a user's hub connections; each push carries exactly one argument, written
    /// (as the game writes JSON) when the push is made.
    /// </summary>
    public class Push
    {
        public readonly Guid UserId;
        public readonly string Method;
        public readonly string Argument;

        public Push(Guid userId, string method, object argument)
        {
            UserId = userId;
            Method = method;
            Argument = JsonConvert.SerializeObject(argument, Store.Json);
        }
    }

    /// <summary>
    /// The hub's user of a connection is the user of its token.
    /// </summary>
    class TokenUserIdProvider : IUserIdProvider
    {
        readonly Store _store;

        public TokenUserIdProvider(Store store)
        {
            _store = store;
        }

        public string GetUserId(HubConnectionContext connection)
        {
            var user = GameServerHost.UserOf(_store, connection.GetHttpContext());
            return user == null ? null : user.Id.ToString();
        }
    }

    /// <summary>
    /// The "GameHub" hub. The server pushes through it; a user's first connection tells the
    /// user's friends that the user is online, and the last one closing that the user is offline.
    /// </summary>
    public class GameHub : Hub
    {
        readonly Store _store;

        public GameHub(Store store)
        {
            _store = store;
        }

        public override Task OnConnectedAsync()
        {
            return Presence(1);
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            return Presence(-1);
        }

        Task Presence(int change)
        {
            var userId = new Guid(Context.UserIdentifier);
            var pushes = new List<Push>();
            lock (_store)
            {
                int before;
                _store.Connections.TryGetValue(userId, out before);
                _store.Connections[userId] = before + change;
                _store.LastSeen[userId] = DateTime.UtcNow;
                if (before == 0 || before + change == 0)
                {
                    foreach (var friendId in _store.FriendIds(userId))
                    {
                        pushes.Add(new Push(friendId, change > 0 ? "FriendOnline" : "FriendOffline", userId));
                    }
                }
            }
            return GameServerHost.Send(Clients, pushes);
        }
    }
}
