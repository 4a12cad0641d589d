/*
 * Single modal popup reached through static methods: the instance registers itself in Start,
 * ShowPopup fills in the title, text and callbacks, and either button hides the panel before
 * running its callback.
 */
using UnityEngine;
using System;

public class PopupBox : MonoBehaviour
{
    public dfLabel      Title;
    public dfLabel      Text;

    private dfPanel     _fullPanel;
    private Action      _callbackOK;
    private Action      _callbackCancel;

    private static PopupBox _instance;

    public bool Showing { get; private set; }

    public void Start()
    {
        _fullPanel = GetComponent<dfPanel>();
        _fullPanel.Hide();
        _fullPanel.enabled = false;
        Showing = false;
    
        _instance = this;
    }

    public static void ShowPopup(string title, string text, Action callbackOK, Action callbackCancel)
    {
        // Does nothing until a PopupBox has run Start.
        if (_instance != null)
            _instance.DoShowPopup(title, text, callbackOK, callbackCancel);
    }

    /// <summary>
    /// Returns true when an open popup took Escape as a cancel, telling the caller not to act on
    /// it.
    /// </summary>
    public static bool OnEscape()
    {
        if (_instance != null && _instance.Showing)
        {
            _instance.ClickCancel();

            return true;
        }
        return false;
    }

    private void DoShowPopup(string title, string text, Action callbackOK, Action callbackCancel)
    {
        Showing = true;
        Title.Text = title;
        Text.Text = text;
        _callbackOK = callbackOK;
        _callbackCancel = callbackCancel;
        _fullPanel.enabled = true;
        _fullPanel.BringToFront();
        _fullPanel.Show();
    }

    public void ClickOK()
    {
        // State is reset before the callback runs, so a callback may open a new popup.
        Showing = false;
        _fullPanel.Hide();
        _fullPanel.enabled = false;

        if (_callbackOK != null)
            _callbackOK();
    }

    public void ClickCancel()
    {
        Showing = false;
        _fullPanel.Hide();
        _fullPanel.enabled = false;

        if (_callbackCancel != null)
            _callbackCancel();
    }
}
