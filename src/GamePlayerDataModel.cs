/*
 * Plain data for one player: skin colour, name, float face-shape values, and designDresses, which
 * the scene scorer looks up by category name.
 */
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using UnityEngine;

public class GamePlayerDataModel 
{
	public Color skinColor;

	public string playerName;
	
	/// <summary>眼睛类型</summary>
	public float lianda, lianxiao, yanshang, yanxia, yankuan, yanzhai;
	
	/// <summary>鼻子类型</summary>
	public float bizishang,bizixia,bizikuan,bizizhai,bizigao,bizidi;

	/// <summary>嘴巴类型</summary>
	public float zuibahou,zuibabao,zuibakuan,zuibazhai,xiabachang,xiabaduan;

	public Dictionary<string, string> designDresses;
}
