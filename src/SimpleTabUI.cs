using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tabs, each showing its content object; listeners hear the change as (from, to).
/// </summary>
public class SimpleTabUI : MonoBehaviour
{
    public List<GameObject> Tabs = new List<GameObject>();

    private int _currentTab;
    private Action<int, int> _onTabChanged;

    public void SetOnTabChanged(Action<int, int> onTabChanged)
    {
        _onTabChanged += onTabChanged;
    }

    public void ClearOnTabChanged()
    {
        _onTabChanged = null;
    }

    public void ChangeTab(int index)
    {
        int from = _currentTab;
        _currentTab = index;
        for (int i = 0; i < Tabs.Count; i++)
        {
            Tabs[i].SetActive(i == index);
        }
        if (_onTabChanged != null)
            _onTabChanged(from, index);
    }
}
