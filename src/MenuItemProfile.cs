/*
 * Profile list entry: Init fills the labels from a profile, and a click switches to an active
 * profile or starts a new game in an unused slot.
 */
using UnityEngine;

public class MenuItemProfile : MonoBehaviour {

    public dfLabel  Title;
    public dfLabel  Stars;
    public dfLabel  Money;

    private Profile _profile;

	public MenuSystem Menu { get; set; }

    public void Init(Profile profile)
    {
        _profile = profile;

        Title.Text = profile.DisplayName;

        if (_profile.Active)
        {
            // Stars and money share one label through inline sprite and colour markup.
            Stars.Text = "[sprite \"star_gold2dark_96B\"] "+profile.StarsTotal+"    [color #737aff]$ " + GameManager.FormatPoints((int)profile.Money) + "[/color]";
        }
        else
        {
            Stars.Text = "Start new game";
            Money.Hide();
        }
    }

    public void Start()
    {
        // Reads _profile, so Init must run first, as ProfileSelectScreen does right after
        // instantiating; the entry for the current profile is not clickable.
        GetComponent<LabelClickable>().ClickEnabled = _profile != Profiles.Current;
    }

    public void SwitchProfile()
    {
        if (_profile.Active)
            Menu.SwitchProfile(_profile);
        else
            Menu.StartNewGame(_profile);
    }
}
