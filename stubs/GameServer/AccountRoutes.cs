// Stand-in of the game's own server (which cannot be had): sign-in, the user and its economy,
// push devices and location.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Think.Data.Models;

namespace GameServer
{
    /// <summary>
    /// The account/, users/, economy/, notifications/ and location/ routes.
    /// No in-app purchase can be made here: the economy's purchase routes are not served (a call
    /// to them fails, so nothing is paid), and saving CanCustomizePlayers, which unlocks by
    /// paying, is refused (unpaid) like every attribute a user may not set on itself.
    /// </summary>
    static class AccountRoutes
    {
        /// <summary>
        /// The attributes users/UpdateUser lets a user set on itself.
        /// </summary>
        static readonly string[] Settable = { "LanguageId" };

        public static void Add(Dictionary<string, Func<Call, object>> routes)
        {
            // The device's guest user, made on the install's first sign-in.
            routes["account/GuestLogin"] = c =>
            {
                var installId = c.Get<Guid>("installId");
                Guid userId;
                var user = c.Store.Installs.TryGetValue(installId, out userId) ? c.Store.UserById(userId) : null;
                if (user == null)
                {
                    user = c.Store.NewGuest();
                    c.Store.Installs[installId] = user.Id;
                }
                return SignIn(c.Store, user);
            };

            routes["users/GetUser"] = c => c.Me;
            // Another player as others see them; nothing for an unknown id.
            routes["users/GetOtherUser"] = c =>
            {
                var user = c.Store.UserById(c.Get<Guid>("id"));
                return user == null ? null : new User { Id = user.Id, FirstName = user.FirstName, LastName = user.LastName, TeamName = user.TeamName, ImageUrl = user.ImageUrl, Verified = user.Verified };
            };
            routes["users/UpdateUser"] = c =>
            {
                var attribute = c.Get<string>("attribute");
                if (!Settable.Contains(attribute))
                {
                    return null;
                }
                var property = typeof(User).GetProperty(attribute);
                property.SetValue(c.Me, c.Get<JToken>("value").ToObject(property.PropertyType));
                return c.Me;
            };
            routes["users/IsEmailAvailable"] = c => EmailIsFree(c.Store, c.Get<string>("email"));
            // Links an email to the user (no route signs in by email, so the password is not
            // kept); null when the email is taken.
            routes["users/AddLogin"] = c =>
            {
                var email = c.Get<string>("email");
                if (string.IsNullOrEmpty(email) || !EmailIsFree(c.Store, email))
                {
                    return null;
                }
                c.Me.Email = email;
                return c.Me;
            };

            routes["economy/GetEconomy"] = c => c.Me.Economy;
            routes["economy/GetTransactions"] = c =>
            {
                List<TransactionVirtual> transactions;
                return c.Store.Transactions.TryGetValue(c.Me.Id, out transactions) ? transactions : new List<TransactionVirtual>();
            };

            routes["notifications/RegisterDevice"] = c =>
            {
                var installId = c.Get<Guid>("installationId");
                c.Store.Devices[installId] = new Device { UserId = c.Me.Id, Platform = c.Get<string>("platform"), UUID = installId.ToString(), DeviceId = installId.ToString(), PushId = c.Get<string>("pushHandle") };
                return true;
            };

            // Where the caller's address is, when the store knows it.
            routes["location/GetLocation"] = c => c.Store.Locations.Find(x => x.IP == c.Address);
        }

        static AuthenticationManager.TokenInfo SignIn(Store store, User user)
        {
            return new AuthenticationManager.TokenInfo { Token = store.NewToken(user), Roles = new List<AuthRoles>() };
        }

        static bool EmailIsFree(Store store, string email)
        {
            return !store.Users.Any(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase));
        }
    }
}
