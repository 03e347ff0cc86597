/*
 * Shared asset behind the board and the shop: the colour palettes (bought and current ones kept in
 * PlayerPrefs), the cube height for each palette index and the pool of colour orderings that plain
 * rows take on Reset and give back.
 */
using UnityEngine;
using System.Collections.Generic;

public class RowData : ScriptableObject {
	[System.Serializable]
	public class Palette {
		public string name;
		public List<Color> colors;
		public int price;

		public bool IsBought () {
			return price == 0 || PlayerPrefs.GetInt("Palette_" + name) == 1;
		}

		public void Buy () {
			PlayerPrefs.SetInt("Palette_" + name, 1);
		}
	}

	/// <summary>
	/// An ordering of the palette indices 0..3. A row shows the first three in turn and leaves the
	/// fourth out.
	/// </summary>
	public struct ColorRow {
		public int first;
		public int second;
		public int third;
		public int fourth;

		public int GetColorByIndex (int index) {
			if (index == 0) {
				return first;
			}
			return index == 1 ? second : third;
		}
	}

	private static readonly string CURRENT_PALETTE = "CurrentPalette";

	[SerializeField]
	private List<Palette> _palettes = new List<Palette> {
		new Palette { name = "Classic", price = 0, colors = new List<Color> { new Color(0.94f, 0.33f, 0.38f), new Color(0.2f, 0.6f, 0.86f), new Color(0.98f, 0.8f, 0.25f), new Color(0.3f, 0.8f, 0.5f) } },
		new Palette { name = "Sunset", price = 100, colors = new List<Color> { new Color(0.99f, 0.45f, 0.2f), new Color(0.55f, 0.25f, 0.6f), new Color(1f, 0.7f, 0.55f), new Color(0.85f, 0.2f, 0.45f) } },
		new Palette { name = "Ocean", price = 150, colors = new List<Color> { new Color(0.1f, 0.3f, 0.55f), new Color(0.25f, 0.75f, 0.8f), new Color(0.9f, 0.95f, 0.85f), new Color(0.35f, 0.5f, 0.95f) } },
		new Palette { name = "Forest", price = 200, colors = new List<Color> { new Color(0.2f, 0.45f, 0.25f), new Color(0.6f, 0.75f, 0.3f), new Color(0.45f, 0.3f, 0.2f), new Color(0.85f, 0.85f, 0.6f) } }
	};

	[SerializeField]
	private float[] _heights = { 0f, -0.1f, -0.2f, -0.3f };

	private List<ColorRow> _takenRows = new List<ColorRow>();

	/// <summary>
	/// Hands out, at random, one of the 24 orderings of 0..3 that no other row holds.
	/// </summary>
	public ColorRow GetRow () {
		List<ColorRow> free = new List<ColorRow>();
		for (int i = 0; i < 256; i++) {
			ColorRow row = new ColorRow { first = i & 3, second = (i >> 2) & 3, third = (i >> 4) & 3, fourth = i >> 6 };
			if ((1 << row.first | 1 << row.second | 1 << row.third | 1 << row.fourth) == 15 && !_takenRows.Contains(row)) {
				free.Add(row);
			}
		}
		ColorRow taken = free[Random.Range(0, free.Count)];
		_takenRows.Add(taken);
		return taken;
	}

	public void ReleaseRow (ColorRow row) {
		_takenRows.Remove(row);
	}

	public List<Palette> GetPalettes () {
		return _palettes;
	}

	public Palette GetCurrentPalette () {
		return _palettes[PlayerPrefs.GetInt(CURRENT_PALETTE)];
	}

	public static void SetCurrentPalette (int index) {
		PlayerPrefs.SetInt(CURRENT_PALETTE, index);
	}

	public float[] GetHeights () {
		return _heights;
	}

	public int GetIndexByColor (Color color) {
		return GetCurrentPalette().colors.IndexOf(color);
	}
}
