namespace Think.Data.Models
{
    /// <summary>
    /// The user's Velravel data, read and written whole through VelravelUserDataProxy.
    /// </summary>
    public class VelravelUserData
    {
        public VelravelUserData()
        {
        }
    }
}
