using UnityEngine;

/// <summary>
/// What an iTween "oncompleteparams" hands to the handler when a flown candy or object lands:
/// the flown object, the target it flew to, the block it belongs to and a count.
/// </summary>
public class collectCandyComplete
{
	public GameObject candySmall;
	public Transform target;
	public BlockManager blk;
	public int count;

	public collectCandyComplete(GameObject candySmall, Transform target, BlockManager blk, int count)
	{
		this.candySmall = candySmall;
		this.target = target;
		this.blk = blk;
		this.count = count;
	}
}
