/*
 * Holds a serializable gift's display data and its id and amount lists. CompareTo orders gifts by
 * ascending order, puts null first, and throws for non-Gift objects.
 */
using System;
using UnityEngine;
using Parse;
using System.Collections.Generic;

[Serializable]
public class Gift : IComparable
{
	public string	name;
	public string	Title;
	public List<string> IDList;
	public List<int> amountList;
	public int		order;
	public Texture	texture;
	public string	picUrl;
	public string	objectId;
	
	public int CompareTo(object obj) 
	{
		if (obj == null) return 1;
		
		Gift gift = obj as Gift;
		if (gift != null)
		{
			if (gift.order > order) return -1;
			else if (gift.order < order) return 1;
			else return 0;
		}
		else
			throw new ArgumentException("Object is not a Gift");
		
	}
}
