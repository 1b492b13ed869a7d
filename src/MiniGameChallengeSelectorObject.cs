/*
 * Holds one row of the challenge list: either a heading through Header, or a friend with an
 * optional incoming challenge, status text and a selection flag that raises an event when set.
 */
using System;
using Think.Data.Models;

public class MiniGameChallengeSelectorObject
{
    public event Action SelectedChanged;

    public bool UseUserHandleAswell;
    
    public string Header = string.Empty;
    public string StatusText = string.Empty;

    public Friend Friend = null;
    public MiniGameChallenge Challenge = null;

    private bool _isSelected = false;

    public bool IsSelected
    {
        get
        {
            return _isSelected;
        }
    }

    /// <summary>
    /// Raises SelectedChanged on every call, even when the value does not change.
    /// </summary>
    public void ToggleSelected(bool isSelected)
    {
        _isSelected = isSelected;
        if (SelectedChanged != null)
            SelectedChanged();
    }
}
