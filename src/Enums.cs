/// <summary>
/// Game-wide enums. Quest, Bonus, Artifact and Achievement index list stores by value, so they count
/// up from 0 with no gaps.
/// </summary>
public class Enums
{
	/// <summary>
	/// The value is the NNN of the quest_NNN term and prefs keys; REMOVED_n keep retired numbers.
	/// </summary>
	public enum Quest
	{
		PLAYER_PRODUCT,
		REMOVED_1,
		PLAYER_REVIEW,
		PLAYER_REWARD,
		ADVENTURE_GET_SEED,
		ADVENTURE_SEND,
		REMOVED_2,
		REMOVED_3,
		REMOVED_4,
		REMOVED_5,
		CHEEZE_LEVELUP,
		REMOVED_6,
		REMOVED_7,
		SHARE_FIELD,
		SHARE_CHEEZE,
		PUB_MINIGAME,
		SHARE_PUB
	}

	public enum Bonus
	{
		PLAYER_PRODUCT,
		CHEEZE_PRODUCT,
		CHEEZE_STACK,
		AUTO_PRODUCT,
		FREE_SEED
	}

	/// <summary>
	/// Value n is the artifact that AdventureReward.ARTIFACT_n gives.
	/// </summary>
	public enum Artifact
	{
		ADV_ITEM_CHZ,
		ADV_REWARD_SEED,
		CHZ_PRODUCT,
		ADV_ITEM_ARTIFACT,
		CHZ_STACK,
		ADV_TAP_ATK,
		RESERVED
	}

	public enum Achievement
	{
		CHZ_COUNT,
		CHZ_PRODUCT,
		CHZ_FORK,
		CHZ_CARE,
		CHZ_ADVENTURE,
		TAP_COUNT,
		TAP_PRODUCT,
		QUEST_COUNT,
		ADV_ITEM,
		ADV_SEED
	}

	/// <summary>
	/// ARTIFACT_n is Artifact n plus 9. NONE (a box not chosen yet) shares EMPTY's 0, so a new
	/// reward array reads NONE.
	/// </summary>
	public enum AdventureReward
	{
		EMPTY,
		NONE = EMPTY,
		GEM,
		SEED_1,
		SEED_2,
		SEED_3,
		ITEM_NAMETAG,
		ITEM_HOUSE,
		ITEM_FLOOR,
		ITEM_DECO,
		ARTIFACT_0,
		ARTIFACT_1,
		ARTIFACT_2,
		ARTIFACT_3,
		ARTIFACT_4,
		ARTIFACT_5,
		ARTIFACT_6
	}

	/// <summary>
	/// Lower-cased names are the item sheet's row prefixes.
	/// </summary>
	public enum ItemPart
	{
		COSTUME,
		NAMETAG,
		HOUSE,
		FLOOR,
		DECO
	}

	/// <summary>
	/// The value is the item number, the NNN of the sheet's row keys.
	/// </summary>
	public enum ItemCode
	{
		CODE_1 = 1,
		CODE_2,
		CODE_3,
		CODE_4,
		CODE_5
	}
}
