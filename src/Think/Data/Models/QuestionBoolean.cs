using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Think.Data.Models
{
    /// <summary>
    /// A mini-game question: its text, the right answer(s) as a comma list, an optional picture and,
    /// for QUICKIE games, the answer options with optional pictures.
    /// </summary>
    public class QuestionBoolean
    {
        public QuestionBoolean()
        {
        }

        public Guid Id { get; set; }
        public string Content { get; set; }
        public string Correct { get; set; }
        /// <summary>
        /// How often the user has had the question; the least used are asked first.
        /// </summary>
        public int UseCount { get; set; }
        public string MediaUrl { get; set; }

        [JsonIgnore]
        public string MediaUrlFull
        {
            get { return User.GetImageUrlFull(MediaUrl); }
        }

        [JsonIgnore]
        public Texture2D MediaTexture { get; set; }

        /// <summary>
        /// The answer options as a comma list; an option with a picture is written "text|image".
        /// </summary>
        public string Answers { get; set; }

        [JsonIgnore]
        public List<string> AnswerList { get; set; }
        /// <summary>
        /// Full picture URL per option, in AnswerList order; empty for an option without one.
        /// </summary>
        [JsonIgnore]
        public List<string> AnswerMediaURLs { get; set; }
        [JsonIgnore]
        public List<Texture2D> AnswerMediaTextures { get; set; }

        /// <summary>
        /// Loads the question's picture into MediaTexture (null when it fails).
        /// </summary>
        public void StartMediaDownloadForQuestion()
        {
            if (!string.IsNullOrEmpty(MediaUrl))
            {
                Singleton<ImageManager>.Instance.GetImageStaqndard(MediaUrlFull, ImageSetting.DontCacheOnClient, delegate (bool success, Texture2D tex)
                {
                    MediaTexture = success ? tex : null;
                });
            }
        }

        /// <summary>
        /// Splits Answers into AnswerList and AnswerMediaURLs.
        /// </summary>
        public void ExtractAnswrsAndAnswerMediaURLs()
        {
            var options = string.IsNullOrEmpty(Answers) ? new string[0] : Answers.Split(',');
            AnswerList = options.Select(x => x.Split('|')[0]).ToList();
            AnswerMediaURLs = options.Select(x => x.Contains("|") ? User.GetImageUrlFull(x.Split('|')[1]) : string.Empty).ToList();
        }

        /// <summary>
        /// Loads the options' pictures into AnswerMediaTextures, in AnswerList order.
        /// </summary>
        public void StartDownloadOfAnswerMedia()
        {
            AnswerMediaTextures = AnswerMediaURLs.Select(x => (Texture2D)null).ToList();
            for (int i = 0; i < AnswerMediaURLs.Count; i++)
            {
                int index = i;
                if (!string.IsNullOrEmpty(AnswerMediaURLs[index]))
                {
                    Singleton<ImageManager>.Instance.GetImageStaqndard(AnswerMediaURLs[index], ImageSetting.None, delegate (bool success, Texture2D tex)
                    {
                        AnswerMediaTextures[index] = success ? tex : null;
                    });
                }
            }
        }
    }
}
