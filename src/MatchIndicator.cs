using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The hint: when the player has not moved for a while, the candies of one possible swap pulse on
/// the board. Sits on the game play root beside GamePlay. Also answers the board's questions about
/// lines of three and the sticks between cells.
/// </summary>
public class MatchIndicator : MonoBehaviour
{
	public static MatchIndicator instance;

	/// <summary>Seconds without a move before the hint shows.</summary>
	public float hintDelay = 5f;
	/// <summary>Played once per move when the hint shows.</summary>
	public AudioClip hintSound;

	/// <summary>Set when the hint sound has played; the board clears it on every swap.</summary>
	public bool isSoundPlayed;
	/// <summary>Which of the possible swaps the hint shows, kept until the board clears it on the
	/// next swap, so the same hint comes back after a pause.</summary>
	public int randomNo;

	private readonly List<GameObject> hintCandies = new List<GameObject>();
	private readonly Dictionary<GameObject, Vector3> hintScales = new Dictionary<GameObject, Vector3>();
	private bool hintRunning;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void OnDisable()
	{
		StopHint();
	}

	/// <summary>
	/// Starts the wait for the hint again from zero.
	/// </summary>
	public void StartHint()
	{
		StopHint();
		if (!enabled || !gameObject.activeInHierarchy)
			return;
		hintRunning = true;
		StartCoroutine("ShowHintAfterDelay");
	}

	/// <summary>
	/// Stops the wait and puts any pulsing candy back to its size.
	/// </summary>
	public void StopHint()
	{
		hintRunning = false;
		StopCoroutine("ShowHintAfterDelay");
		StopCoroutine("PulseHint");
		foreach (GameObject candy in hintCandies)
		{
			if (candy != null && hintScales.ContainsKey(candy))
				candy.transform.localScale = hintScales[candy];
		}
		hintCandies.Clear();
		hintScales.Clear();
	}

	IEnumerator ShowHintAfterDelay()
	{
		float waited = 0f;
		while (waited < hintDelay)
		{
			// The clock runs only while the board waits for the player.
			if (CanShowHint())
				waited += Time.deltaTime;
			yield return null;
		}
		if (!hintRunning)
			yield break;

		List<List<BlockManager>> moves = FindPossibleMoves();
		if (moves.Count == 0)
			yield break;
		if (randomNo <= 0 || randomNo > moves.Count)
			randomNo = Random.Range(1, moves.Count + 1);
		foreach (BlockManager block in moves[randomNo - 1])
		{
			GameObject candy = block._Candy;
			if (candy != null && !hintScales.ContainsKey(candy))
			{
				hintCandies.Add(candy);
				hintScales.Add(candy, candy.transform.localScale);
			}
		}
		if (!isSoundPlayed && hintSound != null && AudioManager.isSoundEnabled)
		{
			isSoundPlayed = true;
			transform.audio_playOneShot(hintSound);
		}
		StartCoroutine("PulseHint");
	}

	bool CanShowHint()
	{
		if (GamePlay.instance == null || GamePlayUI.instance == null)
			return false;
		if (GamePlay.instance.gameOver || GamePlay.instance.gameComplete)
			return false;
		return InputController.canInput && !GamePlayUI.instance.isGamePaused && !GamePlayUI.instance.isPowerInUse;
	}

