/// <summary>
/// Named values of BlockManager._BlockType. The numbers are the ones the level files' BlockTag
/// lists use and the ones DowngradeBlockEnergy steps through: a stone hit moves 3 to 6 to 9 to 12
/// to 42, a jelly hit 42 to 43 to 46, and a cell whose candy has left moves 42 to 44, 43 to 45 and
/// 46 to 47 until it is refilled.
/// </summary>
public enum BlockType
{
	None = 0,

	DOUBLE_JELLY_DOUBLE_GLASS_BLOCK = 9,
	SINGLE_JELLY_DOUBLE_GLASS_BLOCK = 10,
	DOUBLE_GLASS_BLOCK = 11,
	DOUBLE_JELLY_SINGLE_GLASS_BLOCK = 12,
	SINGLE_JELLY_SINGLE_GLASS_BLOCK = 13,
	SINGLE_GLASS_BLOCK = 14,

	SINGLE_EMBED_WIRE = 15,
	SINGLE_JELLY_DOUBLE_CANDY_EMBED_WIRE = 16,
	DOUBLE_JELLY_DOUBLE_CANDY_EMBED_WIRE = 17,

	DOUBLE_JELLY_DOUBLE_CANDY_EMBED_ROCKET = 22,
	SINGLE_JELLY_DOUBLE_CANDY_EMBED_ROCKET = 23,
	DOUBLE_JELLY_SINGLE_CANDY_EMBED_ROCKET = 25,
	SINGLE_JELLY_SINGLE_CANDY_EMBED_ROCKET = 26,

	DOUBLE_JELLY_DOUBLE_GLASS_BLOCK_2 = 27,
	SINGLE_JELLY_DOUBLE_GLASS_BLOCK_2 = 28,
	DOUBLE_GLASS_BLOCK_2 = 29,
	DOUBLE_JELLY_SINGLE_GLASS_BLOCK_2 = 30,
	SINGLE_JELLY_SINGLE_GLASS_BLOCK_2 = 31,
	SINGLE_GLASS_BLOCK_2 = 32,

	DOUBLE_JELLY = 42,
	SINGLE_JELLY = 43,
	DOUBLE_JELLY_EMPTY = 44,
	SINGLE_JELLY_EMPTY = 45,
	// A plain cell with no layer left.
	EMPTY = 46,
	EMPTY_NO_CANDY = 47,

	STAR_EXIT = 59,

	ONE_LAYER_COVER_GLASS = 60,
	TWO_LAYER_COVER_GLASS = 61,
	THREE_LAYER_COVER_GLASS = 62,
	FOUR_LAYER_COVER_GLASS = 63,
	FIVE_LAYER_COVER_GLASS = 64,
	SIX_LAYER_COVER_GLASS = 65,
	// A tray (no candy), as the boss's attack 27 makes it (type 48), counted by the flower objective.
	FLOWER = 48,

	// The cells that hold a candy, as the play code names them: the range Left_Mouse_On ..
	// Blue_Mouse_Off (42 .. 47) is tested as one, and each On type turns into its Off type when
	// its candy leaves (42 to 44, 43 to 45, 46 to 47).
	Left_Mouse_On = 42,
	Right_Mouse_On = 43,
	Left_Mouse_Off = 44,
	Right_Mouse_Off = 45,
	Blue_Mouse_On = 46,
	Blue_Mouse_Off = 47,
	// The tray (FLOWER) as the power panel names it: the Glacier Maker power (4, FillTray) marks
	// it and fills it.
	Key_Off = 48,
}
