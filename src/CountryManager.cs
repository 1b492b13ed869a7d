using System.Collections.Generic;
using Think.Data.Models;

/// <summary>
/// Holds the countries, with their flag codes, from the server.
/// </summary>
public class CountryManager : DataManager<CountryManager>
{
    private VersionControlledDataList<Country> _countryHandler;

    public List<Country> Countries
    {
        get { return _countryHandler.Data; }
    }

    protected override void Awake()
    {
        _countryHandler = new VersionControlledDataList<Country>("countries", typeof(Country).Name, new CountryProxy(), (a, b) => a.Id == b.Id, DataRefreshTimes.BASE);
        _dataHandlers.Add(_countryHandler);

        base.Awake();
    }
}
