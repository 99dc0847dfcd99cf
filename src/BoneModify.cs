/*
 * Randomly enlarges a set of listed bones once at start, then reapplies that enlargement every
 * frame after animation has posed the skeleton. Start rolls each entry against its probability,
 * picks a per-axis scale between scaleMin and scaleMax, and backs up the bone's local scale and
 * its children's local scales; a probability of 0 afterwards marks the entry as inactive.
 * LateUpdate restores the backup, multiplies in the scale and can divide the children back. When a
 * CCDIK sits under the bone, LateUpdate records its end effector first and re-solves afterwards,
 * so that end stays where the animation put it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoneModify : MonoBehaviour
{
	/// <summary>
	/// Start compares this limit with the number of bone entries already rolled, before rolling the
	/// next one. Because the test is "greater than", a value of 10 lets the first 11 entries with a
	/// bone be rolled.
	/// </summary>
	public int maxModifier = 10;	// 变形骨头的最大数量

	public List<BoneModifier> modifiers = new List<BoneModifier>();

	[System.Serializable]
	public class BoneModifier
	{
		public Transform bone;						// 经过随机变形过的骨头
		[Range(0, 1)] public float probability;		// 随机变形概率，为0时象征着不需要变形

		public Vector3 scaleMin = new Vector3(1.2f, 1.2f, 1.2f);	// 随机变形的scale的范围
		public Vector3 scaleMax = new Vector3(1.4f, 1.4f, 1.4f);

		[HideInInspector] public Vector3 scale;		// 原始骨头变形的scale的具体值
		[HideInInspector] public Vector3 backupScale;	// 备份原始骨头的scale

		public bool remainChildScale;		// 是否保持原始骨头子骨头的scale
		[HideInInspector] public List<Vector3> childScale = new List<Vector3>();	// 备份原始骨头子骨头的scale
	}

	[HideInInspector]
	public int depth = 0;

	void Awake()
	{
		this.depth++;
	}

	void Start()
	{
		if (depth <= 1)
		{
			int modifierCount = 0;
			foreach (var modifier in modifiers)
			{
				if (modifier.bone)
				{
					if (modifierCount > maxModifier)
					{
						// Bones past the limit are left unscaled.
						modifier.probability = 0;
						continue;
					}

					// A probability of 0.3 passes only when the roll falls below 0.3. A failed
					// roll zeroes the probability so LateUpdate skips the entry.
					if (modifier.probability > 0 && modifier.probability > Random.Range(0f, 1f))
					{
						// 备份原始骨头的scale
						modifier.backupScale = modifier.bone.localScale;
						// 在min和max之间随机scale
						modifier.scale = new Vector3(Random.Range(modifier.scaleMin.x, modifier.scaleMax.x), Random.Range(modifier.scaleMin.y, modifier.scaleMax.y), Random.Range(modifier.scaleMin.z, modifier.scaleMax.z));

						// Each axis is kept nonzero because LateUpdate divides the children's
						// scale by it.
						for (int i = 0; i < 3; i++)
						{
							if (modifier.scale[i] == 0)
							{
								modifier.scale[i] = 0.01f;
							}
						}

						// 备份原始骨头的子骨头的scale
						foreach (var child in modifier.bone)
						{
							// Children are backed up in hierarchy order, and LateUpdate restores
							// them by the same index.
							var t = child as Transform;
							modifier.childScale.Add(t.localScale);
						}
					}
					else
					{
						modifier.probability = 0;
					}

					modifierCount++;
				}
			}
		}
	}

	void LateUpdate()
	{
		foreach (var modifier in modifiers)
		{
			// The probability is still positive only for entries that passed the roll and were not
			// cut.
			if (modifier.bone && modifier.probability > 0)
			{
				// 重置状态到 scale 没有改变之前
				modifier.bone.localScale = modifier.backupScale;
				if (modifier.remainChildScale)
				{
					int index = 0;
					foreach (var child in modifier.bone)
					{
						var t = child as Transform;
						// A child beyond the backed-up count, such as one added after Start, is
						// reset to unit scale.
						if (index < modifier.childScale.Count)
						{
							t.localScale = modifier.childScale[index];
						}
						else
						{
							t.localScale = Vector3.one;
						}
						index++;
					}
				}

				Vector3 originalPos = Vector3.zero;
				Quaternion originalRot = Quaternion.identity;
				// 变化时需要考虑反向动力学对骨头变形的改动，所以暂时记录骨头的位置和旋转
				CCDIK ik = modifier.bone.GetComponentInChildren<CCDIK>();
				if (ik && ik.endEffector)
				{
					originalPos = ik.endEffector.position;
					originalRot = ik.endEffector.rotation;
				}

				// 骨头变形，改变骨头的 scale
				modifier.bone.localScale = new Vector3(modifier.backupScale.x * modifier.scale.x, modifier.backupScale.y * modifier.scale.y, modifier.backupScale.z * modifier.scale.z);


				// 骨头的子骨头需要变形之前的 scale
				if (modifier.remainChildScale)
				{
					foreach (var child in modifier.bone)
					{
						var t = child as Transform;
						// Dividing by the bone's factor cancels it for the child. With a factor of
						// 1.3 and a child at 1, the child becomes about 0.77, so its world size is
						// unchanged.
						t.localScale = new Vector3(t.localScale.x / modifier.scale.x, t.localScale.y / modifier.scale.y, t.localScale.z / modifier.scale.z);
					}
				}

				// 进行反向动力学计算，让骨头的末端还在原来的位置上
				if (ik && ik.endEffector)
				{
					// The IK pulls the end back to its pre-scale position. The end's rotation is
					// restored afterwards because the solve turns it.
					ik.DoIK(originalPos);
					ik.endEffector.rotation = originalRot;
				}
			}
		}
	}

	/// <summary>
	/// Zeroes every entry for that bone, so LateUpdate stops touching the bone from the next frame
	/// on.
	/// </summary>
	public void Cut(Transform cutTrans)
	{
		foreach (var modifier in modifiers)
		{
			if (modifier.bone == cutTrans)
			{
				modifier.probability = 0;
			}
		}
	}
}
