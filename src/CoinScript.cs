/*
 * A pickup coin whose visible state lives in its sprite colour: white means active, clear means
 * hidden. On wake it scales itself and its outline points by the coin size, sits one unit beyond
 * the camera's z, and registers with the collision manager. Coin-collision code later calls Grab
 * on contact. Coins can ride on a parent transform and be linked in pairs, so hiding one hides its
 * partner too.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(SpriteRenderer))]
public class CoinScript : MonoBehaviour {
    /* Delegate */
    public static CoinHandler OnCoinGrabbed = delegate () { };
    public delegate void CoinHandler();

    /// <summary>
    /// Outline points relative to the coin's position, multiplied by the coin size in Awake and
    /// drawn as a closed shape by OnDrawGizmos.
    /// </summary>
    public Vector2[] Collider;

    [SerializeField]
    private SpriteRenderer _sprite;

    [SerializeField]
    private GameObject _shadowSprite;

    [SerializeField]
    private ParticleSystem _particles;

    private Transform _attached;
    private Vector2 _offset;

    private CoinScript _pair;

    public CoinScript Pair
    {
        get
        {
            return this._pair;
        }
        set
        {
            this._pair = value;
        }
    }

    private void Awake()
    {

        this.transform.localScale = Vector3.one * StaticMeasuresScript.Instance.GetCoinSize();
        for (int i = 0; i < this.Collider.Length; i++)
        {
            this.Collider[i] *= StaticMeasuresScript.Instance.GetCoinSize();
        }
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, Camera.main.transform.position.z + 1.0f);

        CollisionManagerScript.Instance.RegisterCoin(this);
    }
    
    public void Grab()
    {
        this.StartCoroutine(this.EmitParticles());
        // Passing its own parent makes the parent check pass, so the coin and its visible pair are
        // hidden.
        this.Deactive(this._attached);

        OnCoinGrabbed();
    }

    public void Attach(Transform parent, Vector2 offset)
    {
        this._attached = parent;
        this._offset = offset;
        // Keeps the current z so the depth set in Awake survives attaching.
        this.transform.position = new Vector3(this._attached.position.x + this._offset.x, this._attached.position.y + this._offset.y, this.transform.position.z);
        this.transform.parent = this._attached;
    }

    public void Active()
    {
        this._sprite.color = Color.white;
        this._shadowSprite.SetActive(true);
    }

    /// <summary>
    /// The pair is hidden through its own parent so its check passes. By the time it checks back,
    /// this coin is already clear, which ends the chain.
    /// </summary>
    public void Deactive(Transform parent)
    {
        if (this._attached == parent && this.IsActive())
        {
            this._sprite.color = Color.clear;
            this._shadowSprite.SetActive(false);

            if (this._pair != null && this._pair.IsActive())
            {
                this._pair.Deactive(this._pair._attached);
            }
        }
    }

    public void Deactive()
    {
        this._sprite.color = Color.clear;
        this._shadowSprite.SetActive(false);
    }

    private IEnumerator EmitParticles()
    {
        this._particles.Stop();
        this._particles.transform.position = this.transform.position - Vector3.up * 0.05f;
        this._particles.Play();

        // The particle object is moved to (-10,0,0) only after 0.8 seconds, so the burst plays at
        // the coin first.
        yield return new WaitForSeconds(0.8f);
        this._particles.transform.position = new Vector3(-10, 0, 0);
    }

    public bool IsActive()
    {
        // Only an alpha of exactly 0, as set by Color.clear, counts as hidden.
        if (this._sprite.color.a == 0.0f)
        {
            return false;
        }

        return true;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Closing edge from the last point back to the first; the loop draws the rest.
        Gizmos.DrawLine(new Vector3(this.transform.position.x + this.Collider[0].x, this.transform.position.y + this.Collider[0].y, this.transform.position.z), new Vector3(this.transform.position.x + this.Collider[this.Collider.Length - 1].x, this.transform.position.y + this.Collider[this.Collider.Length - 1].y, this.transform.position.z));
        for (int i = 0; i < this.Collider.Length - 1; i++)
        {
            Vector3 _a = new Vector3(this.transform.position.x + this.Collider[i].x, this.transform.position.y + this.Collider[i].y, this.transform.position.z);
            Vector3 _b = new Vector3(this.transform.position.x + this.Collider[i + 1].x, this.transform.position.y + this.Collider[i + 1].y, this.transform.position.z);

            Gizmos.DrawLine(_a, _b);
        }
    }
}
