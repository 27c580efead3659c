/*
 * Dresses a character model with the head, torso and leg equipment chosen in User. While enabled
 * it listens to User's character and part-id events, and a character change re-reads all three ids
 * from User. Each part handler first destroys what it last spawned. Then, only when characterId
 * matches User's current character and the id is in range, it instantiates the chosen prefabs at
 * the matching locators, parents them there and copies this object's layer to them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ErEquipProps : MonoBehaviour
{
	/// <summary>
	/// Prefab set for one equipment choice: torsos use one or two entries, legs use four.
	/// </summary>
	[Serializable]
	public class Prop
	{
		public GameObject[] parts;
	}

	/// <summary>
	/// Handlers spawn nothing unless this equals User's current character id.
	/// </summary>
	public int characterId;
	public GameObject[] heads;
	public ErEquipProps.Prop[] torsos;
	public ErEquipProps.Prop[] legs;
	public Transform headLocator;
	public Transform backLocator;
	public Transform wingLeftLocator;
	public Transform wingRightLocator;
	public Transform legLeftLocator;
	public Transform legRightLocator;
	public Transform toeLeftLocator;
	public Transform toeRightLocator;
	private GameObject mHead;
	private List<GameObject> mTorsos;
	private List<GameObject> mLegs;
	public bool isUI = true;

	private void OnEnable()
	{
		User.onCharacterId += new User.CharacterIdHandler(this.OnCharacterId);
		User.onHeadId += new User.HeadIdHandler(this.OnHeadId);
		User.onTorsoId += new User.TorsoIdHandler(this.OnTorsoId);
		User.onLegsId += new User.LegsIdHandler(this.OnLegsId);
	}

	private void OnDisable()
	{
		User.onCharacterId -= new User.CharacterIdHandler(this.OnCharacterId);
		User.onHeadId -= new User.HeadIdHandler(this.OnHeadId);
		User.onTorsoId -= new User.TorsoIdHandler(this.OnTorsoId);
		User.onLegsId -= new User.LegsIdHandler(this.OnLegsId);
	}

	private void Start()
	{
		// The lists are created before the first equip so the handlers can clear them.
		this.mTorsos = new List<GameObject>();
		this.mLegs = new List<GameObject>();
		if (User.sInstance)
		{
			// The initial equip comes from the current choices and is skipped when no User exists.
			this.OnCharacterId(User.sInstance.GetCharacterId());
		}
	}

	private void OnCharacterId(int id)
	{
		// The passed id is unused; the current part ids are read back from User.
		this.OnHeadId(User.sInstance.GetHeadId());
		this.OnTorsoId(User.sInstance.GetTorsoId());
		this.OnLegsId(User.sInstance.GetLegsId());
	}

	private void OnHeadId(int id)
	{
		if (this.mHead != null)
		{
			// The old head is destroyed first, so switching never leaves two heads attached.
			UnityEngine.Object.Destroy(this.mHead);
			this.mHead = null;
		}
		// An id of -1 means nothing is equipped, and an id at or past the array end also leaves
		// the slot empty.
		if (this.characterId == User.sInstance.GetCharacterId() && id != -1 && id < this.heads.Length)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(this.heads[id], this.headLocator.transform.position, this.headLocator.transform.rotation) as GameObject;
			gameObject.layer = base.gameObject.layer;
			gameObject.transform.parent = this.headLocator;
			this.mHead = gameObject;
			// Only direct children get the layer, because iterating a Transform visits one level.
			foreach (Transform transform in gameObject.transform)
			{
				transform.gameObject.layer = base.gameObject.layer;
			}
		}
	}

	private void OnTorsoId(int id)
	{
		GameObject gameObject;
		// Everything spawned by the previous torso choice is destroyed before the new one is
		// built.
		foreach (GameObject current in this.mTorsos)
		{
			UnityEngine.Object.Destroy(current);
		}
		this.mTorsos.Clear();
		if (this.characterId == User.sInstance.GetCharacterId() && id != -1 && id < this.torsos.Length)
		{
			ErEquipProps.Prop prop = this.torsos[id];
			// Two or more parts are a wing pair on the left and right wing locators. A single part
			// is a back piece, whose direct children also get the layer.
			if (prop.parts.Length > 1)
			{
				gameObject = (UnityEngine.Object.Instantiate(prop.parts[0], this.wingLeftLocator.transform.position, this.wingLeftLocator.transform.rotation) as GameObject);
				gameObject.layer = base.gameObject.layer;
				gameObject.transform.parent = this.wingLeftLocator;
				this.mTorsos.Add(gameObject);
				gameObject = (UnityEngine.Object.Instantiate(prop.parts[1], this.wingRightLocator.transform.position, this.wingRightLocator.transform.rotation) as GameObject);
				gameObject.layer = base.gameObject.layer;
				gameObject.transform.parent = this.wingRightLocator;
				this.mTorsos.Add(gameObject);
			}
			else
			{
				gameObject = (UnityEngine.Object.Instantiate(prop.parts[0], this.backLocator.transform.position, this.backLocator.transform.rotation) as GameObject);
				gameObject.layer = base.gameObject.layer;
				gameObject.transform.parent = this.backLocator;
				foreach (Transform transform in gameObject.transform)
				{
					transform.gameObject.layer = base.gameObject.layer;
				}
				this.mTorsos.Add(gameObject);
			}
		}
	}

	private void OnLegsId(int id)
	{
		GameObject gameObject;
		foreach (GameObject current in this.mLegs)
		{
			UnityEngine.Object.Destroy(current);
		}
		this.mLegs.Clear();
		if (this.characterId == User.sInstance.GetCharacterId() && id != -1 && id < this.legs.Length)
		{
			// Legs need four parts in fixed order: left leg, right leg, left toe, right toe.
			ErEquipProps.Prop prop = this.legs[id];
			gameObject = (UnityEngine.Object.Instantiate(prop.parts[0], this.legLeftLocator.transform.position, this.legLeftLocator.transform.rotation) as GameObject);
			gameObject.layer = base.gameObject.layer;
			gameObject.transform.parent = this.legLeftLocator;
			this.mLegs.Add(gameObject);
			gameObject = (UnityEngine.Object.Instantiate(prop.parts[1], this.legRightLocator.transform.position, this.legRightLocator.transform.rotation) as GameObject);
			gameObject.layer = base.gameObject.layer;
			gameObject.transform.parent = this.legRightLocator;
			this.mLegs.Add(gameObject);
			gameObject = (UnityEngine.Object.Instantiate(prop.parts[2], this.toeLeftLocator.transform.position, this.toeLeftLocator.transform.rotation) as GameObject);
			gameObject.layer = base.gameObject.layer;
			gameObject.transform.parent = this.toeLeftLocator;
			this.mLegs.Add(gameObject);
			gameObject = (UnityEngine.Object.Instantiate(prop.parts[3], this.toeRightLocator.transform.position, this.toeRightLocator.transform.rotation) as GameObject);
			gameObject.layer = base.gameObject.layer;
			gameObject.transform.parent = this.toeRightLocator;
			this.mLegs.Add(gameObject);
		}
	}
}
