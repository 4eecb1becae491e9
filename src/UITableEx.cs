using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a cell per item, each made from the cell template and laid out one under another.
/// </summary>
public class UITableEx : MonoBehaviour
{
	public UITableCellEx cellTemplate;
	public float cellHeight;

	List<object> _items = new List<object>();
	readonly List<UITableCellEx> _cells = new List<UITableCellEx>();
	Vector3 _origin;

	#region Unity Callbacks and Init

	void Awake()
	{
		_origin = transform.localPosition;
	}

	#endregion

	#region Methods

	public void Configure(List<object> items)
	{
		_items = items;
		UpdateTable();
	}

	/// <summary>
	/// Configures the cells again, and makes them again when their count no longer fits the items.
	/// </summary>
	public void UpdateTable()
	{
		if (_cells.Count != _items.Count)
		{
			ClearCells();
			for (int i = 0; i < _items.Count; i++)
			{
				UITableCellEx cell = Instantiate(cellTemplate);
				cell.transform.parent = transform;
				cell.transform.localPosition = new Vector3(0f, -i * cellHeight, 0f);
				NGUITools.SetActive(cell.gameObject, true);
				_cells.Add(cell);
			}
		}
		for (int i = 0; i < _cells.Count; i++)
		{
			_cells[i].Configure(_items[i]);
		}
	}

	public void ResetScroll()
	{
		transform.localPosition = _origin;
	}

	public void ClearCells()
	{
		foreach (UITableCellEx cell in _cells)
		{
			Destroy(cell.gameObject);
		}
		_cells.Clear();
	}

	#endregion
}
