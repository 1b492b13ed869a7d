namespace Think.Common
{
    /// <summary>
    /// Marks a model property whose value is searchable text.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class SearchIndexValueAttribute : System.Attribute
    {
    }
}
