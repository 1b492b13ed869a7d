using System.Collections.Generic;
using Think.Data.Models;

/// <summary>
/// Holds the divisions of the season ladder (index 1 is the top) from the server.
/// </summary>
public class DivisionManager : DataManager<DivisionManager>
{
    private VersionControlledDataList<Division> _divisionHandler;

    public static List<Division> Divisions
    {
        get { return Instance._divisionHandler.Data; }
    }

    protected override void Awake()
    {
        _divisionHandler = new VersionControlledDataList<Division>("divisions", typeof(Division).Name, new DivisionProxy(), (a, b) => a.Index == b.Index, DataRefreshTimes.BASE);
        _dataHandlers.Add(_divisionHandler);

        base.Awake();
    }
}
