/*
 * Merges the meshes under each listed root into static batches at Start, skipping any null
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class BatchingManager : FoxBase {

	public List<GameObject> BatchingRoots;

	void Start(){
		foreach (GameObject go in BatchingRoots){
			if (go == null)
				continue;

			StaticBatchingUtility.Combine(go);
		}
	}
}
