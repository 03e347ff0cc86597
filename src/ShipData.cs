/*
 * Shared asset behind the ship shop and ShipInstanceScript: the ships, their prices and the
 * Resources path of each prefab. Bought and current ships are kept in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipData : ScriptableObject {
	[System.Serializable]
	public class Ship {
		public string name;
		public int price;
		public Sprite sprite;
		public string prefabName;

		public bool IsBought () {
			return price == 0 || PlayerPrefs.GetInt("Ship_" + name) == 1;
		}

		public void Buy () {
			PlayerPrefs.SetInt("Ship_" + name, 1);
		}
	}

	private static readonly string CURRENT_SHIP = "CurrentShip";

	[SerializeField]
	private List<Ship> _ships = new List<Ship> {
		new Ship { name = "Arrow", price = 0, prefabName = "Ships/Arrow" },
		new Ship { name = "Dart", price = 100, prefabName = "Ships/Dart" },
		new Ship { name = "Comet", price = 200, prefabName = "Ships/Comet" }
	};

	public List<Ship> GetShips () {
		return _ships;
	}

	public Ship GetCurrentShip () {
		return _ships[PlayerPrefs.GetInt(CURRENT_SHIP)];
	}

	public static void SetCurrentShip (int index) {
		PlayerPrefs.SetInt(CURRENT_SHIP, index);
	}
}
