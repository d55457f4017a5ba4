/*
 * Holds one row of a compressed-dialogue table and a static id-keyed lookup of all rows, filled by
 * Load from a TableFile and read through GetThis.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class c_storyLineCompressText
{
	public readonly int id;
	public readonly string PrefabName;
	public readonly string WeaponName;
	public readonly float modelScale;
	public readonly Vector3 modelOffsetXY;
	public readonly int modelRotateY;
	public readonly string talkActions;
	public readonly Vector3 namePosition;
	public readonly int nameSize;
	public readonly string nameText;
	public readonly Vector3 dialogPosition;
	public readonly int dialogSize;
	public readonly string dialogText;

	/// <summary>
	/// Returns null for an id that Load never stored.
	/// </summary>
	public static c_storyLineCompressText GetThis(int id)
	{
		if (mInfos.ContainsKey(id))
		{
			return mInfos[id];
		}
		else
		{
			return null;
		}
	}

	private c_storyLineCompressText(TableFile file, int row)
	{
		this.id = file.GetInteger(row, "id");
		this.PrefabName = file.GetString(row, "PrefabName");
		this.WeaponName = file.GetString(row, "WeaponName");
		this.modelScale = file.Getfloat(row, "modelScale");
		// Vector columns are "x;y;z" text parsed with the invariant culture, e.g. "0.5;-1;0" gives
		// (0.5, -1, 0); fewer than three parts makes the indexing throw.
		string[] strs = file.GetString(row, "modelOffsetXY").Split(';');
		this.modelOffsetXY = new Vector3(float.Parse(strs[0], CultureInfo.InvariantCulture), float.Parse(strs[1], CultureInfo.InvariantCulture), float.Parse(strs[2], CultureInfo.InvariantCulture));
		this.modelRotateY = file.GetInteger(row, "modelRotateY");
		this.talkActions = file.GetString(row, "talkActions");
		strs = file.GetString(row, "namePosition").Split(';');
		this.namePosition = new Vector3(float.Parse(strs[0], CultureInfo.InvariantCulture), float.Parse(strs[1], CultureInfo.InvariantCulture), float.Parse(strs[2], CultureInfo.InvariantCulture));
		this.nameSize = file.GetInteger(row, "nameSize");
		this.nameText = file.GetString(row, "nameText");
		strs = file.GetString(row, "dialogPosition").Split(';');
		this.dialogPosition = new Vector3(float.Parse(strs[0], CultureInfo.InvariantCulture), float.Parse(strs[1], CultureInfo.InvariantCulture), float.Parse(strs[2], CultureInfo.InvariantCulture));
		this.dialogSize = file.GetInteger(row, "dialogSize");
		this.dialogText = file.GetString(row, "dialogText");
	}
	private static Dictionary<int, c_storyLineCompressText> mInfos = new Dictionary<int, c_storyLineCompressText>();
	public static void Load(TableFile file)
	{
		// Walks from the last row down to row 1, leaving row 0 unread. On a duplicate id, the copy
		// from the higher row is kept and the later one only logged; mInfos is never cleared, so
		// loading twice logs every id.
		for(int i = (int)file.ReadRowNum-1; i > 0; i--)
		{
			c_storyLineCompressText temp;
			temp = new c_storyLineCompressText(file, i);
			if (mInfos.ContainsKey(temp.id))
			{
				Debug.Log("c_storyLineCompressText配置表p.id重复:" + temp.id);
			}
			else
			{
				mInfos.Add(temp.id,temp);
			}
		}
	}
}
