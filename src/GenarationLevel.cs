/*
 * Builds an endless track from random Block prefabs placed 100 units apart along x. Each block is
 * shifted so its left join point meets the previous block's right one. Generate clears earlier
 * blocks and lays slots 0 to 2. FixedUpdate then adds one block whenever the car passes the
 * next-to-last slot, and slot 50 gets the finish block.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenarationLevel : MonoBehaviour
{
	public Block[] blocks;

	public Block finish;

	public Transform pointLeft;

	public Transform pointRight;

	private float baseY;

	public static GenarationLevel instance;

	private int countBlock;

	private List<GameObject> currBlocks = new List<GameObject>();

	private void Start()
	{
		baseY = pointRight.position.y;
		instance = this;
		Generate();
	}

	public void Generate()
	{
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
		int index = Random.Range(0, blocks.Length);
		// Every third slot (0, 3, 6, ...) uses prefab 11 instead of a random one.
		if (i % 3 == 0)
		{
			index = 11;
		}
		GameObject block;
		if (countBlock != 50)
		{
			block = Object.Instantiate(blocks[index].gameObject);
		}
		else
		{
			block = Object.Instantiate(finish.gameObject);
		}
		currBlocks.Add(block);
		// This is the block origin's height relative to its left point. For example, origin y 0
		// and left point y 2 give -2, so against a right point at y 10 the block sits at 8 and its
		// left point at 10.
		float y = (0f - block.GetComponent<Block>().pointLeft.position.y) + block.transform.position.y;
		if (i == 0)
		{
			// Slot 0 uses the starting height saved in Start, so each Generate call begins from
			// it.
			block.transform.position = new Vector3(100 + 100 * i, baseY + y, 0f);
		}
		else
		{
			block.transform.position = new Vector3(100 + 100 * i, pointRight.position.y + y, 0f);
		}
		pointLeft = block.GetComponent<Block>().pointLeft;
		pointRight = block.GetComponent<Block>().pointRight;
	}

	public void FixedUpdate()
	{
		float x = RCC_CarControllerV3.instance.gameObject.transform.position.x;
		// For example, with countBlock 2 and car x 201, countBlock becomes 3 and slot 3 is placed
		// at x 400.
		if (x > 100 * countBlock)
		{
			countBlock++;
			SetBlock(countBlock);
		}
	}
}
