/*
 * Uploads user images as a Unity WWW form post, and fetches share images through the "sharing/"
 * action on the WWWFactory singleton.
 */
using System;
using P31RestKit;
using UnityEngine;
using System.Threading.Tasks;

class ImageProxy : MonoBehaviour
{
    public static WWW UploadImage(byte[] bytes, ImageManager.ImgSize size, Guid userId)
    {
        var form = new WWWForm();
        form.AddField("size", (int)size);
        // Joins the user id with the size's integer value; for example, a size that casts to 2
        // gives the id, then "2", then ".jpg".
        form.AddField("filename",  userId.ToString() +(int) size + ".jpg");
        // The bytes are sent as Base64 text in a form field, not as a binary file part.
        form.AddField("file",  Convert.ToBase64String(bytes));
        var uri = new Uri(Singleton<ConnectionManager>.Instance.BaseUrl+"/image/upload");
        var request = new WWW(uri.AbsoluteUri, form);
        
        return request;
    }
    
    private static string CONTROLLER = "sharing/";
    public static Task<byte[]> GetPostmatchShareImage(Guid matchId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<byte[]>(CONTROLLER + "GetPostmatchShareImage", "matchId", matchId);
    }
}
