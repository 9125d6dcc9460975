using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saved plot layout: open rows, filled plots and the creature index on each plot.
/// </summary>
[Serializable]
public class AreaSaveData
{
	public int openArea;
	public int openHeight;
	[SerializeField]
	private List<int> cheezeIndex;


	public AreaSaveData()
	{
		openArea = 0;
		// A new game has its first row open.
		openHeight = 1;
		cheezeIndex = new List<int>();
		// One plot per creature plus a spare row; -AreaRandomRange tells AreaManager.Init to draw
		// the plot's default art.
		for (int i = 0; i < Const.CheezeMax + 3; i++)
			cheezeIndex.Add(-Const.AreaRandomRange);
	}


	/// <summary>
	/// The creature on the plot, or a negative default-art number for an empty plot.
	/// </summary>
	public int GetCheezeIndex(int areaIndex)
	{
		return cheezeIndex[areaIndex];
	}


	public void SetCheezeIndex(int areaIndex, int chzIndex)
	{
		cheezeIndex[areaIndex] = chzIndex;
	}
}
