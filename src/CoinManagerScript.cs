/*
 * A lazily found singleton that owns the coins placed under it. It hides them all on wake and
 * whenever a wrong block is reported, and hands out hidden ones for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinManagerScript : MonoBehaviour
{
    private static CoinManagerScript gInstance = null;

    private List<CoinScript> _coins;

    private Transform _colorChanger;

    public static CoinManagerScript Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = GameObject.FindObjectOfType<CoinManagerScript>();
            }
            return gInstance;
        }
    }

    private void Awake()
    {
        this._coins = new List<CoinScript>(
            this.GetComponentsInChildren<CoinScript>()
        );

        for (int i = 0; i < this._coins.Count; i++)
        {
            this._coins[i].Deactive();
        }

        BlockScript.OnWrongBlockChanged += this.HideCoins;
    }

    private void OnDestroy()
    {
        // Cleared so a later Instance access searches the scene again.
        gInstance = null;
        BlockScript.OnWrongBlockChanged -= this.HideCoins;
    }

    /// <summary>
    /// Only coins attached to parent and still visible are hidden, and each such coin also hides
    /// its pair.
    /// </summary>
    public void ReleaseCoins(Transform parent)
    {
        for (int i = 0; i < this._coins.Count; i++)
        {
            this._coins[i].Deactive(parent);
        }
    }

    private void HideCoins(BlockScript block)
    {
        for (int i = 0; i < this._coins.Count; i++)
        {
            this._coins[i].Deactive();
        }
    }

    /// <summary>
    /// First hidden coin in child order, or null when every coin is visible.
    /// </summary>
    public CoinScript GetFreeCoin()
    {
        for (int i = 0; i < this._coins.Count; i++)
        {
            if (this._coins[i].IsActive() == false)
            {
                return this._coins[i];
            }
        }

        return null;
    }
}
