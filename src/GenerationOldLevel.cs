/*
 * Lays the same block chain as the endless generator, but anchored at the starting right point's
 * x, y and z. Slot i goes to baseX + 100 * i, every third slot uses prefab 6, and slot 30 is the
 * finish block. FixedUpdate adds a slot whenever the car passes the next-to-last one.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenerationOldLevel : MonoBehaviour
{
	public Block[] blocks;

	public Block finish;

	public Transform pointLeft;

	public Transform pointRight;

	private float baseY;

	private float baseX;

	private float baseZ;

	public static GenerationOldLevel instance;

	private int countBlock;

	private List<GameObject> currBlocks = new List<GameObject>();

	public void Start()
	{
		baseY = pointRight.position.y;
		baseX = pointRight.position.x;
		baseZ = pointRight.position.z;
		instance = this;
		Generate();
	}

	public void Generate()
	{
		// countBlock ends as the index of the last slot laid here, slot 2.
		countBlock = 2;
		if (currBlocks.Count > 0)
		{
			foreach (GameObject currBlock in currBlocks)
			{
				Object.Destroy(currBlock);
			}
			currBlocks.Clear();
		}
		for (int i = 0; i < 3; i++)
		{
			SetBlock(i);
		}
	}

	private void SetBlock(int i)
	{
		// Random.Range with ints excludes blocks.Length, so any entry can be picked.
		int index = Random.Range(0, blocks.Length);
		if (i % 3 == 0)
		{
			index = 6;
		}
		GameObject block;
		if (countBlock != 30)
		{
			block = Object.Instantiate(blocks[index].gameObject);
		}
		else
		{
			block = Object.Instantiate(finish.gameObject);
		}
		currBlocks.Add(block);
		// Shifts the block so its left join point lands on the previous right point's height.
		float y = (0f - block.GetComponent<Block>().pointLeft.position.y) + block.transform.position.y;
		if (i == 0)
		{
			// Slot 0 sits at the saved start point rather than at the chain's current end.
			block.transform.position = new Vector3(baseX, baseY + y, baseZ);
		}
		else
		{
			block.transform.position = new Vector3(baseX + 100 * i, pointRight.position.y + y, baseZ);
		}
		pointLeft = block.GetComponent<Block>().pointLeft;
		pointRight = block.GetComponent<Block>().pointRight;
	}

	public void FixedUpdate()
	{
		float x = RCC_CarControllerV3.instance.gameObject.transform.position.x;
		// For example, with baseX 50 the first blocks sit at 50, 150 and 250. Once the car passes
		// x 250, slot 3 is placed at 350.
		if (x > baseX + 100 * countBlock)
		{
			countBlock++;
			SetBlock(countBlock);
		}
	}
}
