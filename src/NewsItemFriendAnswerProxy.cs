/*
 * Fetches the friend answer for one news item by passing its id as "newsId" to the
 * "newsitemfriendanswer/GetFriendAnswer" route on the WWWFactory singleton.
 */
using Think.Data.Models;
using System;
using System.Threading.Tasks;
class NewsItemFriendAnswerProxy
{
    private static string CONTROLLER = "newsitemfriendanswer/";

    public static Task<NewsItemFriendAnswer> GetFriendAnswer(Guid newsId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<NewsItemFriendAnswer>(CONTROLLER + "GetFriendAnswer",
                                                    "newsId", newsId);
    }
}
