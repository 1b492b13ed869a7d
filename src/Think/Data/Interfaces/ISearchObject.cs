using System.Collections.Generic;

namespace Think.Data.Interfaces
{
	/// <summary>
	/// Implement this to define which strings are searchable for an model.
	/// </summary>
	public interface ISearchObject
	{
		List<string> GetSearchableStrings();
	}
}
