using UnityEngine;

/// <summary>
/// A cell of a UITableEx, configured with one item.
/// </summary>
public abstract class UITableCellEx : MonoBehaviour
{
	public abstract void Configure(object theData);
}
