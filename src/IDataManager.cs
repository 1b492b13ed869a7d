using System;

/// <summary>
/// What every DataManager&lt;T&gt; offers to the boot, whatever its T.
/// </summary>
public interface IDataManager
{
    bool TryLoadAndUseLocalData();
    void RefreshData(Action<bool> onDone = null);
}
