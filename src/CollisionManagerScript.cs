/*
 * A lazily found singleton that tests the player each frame against registered blocks and, through
 * a coin-collision strategy, against coins. Blocks, coins and the player register themselves.
 * Testing starts when the countdown ends, which builds the strategy, and stops when a wrong block
 * is reported, which drops it. The colour from the last colour change is passed to a block on
 * contact.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollisionManagerScript : MonoBehaviour
{
    private static CollisionManagerScript gInstance = null;

    private PlayerScript _player;
    private bool _isStarted;
    private Color _current;

    private List<BlockScript> _blocks = new List<BlockScript>();
    /// <summary>
    /// Filled by coins from their own Awake; Instance finds this object on demand, so registration
    /// does not wait for this Awake.
    /// </summary>
    private List<CoinScript> _coins = new List<CoinScript>();

    private ACoinsCollisions _collisions;

    public static CollisionManagerScript Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = GameObject.FindObjectOfType<CollisionManagerScript>();
            }
            return gInstance;
        }
    }

    private void Awake()
    {
        this._isStarted = false;
        CountdownScript.OnCountdownEnded += this.Enable;
        BlockScript.OnWrongBlockChanged += this.Disable;
        ColorManagerScript.OnColorChanged += this.SetColor;
    }

    /// <summary>
    /// Player's top point with rotation ignored: its y plus PlayerBounds.extents.y.
    /// </summary>
    public float PlayerYMax
    {
        get
        {
            return ACoinsCollisions.GetCollisionPoint(this._player.transform.position, this._player.PlayerBounds, 0.0f).y;
        }
    }

    private void OnDestroy()
    {
        CountdownScript.OnCountdownEnded -= this.Enable;
        BlockScript.OnWrongBlockChanged -= this.Disable;
        ColorManagerScript.OnColorChanged -= this.SetColor;

        gInstance = null;
    }

    private void Enable()
    {
        this._isStarted = true;
        // Needs RegisterPlayer to have run, since the strategy is built from the stored player.
        this._collisions = new SATCollisions(this._player, this._coins);
    }

    private void Disable(BlockScript block)
    {
        this._isStarted = false;
        this._collisions = null;
    }

    public void SetColor(Color current, Color next)
    {
        this._current = current;
    }
    
    public void RegisterBlock(BlockScript block)
    {
        this._blocks.Add(block);
    }

    public void RegisterCoin(CoinScript coin)
    {
        this._coins.Add(coin);
    }

    public void RegisterPlayer(PlayerScript player)
    {
        this._player = player;
    }

    private void Update()
    {
        if (this._isStarted == false)
        {
            return;
        }

        // Tip of the player along its current z rotation.
        Vector2 _point = ACoinsCollisions.GetCollisionPoint(this._player.transform.position, this._player.PlayerBounds, this._player.transform.rotation.eulerAngles.z);
        // A block is hit when its bottom edge is below the tip and the tip's x lies strictly
        // between its sides; there is no upper bound on y. E.g. block size 1 at (2,5): bottom 4.5,
        // sides 1.5 and 2.5, so a tip at (2.3,4.8) hits.
        for (int i = 0; i < this._blocks.Count; i++)
        {
            if (this._blocks[i].EnableCollisions)
            {
                if (this._blocks[i].transform.position.y - StaticMeasuresScript.Instance.GetBlockSize() / 2.0f < _point.y)
                {
                    if (this._blocks[i].transform.position.x - StaticMeasuresScript.Instance.GetBlockSize() / 2.0f < _point.x)
                    {
                        if (this._blocks[i].transform.position.x + StaticMeasuresScript.Instance.GetBlockSize() / 2.0f > _point.x)
                        {
                            this._blocks[i].Collide(this._current);
                            // Only the first hit block reacts, and coins are not checked on that
                            // frame.
                            return;
                        }
                    }
                }
            }
        }

        // Reached only while started, when Enable has set the strategy.
        this._collisions.CheckCoinsCollision();
    }

    private void OnDrawGizmos()
    {
        if (this._player != null)
        {
            Vector2 _point = ACoinsCollisions.GetCollisionPoint(this._player.transform.position, this._player.PlayerBounds, this._player.transform.rotation.eulerAngles.z);
            Gizmos.DrawLine(this._player.transform.position, new Vector3(_point.x, _point.y, this._player.transform.position.z));
        }

        if (this._collisions != null)
        {
            this._collisions.Draw();
        }
    }
}
