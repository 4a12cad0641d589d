/*
 * Name entry helper for a textbox: it strips everything except ASCII letters and digits as the
 * player types, and enables the submit link only while the cleaned length lies between MinLength
 * and MaxLength inclusive.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class TextboxName : MonoBehaviour {

    public dfLabel Hint;
    public dfLabel SubmitLink;

    public int MinLength;
    public int MaxLength;

    private dfTextbox   _textbox;
    private bool        _readOnly;

    public void Start()
    {
        _textbox = GetComponent<dfTextbox>();

        Hint.Text = "Name must be 3-10 characters";
        SubmitLink.GetComponent<LabelClickable>().ClickEnabled = false;
    }

    public void OnClick()
    {
        if (!_readOnly)
            _textbox.Focus();
    }

    public void OnTextChanged()
    {
        // Example: "Jo-e 7" becomes "Joe7", whose length 4 is then checked against the limits.
        Regex      rgx = new Regex("[^a-zA-Z0-9]+");
        string     text = _textbox.Text;
        text = rgx.Replace(text, string.Empty);
        _textbox.Text = text;

        bool        linkEnabled = false;
        if (_textbox.Text.Length >= MinLength && _textbox.Text.Length <= MaxLength)
            linkEnabled = true;

        if (SubmitLink != null)
        {
            SubmitLink.GetComponent<LabelClickable>().ClickEnabled = linkEnabled;
        }
    }

    public bool ReadOnly
    {
        get
        {
            return _readOnly;
        }
        set
        {
            // Uses _textbox from Start, so this must not be set before Start has run; read-only
            // also hides the hint and blocks input.
            _readOnly = value;
            _textbox.ReadOnly = _readOnly;
            if (!_readOnly)
            {
                Hint.Show();
                _textbox.IsInteractive = true;
            }
            else
            {
                Hint.Hide();
                _textbox.IsInteractive = false;
            }
        }
    }

    public void ShowHintError(string errorText)
    {
        // Reuses the hint label, wrapping the message in red colour markup.
        Hint.Text = "[color red]" + errorText + "[/color]";
        Hint.Show();
    }
}
