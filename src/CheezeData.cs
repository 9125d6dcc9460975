using System;

/// <summary>
/// Saved state of one creature; Cheeze reads and writes it through its properties.
/// </summary>
[Serializable]
public class CheezeData
{
	public int level = 1;
	public Cheeze.STATUS_TYPE status;
	public Cheeze.CONDITION_TYPE condition;
	public float careTick;
	public string chzName = string.Empty;
	public int costume = 1;
	// Negative nametag, house and floor pick default art; AreaManager.OpenArea sets them.
	public int nametag;
	public int house;
	public int floor;
	public int deco;
	// A creature is new to the level-up menu and the book until it is first shown there.
	public bool badgeLvUp = true;
	public bool badgeBook = true;
	public bool isShared;
}
