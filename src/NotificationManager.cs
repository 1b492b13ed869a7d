/*
 * Keeps three queues: messages, option dialogs and toasts. The head of the message and option
 * queues is the one on screen. An item is drawn when its queue goes from empty to one, and it
 * leaves when the UI's button handlers dequeue it. Toasts run through a single coroutine, guarded
 * by _toasting, that shows each one for ToasterTime seconds. Start draws the state the queues hold
 * at start-up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the user things on screen: messages (closed with MessageOk), option dialogs (answered with
/// OptionYes or OptionNo) and toasters that hide by themselves. Each kind is queued and shown one
/// at a time.
/// </summary>
public class NotificationManager : Singleton<NotificationManager>
{
    public Text MessageHeader;
    public Text MessageText;

    public Text OptionHeader;
    public Text OptionText;
    public Text OptionYesText;
    public Text OptionNoText;

    public Text ToasterText;
    public float ToasterTime = 3f;

    private class OptionMessage
    {
        public string Header;
        public string Text;
        public ButtonTextOption Yes;
        public ButtonTextOption No;
        public Action<bool> Answer;
    }

    private readonly Queue<KeyValuePair<string, string>> _messages = new Queue<KeyValuePair<string, string>>();
    private readonly Queue<OptionMessage> _options = new Queue<OptionMessage>();
    private readonly Queue<string> _toasts = new Queue<string>();
    /// <summary>
    /// True while ShowToasts runs, so AddToaster never starts a second loop.
    /// </summary>
    private bool _toasting;

    void Start()
    {
        // Hides the panels when nothing is queued yet, or draws whatever was queued before Start
        // ran.
        ShowMessage();
        ShowOption();
        ToasterText.gameObject.SetActive(_toasting);
    }

    public void AddMessage(string header, string text)
    {
        _messages.Enqueue(new KeyValuePair<string, string>(header, text));
        // Only a first message is drawn here. A later one waits until MessageOk removes the one
        // shown, and then it appears.
        if (_messages.Count == 1)
            ShowMessage();
    }

    public void MessageOk()
    {
        // This must be called only while a message is shown, because Queue.Dequeue throws on an
        // empty queue.
        _messages.Dequeue();
        ShowMessage();
    }

    public void ShowOptionMessage(string header, string text, ButtonTextOption yes, ButtonTextOption no, Action<bool> answer)
    {
        _options.Enqueue(new OptionMessage { Header = header, Text = text, Yes = yes, No = no, Answer = answer });
        if (_options.Count == 1)
            ShowOption();
    }

    public void OptionYes()
    {
        AnswerOption(true);
    }

    public void OptionNo()
    {
        AnswerOption(false);
    }

    public void AddToaster(string text)
    {
        _toasts.Enqueue(text);
        if (!_toasting)
            StartCoroutine(ShowToasts());
    }

    private void AnswerOption(bool result)
    {
        var option = _options.Dequeue();
        // The next option is drawn before the callback runs. An option that the callback queues is
        // therefore shown at once if the queue had emptied.
        ShowOption();
        option.Answer(result);
    }

    private void ShowMessage()
    {
        bool show = _messages.Count > 0;
        MessageHeader.gameObject.SetActive(show);
        MessageText.gameObject.SetActive(show);
        if (show)
        {
            MessageHeader.text = _messages.Peek().Key;
            MessageText.text = _messages.Peek().Value;
        }
    }

    private void ShowOption()
    {
        bool show = _options.Count > 0;
        OptionHeader.gameObject.SetActive(show);
        OptionText.gameObject.SetActive(show);
        OptionYesText.gameObject.SetActive(show);
        OptionNoText.gameObject.SetActive(show);
        if (show)
        {
            var option = _options.Peek();
            OptionHeader.text = option.Header;
            OptionText.text = option.Text;
            OptionYesText.text = ButtonText(option.Yes);
            OptionNoText.text = ButtonText(option.No);
        }
    }

    private string ButtonText(ButtonTextOption option)
    {
        // The key is the option's name in upper case after the prefix BUTTON_, looked up in the
        // current language.
        return Singleton<LanguageManager>.Instance.GetString("BUTTON_" + option.ToString().ToUpperInvariant());
    }

    private IEnumerator ShowToasts()
    {
        _toasting = true;
        ToasterText.gameObject.SetActive(true);
        // Toasts added while this runs join the same loop. The text hides only once the queue is
        // empty.
        while (_toasts.Count > 0)
        {
            ToasterText.text = _toasts.Dequeue();
            yield return new WaitForSeconds(ToasterTime);
        }
        ToasterText.gameObject.SetActive(false);
        _toasting = false;
    }
}