	IEnumerator PulseHint()
	{
		float t = 0f;
		while (hintCandies.Count > 0)
		{
			t += Time.deltaTime;
			// 15% larger at the top of each 0.6 s pulse.
			float k = 1f + 0.15f * Mathf.Abs(Mathf.Sin(t * Mathf.PI / 0.6f));
			foreach (GameObject candy in hintCandies)
			{
				if (candy != null)
					candy.transform.localScale = hintScales[candy] * k;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Every swap of two neighbouring candies that makes a line of three. Each entry holds the
	/// moved candy's cell first, then the cells of the two candies it lines up with.
	/// </summary>
	public List<List<BlockManager>> FindPossibleMoves()
	{
		List<List<BlockManager>> moves = new List<List<BlockManager>>();
		List<List<BlockManager>> board = GamePlay.instance._BlockList;
		for (int r = 0; r < board.Count; r++)
		{
			for (int c = 0; c < board[r].Count; c++)
			{
				BlockManager a = board[r][c];
				TrySwap(board, a, At(board, r, c + 1), moves);
				TrySwap(board, a, At(board, r + 1, c), moves);
			}
		}
		return moves;
	}

	void TrySwap(List<List<BlockManager>> board, BlockManager a, BlockManager b, List<List<BlockManager>> moves)
	{
		if (!IsSwappable(a) || !IsSwappable(b) || StickInbetween(a, b))
			return;
		int colorA = CandyColor(a);
		int colorB = CandyColor(b);
		if (colorA == colorB)
			return;
		List<BlockManager> line = LineAfterMove(board, b, a, colorA);
		if (line != null)
		{
			line.Insert(0, a);
			moves.Add(line);
		}
		line = LineAfterMove(board, a, b, colorB);
		if (line != null)
		{
			line.Insert(0, b);
			moves.Add(line);
		}
	}

	/// <summary>
	/// Two cells that line up with a candy of this colour moved into target from source, or null.
	/// </summary>
	List<BlockManager> LineAfterMove(List<List<BlockManager>> board, BlockManager target, BlockManager source, int color)
	{
		int r = target._RowID;
		int c = target._ColumnID;
		int[][] pairs =
		{
			new[] { 0, -1, 0, -2 }, new[] { 0, 1, 0, 2 }, new[] { 0, -1, 0, 1 },
			new[] { -1, 0, -2, 0 }, new[] { 1, 0, 2, 0 }, new[] { -1, 0, 1, 0 }
		};
		foreach (int[] p in pairs)
		{
			BlockManager first = At(board, r + p[0], c + p[1]);
			BlockManager second = At(board, r + p[2], c + p[3]);
			if (first == null || second == null || first == source || second == source)
				continue;
			if (IsSwappable(first) && IsSwappable(second) && CandyColor(first) == color && CandyColor(second) == color)
				return new List<BlockManager> { first, second };
		}
		return null;
	}

	/// <summary>
	/// Three cells of the list that stand in a row or a column next to each other, or an empty
	/// list. The board puts three candies of one colour there so the reshuffled board has a match.
	/// </summary>
	public List<BlockManager> findBlockPlace(List<BlockManager> blocks)
	{
		List<List<BlockManager>> board = GamePlay.instance._BlockList;
		foreach (BlockManager b in blocks)
		{
			if (b == null)
				continue;
			BlockManager right1 = At(board, b._RowID, b._ColumnID + 1);
			BlockManager right2 = At(board, b._RowID, b._ColumnID + 2);
			if (right1 != null && right2 != null && blocks.Contains(right1) && blocks.Contains(right2))
				return new List<BlockManager> { b, right1, right2 };
			BlockManager down1 = At(board, b._RowID + 1, b._ColumnID);
			BlockManager down2 = At(board, b._RowID + 2, b._ColumnID);
			if (down1 != null && down2 != null && blocks.Contains(down1) && blocks.Contains(down2))
				return new List<BlockManager> { b, down1, down2 };
		}
		return new List<BlockManager>();
	}

	/// <summary>
	/// True when a stick lies on the edge between the two cells.
	/// </summary>
	public bool StickInbetween(BlockManager first, BlockManager second)
	{
		if (GamePlay.instance == null || !GamePlay.instance.isStickUsed || GamePlay.instance.groupOfStick == null)
			return false;
		foreach (StickManager stick in GamePlay.instance.groupOfStick)
		{
			if (stick != null && stick.IsBetween(first, second))
				return true;
		}
		return false;
	}

	static BlockManager At(List<List<BlockManager>> board, int row, int col)
	{
		if (row < 0 || row >= board.Count || col < 0 || col >= board[row].Count)
			return null;
		return board[row][col];
	}

	static bool IsSwappable(BlockManager block)
	{
		return block != null && block._Candy != null
			&& block._BlockType >= (int)BlockType.Left_Mouse_On && block._BlockType <= (int)BlockType.Blue_Mouse_Off
			&& CandyColor(block) >= 0;
	}

	/// <summary>
	/// The colour digit in a plain candy's name (the seventh character, as GamePlay reads it);
	/// -1 for an empty cell or a candy without one.
	/// </summary>
	public static int CandyColor(BlockManager block)
	{
		if (block == null || block._Candy == null)
			return -1;
		string name = block._Candy.name;
		if (name.Length < 7 || !char.IsDigit(name[6]))
			return -1;
		return name[6] - '0';
	}
}
