/*
 * Shows the inventory count of itemName, set at Start and updated by each User item-count event
 * that names the same item.
 */
using UnityEngine;

public class UiInventoryText : MonoBehaviour 
{
	public TextMesh text;
	public string itemName;
	
	void OnEnable()
	{
		User.onItemCount += OnInventoryChanged;
	}
	
	void OnDisable()
	{
		User.onItemCount -= OnInventoryChanged;
	}
	
	void Start()
	{
		if (User.sInstance)
		{
			OnInventoryChanged(itemName, User.sInstance.GetItemCount(itemName));
		}
	}
	
	void OnInventoryChanged(string inName, int inAmount)
	{
		if (inName == itemName)
		{
			text.text = inAmount.ToString();
		}
	}
}
