/*
 * Spawns the player's ship by loading a PlayerPositionScript prefab from Resources by name,
 * destroying any previous ship and parenting the new one under this object; Start spawns the
 * current ship, and closing the shop respawns it hidden.
 */
using UnityEngine;

public class ShipInstanceScript : MonoBehaviour 
{
	[SerializeField]
	private ShipData _shipData;

	public PlayerPositionScript _playerPosScript
	{
		get
		{
			return _player;
		}
	}

	private PlayerPositionScript _player;

	void Awake () 
	{
		BuyPanelScript.OnCloseShop += CheckToSpawnShip;
	}

	void OnDestroy()
	{
		BuyPanelScript.OnCloseShop -= CheckToSpawnShip;
	}

	void Start () 
	{
		GetDefaultShip ();
	}

	public void GetShip(string shipName)
	{
		if (_player != null) {
			Destroy (_player.gameObject);
		}

		_player = Instantiate(Resources.Load(shipName, typeof(PlayerPositionScript))) as PlayerPositionScript;
		_player.name = shipName;
		_player.transform.parent = transform;
	}

	public void GetDefaultShip()
	{
		GetShip (_shipData.GetCurrentShip ().prefabName);
	}

	private void CheckToSpawnShip()
	{
		GetDefaultShip ();
		_player.HideShip ();
	}
}
