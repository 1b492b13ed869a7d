using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An input field that checks its text as it is typed: ValidationMethod runs on each change and
/// reports through SetValidationError, whose text is shown under the field (empty means valid).
/// </summary>
public class ThinkInputField : MonoBehaviour
{
    public InputField Field;
    public Text ErrorText;

    public Action ValidationMethod;

    public string CurrentErrorText { get; private set; } = string.Empty;

    public string Text
    {
        get { return Field.text; }
        set { Field.text = value; }
    }

    void Start()
    {
        Field.onValueChanged.AddListener(value =>
        {
            if (ValidationMethod != null)
                ValidationMethod();
        });
    }

    public void SetValidationError(string error)
    {
        CurrentErrorText = error;
        ErrorText.text = error;
        ErrorText.gameObject.SetActive(error != string.Empty);
    }
}
