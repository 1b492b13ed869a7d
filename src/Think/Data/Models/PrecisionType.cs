namespace Think.Data.Models
{
    /// <summary>
    /// Precision values that mark a move as saved or failed (GameConstants.MOVE_SAVED_PRECISION and
    /// MOVE_FAILED_PRECISION).
    /// </summary>
    public enum PrecisionType
    {
        Saved = -5,
        Failure = -3
    }
}
