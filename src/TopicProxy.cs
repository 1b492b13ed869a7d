/*
 * Static wrappers for the server's topics/ controller, covering search, single-topic lookup,
 * follow and unfollow, the user's followed topics and named content lists. Every call goes through
 * the shared WWWFactory with alternating parameter names and values. Most calls also take a
 * languageId, which is sent unchanged with the request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

public class TopicProxy
{
    private static string CONTROLLER = "topics/";

    public static Task<IEnumerable<Topic>> SearchTopics(string querry, System.Guid languageId)
    {
        // The key is sent as spelled, querry, so renaming it changes the request the server
        // receives.
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Topic>>(CONTROLLER + "SearchTopics", new object[] { "querry", querry, "languageId", languageId });
    }

    public static Task<Topic> GetTopic(System.Guid topicId, System.Guid languageId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<Topic>(CONTROLLER + "GetTopic", new object[] { "topicId", topicId, "languageId", languageId }); 
    }

    /// <summary>
    /// Follow and unfollow send only the topic id, and the bool they return is the server's answer.
    /// </summary>
    public static Task<bool> FollowTopic(Guid topicId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "FollowTopic", new object[] { "topicId", topicId });
    }

    public static Task<bool> UnFollowTopic(Guid topicId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "UnFollowTopic", new object[] { "topicId", topicId });
    }

   

    public static Task<IEnumerable<Topic>> GetTopicsFollowedByUser(System.Guid languageId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Topic>>(CONTROLLER + "GetTopicsFollowedByUser", new object[] { "languageId", languageId});
    }

    public static Task<List<TopicContent>> GetTopicContentList(string listName, System.Guid languageId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<TopicContent>>(CONTROLLER + "GetTopicContentList", new object[] { "listName", listName, "languageId", languageId });
    }
}
