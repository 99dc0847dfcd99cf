/*
 * Splits a model at one of its nodes. Cut duplicates the whole object and shrinks the copy to
 * almost nothing except the subtree at the chosen node. It wraps the copy in a new physics body,
 * launches it and scales the original node to zero. The depth counter stops copies from being cut
 * again beyond cutDepth.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelCut : MonoBehaviour {

	[HideInInspector]
	public int depth = 0;

	public Transform[] cutNode;
	[Range(1, 5)]
	public int cutDepth = 1;
	
	public float breakVelocity = 4f;

	float hideScale = 0.001f;

	HashSet<string> alreadyCutSet = new HashSet<string>();

	[ContextMenu("Test Cut")]
	void TestCut () {
		if (cutNode.Length > 0) {
			int index = Random.Range(0, cutNode.Length);
			Cut (cutNode [index]);
		}
	}

	void Awake () {
		// Instantiate copies the serialized depth from the source, so each copy starts one higher
		// than its parent; with cutDepth 1, the first copy reaches 2 and loses this component.
		depth++;
		if (depth > cutDepth) {
			Destroy (this);
		}
	}
	
	public void Cut (Transform cutTrans) {
		if (!cutTrans || depth > cutDepth) {
			return;
		}

		// Nodes are tracked by name, so a second cut at the same name, or at a different node with
		// that name, does nothing.
		if (alreadyCutSet.Contains(cutTrans.name)) {
			return;
		}
		alreadyCutSet.Add(cutTrans.name);

		BoneModify boneModify = GetComponent<BoneModify>();
		if (boneModify) {
			boneModify.Cut(cutTrans);
		}

		GameObject modelClone = Instantiate(gameObject);
		LODGroup lodGroup = modelClone.GetComponentInChildren<LODGroup>();
		if (lodGroup) {
			lodGroup.ForceLOD(0);
			// Collapses the LOD group to one level holding every renderer, with a transition
			// height of 0, so the copy is drawn at full detail at any screen size.
			lodGroup.SetLODs(new LOD[1]{new LOD(0f, modelClone.GetComponentsInChildren<Renderer>())});
		}

		GameObject clone = new GameObject(
			"ModelCut-" + cutTrans.name,
			typeof(Rigidbody));
		clone.transform.position = transform.position;
		modelClone.transform.SetParent(clone.transform);
		modelClone.transform.localPosition = Vector3.zero;
		// The copy is scaled by hideScale, and the matching node is then divided by it; with a
		// scale of 1, the copy becomes 0.001 and the node's world scale returns to 1.
		modelClone.transform.localScale = modelClone.transform.localScale * hideScale;
		modelClone.transform.rotation = transform.rotation;
		Transform[] trans = modelClone.GetComponentsInChildren<Transform>();
		foreach (Transform tr in trans) {
			if (tr.gameObject.name == cutTrans.gameObject.name) {
				tr.localScale = tr.localScale / hideScale;
				// Shifts the wrapper so that the copy's node sits exactly where the original node
				// is.
				clone.transform.position = cutTrans.position - (tr.position - modelClone.transform.position);
				break;
			}
		}

		// Removes the copy's first Rigidbody, which leaves the wrapper's body to drive the piece.
		Rigidbody rb = modelClone.GetComponentInChildren<Rigidbody>();
		if (rb) {
			Destroy(rb);
		}
		rb = clone.GetComponent<Rigidbody>();
		if (rb) {
			SphereCollider col = clone.AddComponent<SphereCollider>();
			if (col) {
				col.radius = 0.1f;
				col.isTrigger = false;
			}

			rb.isKinematic = false;
			rb.constraints = RigidbodyConstraints.None;
			// Launches the piece away from the original's pivot at breakVelocity, and spins it
			// about the camera's view axis.
			rb.velocity = (modelClone.transform.position - transform.position).normalized * breakVelocity;

			Camera cam = Camera.main;
			if (cam) {
				rb.angularVelocity = cam.transform.forward * breakVelocity;
			}
		}

		// A zero scale hides the original node and its whole subtree.
		cutTrans.transform.localScale = Vector3.zero;
	}

	public void Cut (Vector3 pos) {
		Transform cutTrans = null;
		// A value of -1 means no candidate has been found yet, because squared distances are never
		// negative.
		float minSqrDist = - 1f;
		foreach (Transform tr in cutNode) {
			if (!tr)
				continue;
			
			float sqrMagnitude = (tr.position - pos).sqrMagnitude;
			if (minSqrDist < 0f || sqrMagnitude < minSqrDist) {
				minSqrDist = sqrMagnitude;
				cutTrans = tr;
			}
		}
		
		if (cutTrans) {
			Cut (cutTrans);
		}
	}
}
