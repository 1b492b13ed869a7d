/*
 * Requests favorite clubs under the "favoriteClubs/" prefix. Each call passes the action path and
 * any name/value argument pairs to Invoke on the WWWFactory singleton and returns the resulting
 * task.
 */
using System;
using System.Collections.Generic;
using Think.Data.Exceptions;
using Think.Data.Models;
using P31RestKit;
using System.Threading.Tasks;

public class ClubProxy : IProxy<List<FavoriteClub>>
{
    private static string CONTROLLER = "favoriteClubs/";

    public static Task<IEnumerable<FavoriteClub>> GetFavoriteClubs()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<FavoriteClub>>(CONTROLLER + "GetFavoriteClubs");
    }

    public static Task<IEnumerable<FavoriteClub>> GetFavoriteClubUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<FavoriteClub>>(CONTROLLER + "GetFavoriteClubUpdates", "lastUpdated", lastUpdated);
    }

    /// <summary>
    /// Calls the same action as GetFavoriteClubs, but typed as a List for IProxy; associatedId is
    /// not used.
    /// </summary>
    public Task<List<FavoriteClub>> GetData(Guid? associatedId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<FavoriteClub>>(CONTROLLER + "GetFavoriteClubs");
    }

    public Task<List<FavoriteClub>> GetDataUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<FavoriteClub>>(CONTROLLER + "GetFavoriteClubUpdates", "lastUpdated", lastUpdated);
    }
}
