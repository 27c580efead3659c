/*
 * Serializable record pairing a Gift with its sender and ParseObject.
 */
using System;

using UnityEngine;

using Parse;

[System.Serializable]
public class UserGift 
{
	public Gift gift;
	public User.FBFriend from;
	public ParseObject parseObject;
}
