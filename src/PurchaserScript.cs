using UnityEngine;

public class PurchaserScript : MonoBehaviour
{
    public delegate void PurchaseHandler();
    public delegate void PackPurchaseHandler(int coins);
    public static PurchaseHandler OnNoAdsPurchase = () => { };
    public static PackPurchaseHandler OnSqrsPackPurchase = (a) => { };

    [SerializeField]
    private string _noAdsProductId = "no_ads";
    [SerializeField]
    private string _sqrsPackProductId = "sqrs_pack";
    [SerializeField]
    private int _sqrsPackCoins = 500;

    public void BuyNoAds()
    {
        Store.Buy(_noAdsProductId, (bool paid) =>
        {
            if (paid)
                OnNoAdsPurchase();
        });
    }

    public void BuySqrsPack()
    {
        Store.Buy(_sqrsPackProductId, (bool paid) =>
        {
            if (paid)
                OnSqrsPackPurchase(_sqrsPackCoins);
        });
    }
}
