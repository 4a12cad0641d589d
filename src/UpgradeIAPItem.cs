/*
 * Shop entry for one in-app product: Start shows its formatted price when an IAP manager exists,
 * and DoBuy starts a purchase only when the highscores manager reports an internet connection.
 */
using UnityEngine;

public class UpgradeIAPItem : MonoBehaviour {

    public dfLabel PriceTag;
    public int IAProductIndex;
    public string AppID;

	public void Start () {
        IAPManager iapManager = FindObjectOfType(typeof(IAPManager)) as IAPManager;
        if (iapManager != null)
        {
            string price = iapManager.GetPrice(AppID); // gets price of product as formatted string
            PriceTag.Text = price; // show price on ad
        }
	}
	
    public void DoBuy()
    {
        IAPManager iapManager = FindObjectOfType(typeof(IAPManager)) as IAPManager;

        // Without a connection a message box reports the failure and no purchase starts.
        if (!GameManager.instance.HighscoresManager.IsInternetAvailable)
        {
            Reign.MessageBoxManager.Show("Purchase failed", "No internet connection found.");
            return;
        }

        if (iapManager != null)
            iapManager.Buy(AppID, false); // initiates purchase process
    }
}
