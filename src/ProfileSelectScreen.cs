/*
 * Rebuilds the profile list: Reload destroys the existing entries and adds one MenuItemProfile per
 * stored profile, each given its profile and the menu system it calls when clicked.
 */
using UnityEngine;

public class ProfileSelectScreen : MonoBehaviour {

    public GameObject    ProfileItem;
    public dfScrollPanel ProfilesList;

    public MenuSystem    MenuSystem;

	private int zIndex;

    public void Start()
    {
        Reload();
    }

    public void Reload()
    {
        foreach (Transform t in ProfilesList.transform)
        {
            Destroy(t.gameObject);
        }

        foreach (var p in GameManager.instance.Profiles.GetProfiles())
        {
            dfLabel l = ((GameObject)Instantiate(ProfileItem)).GetComponent<dfLabel>();
            l.Width = ProfilesList.Width;
            // Entries stack in the order the profiles are enumerated.
            l.ZOrder = zIndex++;
            ProfilesList.AddControl(l);

            MenuItemProfile item = l.GetComponent<MenuItemProfile>();
            item.Init(p.Value);
            item.Menu = MenuSystem;
        }
    }
}
