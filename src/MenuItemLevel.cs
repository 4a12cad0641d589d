/*
 * Menu entry that starts its assigned Level through its assigned MenuSystem; both properties must
 * be set before either start method is called.
 */
using UnityEngine;

public class MenuItemLevel : MonoBehaviour
{
    public bool ContinueLevel;
    public bool Confirmation;


    public dfLabel      PointsLabel;

    public Level Level { get; set; }
    public MenuSystem Menu { get; set; }

    public void Startlevel()
    {
        Menu.StartLevel(Level);
    }

    public void StartlevelConfirmed()
    {
        Menu.StartLevel(Level);
    }
}
