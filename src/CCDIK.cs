/*
 * Cyclic coordinate descent IK, which turns each bone in a chain so that the end effector points
 * at a target position. Awake builds the chain by walking parents from the end effector up to this
 * transform, root first. DoIK repeats a root-to-tip pass iteration times, so endEffector must
 * already be set when Awake runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCDIK : MonoBehaviour
{
	public Transform endEffector;
	public Transform testTarget;
	public int iteration = 3;

	// 记录骨头的列表
	private List<Transform> bones = new List<Transform>();

	private void Awake()
	{
		// 通过 endEffector 的 parent 方向寻找到树顶上的骨头，加入骨头列表
		Transform root = endEffector.parent;
		// The walk stops at this transform or at the scene root. If this transform is not an
		// ancestor, every ancestor of the end is collected and this transform is not added.
		while (root != null && root != transform)
		{
			bones.Insert(0, root);
			root = root.parent;
		}
		// 到树顶的时候没有把自己加入骨头列表，强制加入骨头列表
		if (root == transform)
		{
			bones.Insert(0, transform);
		}
	}

	public void DoIK(Vector3 pos)
	{
		// 测试反向动力学与原始动画是否吻合
		if (testTarget)
		{
			// A set test target overrides the position passed in.
			pos = testTarget.position;
		}

		// 进行iteration次反向动力学计算
		if (endEffector)
		{
			for (int j = 0; j < iteration; j++)
			{
				int i = 0;
				// 从树顶遍历骨头列表到 endEffector
				foreach (var bone in bones)
				{
					if (bone)
					{
						// 求 endEffector 到 target 的旋转
						Quaternion deltaRot = Quaternion.FromToRotation(endEffector.position - bone.position, pos - bone.position);

						float ratio = 0.5f * ((i + 1) / (float)bones.Count);
						ratio = 1;
						// With ratio at 1, the Slerp yields deltaRot * bone.rotation, swinging the
						// bone so the end effector lies on the line from the bone to the target.
						bone.rotation = Quaternion.Slerp(bone.rotation, deltaRot * bone.rotation, ratio);
						i++;
					}
				}
			}
		}
	}
}
