/*
 * Displays the coin balance stored under the "COINS" PlayerPrefs key. It refreshes after rewards,
 * purchases and coin packs, and replays the label animation whenever the shop opens or closes.
 * AddCoins is the only method here that writes the balance; all other changes are read back
 * afterwards.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class CoinsUIScript : MonoBehaviour
{
    [SerializeField]
    private Text _coinText;
    [SerializeField]
    private Animator _animator;

    private void Awake()
    {
        UpdatePrice();

        RewardCoinsContainerScript.OnRewardTaken += UpdatePrice;
        PaletteShopScript.OnPaletteBought += CheckAfterBuying;
        ShipShopScript.OnShipBought += CheckAfterBuying;
        BuyPanelScript.OnOpenShop += Show;
        BuyPanelScript.OnCloseShop += Show;
        PurchaserScript.OnSqrsPackPurchase += AddCoins;
    }

    private void OnDestroy()
    {
        RewardCoinsContainerScript.OnRewardTaken -= UpdatePrice;
        PaletteShopScript.OnPaletteBought -= CheckAfterBuying;
        ShipShopScript.OnShipBought -= CheckAfterBuying;
        BuyPanelScript.OnOpenShop -= Show;
        BuyPanelScript.OnCloseShop -= Show;
        PurchaserScript.OnSqrsPackPurchase -= AddCoins;
    }

    public void UpdatePrice()
    {
        _coinText.text = PlayerPrefs.GetInt("COINS").ToString();
    }

    /// <summary>
    /// The parameter is ignored; the overload only matches the reward event's signature and rereads
    /// the stored total.
    /// </summary>
    public void UpdatePrice(int reward)
    {
        _coinText.text = PlayerPrefs.GetInt("COINS").ToString();
    }

    private void CheckAfterBuying(RowData.Palette palette)
    {
        UpdatePrice();
    }

    private void CheckAfterBuying(ShipData.Ship ship)
    {
        UpdatePrice();
    }

    public void Show()
    {
        UpdatePrice();

        _animator.SetTrigger("show");
    }

    private void AddCoins(int c)
    {
        // A missing key reads as 0. For example, 120 stored plus a 500 pack saves 620.
        int currentCoins = PlayerPrefs.GetInt("COINS");

        currentCoins += c;

        PlayerPrefs.SetInt("COINS", currentCoins);

        UpdatePrice();
    }
}
