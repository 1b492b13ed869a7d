/*
 * Fills a news overlay's image, headline and body text from one AppNewsItem.
 */
using UnityEngine;
using Think.Data.Models;
using UnityEngine.UI;

public class AppNewsCardOverlay : UniqueCardOverlay
{
	public RawImage NewsImage;
	public Text NewsHeader;
	public Text NewsContent;
	
	public void SetUp(AppNewsItem newsItem)
	{
		ImageManager.Instance.GetImageStaqndard (newsItem.ImageUrlFull, NewsImage);

		// The headline is shown in upper case; the content is shown as given.
		NewsHeader.text = newsItem.Headline.ToUpper ();
		NewsContent.text = newsItem.Content;
	}

}
