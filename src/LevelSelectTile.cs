/*
 * Fills a reusable level-list tile from a backing Level each time the virtual scroll panel assigns
 * it one, showing either nothing, a city heading, or a numbered level row with star sprites and
 * active or inactive colours. The level stored during that call is used later by Startlevel, which
 * starts play through the menu system only for active levels.
 */
using UnityEngine;

public class LevelSelectTile : MonoBehaviour, IDFVirtualScrollingTile
{
    public dfLabel    Title;

    public dfLabel    CityTitle;

    /// <summary>
    /// Colours applied to Title on active levels; the Inactive set below is used otherwise.
    /// </summary>
    public Color32    ActiveTop;

    public Color32    ActiveBottom;

    public Color32    ActiveOutline;

    public Color32    ActiveShadow;

    public Color32    InactiveTop;

    public Color32    InactiveBottom;

    public Color32    InactiveOutline;

    public Color32    InactiveShadow;

    private dfPanel _panel;

    private LabelClickable _titleClickable;

    private Level _level;

    public void Awake()
    {
        // Cached so GetDfPanel can return the panel to the scroll list without a lookup each time.
        _panel      = GetComponent<dfPanel>();
        _titleClickable = GetComponentInChildren<LabelClickable>();
    }

    public int VirtualScrollItemIndex
    {
        get;
        set;
    }

    /// <summary>
    /// Tiles are reused for different items, so every branch sets the enabled state of both labels
    /// instead of relying on earlier values.
    /// </summary>
    public void OnScrollPanelItemVirtualize(object backingListItem)
    {
        _level = (Level)backingListItem;

        if (_level.ListEmpty)
        {
            Title.enabled       = false;
            CityTitle.enabled   = false;
        }
        else if (_level.ListCity)
        {
            Title.enabled       = false;
            CityTitle.enabled   = true;
            CityTitle.Text      = _level.City.Name;
        }
        else
        {
            CityTitle.enabled   = false;
            Title.enabled       = true;

            // Example: Index 0, Name "Docks", Stars 2 gives "1. Docks" followed by two gold star
            // sprites and one grey one; any Stars of 3 or more shows three gold.
            string titleText = (_level.Index+1) + ". " + _level.Name;

            string stars = "";
            for (int i = 0; i < 3; ++i)
            {
                if (i < _level.Stars)
                {
                    stars += "[sprite \"star_gold2dark_96B\"]";
                }
                else
                {
                    stars += "[sprite \"star_grey_96B\"]";
                }
            }
            titleText += " " + stars;

            if (_level.Active)
            {
                // An active level that is not yet completed is framed by arrow sprites on both
                // sides.
                if (!_level.Completed)
                    titleText = "[sprite \"arrowLongRight\"] " + titleText + " [sprite \"arrowLongLeft\"]";

                Title.Color                     = ActiveTop;
                Title.BottomColor               = ActiveBottom;
                Title.OutlineColor              = ActiveOutline;
                Title.ShadowColor               = ActiveShadow;
                // Only active rows respond to clicks; Startlevel repeats the Active check.
                _titleClickable.enabled         = true;
            }
            else
            {
                Title.Color                     = InactiveTop;
                Title.BottomColor               = InactiveBottom;
                Title.OutlineColor              = InactiveOutline;
                Title.ShadowColor               = InactiveShadow;
                _titleClickable.enabled         = false;
            }

            Title.Text = titleText;
        }
    }

    public dfPanel GetDfPanel()
    {
        return _panel;
    }

    public void Startlevel()
    {
        if (_level.Active)
            FindObjectOfType<MenuSystem>().StartLevel(_level);
    }
}
