/*
 * Holds one language's id, name, flag code, three usage flags, a version number and a
 * string-to-string dictionary; it only stores values.
 */
using System;
using System.Collections.Generic;

namespace Think.Data.Models {
	public class Language {
		public Language() {

		}

		public Guid Id { get; set; }
		public string Name { get; set; }
		public string FlagCode { get; set; }
		public bool UILanguage { get; set;}
		public bool InTranslation { get; set; }
		public bool QuestionLanguage { get; set; }

		public int Version { get; set; }

		public Dictionary<string,string> Dictionary { get; set; }
	}
}
