/// <summary>
/// Marks the persistent component that is the mini game's header; timers place themselves in it.
/// </summary>
public interface IMiniGameHeader
{
}
