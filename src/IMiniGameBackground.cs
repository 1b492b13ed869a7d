/// <summary>
/// Marks the persistent component that is the mini game's background; the controller puts it
/// behind everything else.
/// </summary>
public interface IMiniGameBackground
{
}
