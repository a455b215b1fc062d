/*
 * Makes the meshes under this object draw trailing copies by switching every child renderer's
 * material to curShader and feeding it the object's recent positions. offsets holds the last eight
 * positions, oldest first. Each frame, every material receives each stored position's offset from
 * the current position, and then the newest position is added and the oldest removed.
 * GhostOfFrames does the same with four offsets and takes a sample only once every given number of
 * frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ghost : MonoBehaviour
{
	public Shader curShader;
	
	private List<Vector3> offsets = new List<Vector3>();
	private List<Material> mats = new List<Material>();

	public int frames = 5;

	private void Start()
	{
        // Eight copies of the start position keep every offset at zero until the object moves, and
        // they let Update index 0 to 7 from the first frame.
        offsets.Add(transform.position);
        offsets.Add(transform.position);
        offsets.Add(transform.position);
        offsets.Add(transform.position);
        offsets.Add(transform.position);
        offsets.Add(transform.position);
        offsets.Add(transform.position);
        offsets.Add(transform.position);

		SkinnedMeshRenderer[] skRenders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach (SkinnedMeshRenderer skRender in skRenders)
		{
			// Renderer.material returns a per-renderer instance, so the shader change below
			// affects only these renderers.
			mats.Add(skRender.material);
		}

		MeshRenderer[] meshRenders = gameObject.GetComponentsInChildren<MeshRenderer>();
		
		foreach (MeshRenderer meshRender in meshRenders)
		{
			mats.Add(meshRender.material);
		}
		
		foreach (Material mat in mats)
		{
			mat.shader = curShader;
		}
	}

    private void Update()
    {
        foreach (var mat in mats)
        {
            // _Offset0 gets the newest stored position and _Offset7 the oldest. Moving 1 unit per
            // frame along x gives x offsets of -1 through -8.
            mat.SetVector("_Offset0", offsets[7] - transform.position);
            mat.SetVector("_Offset1", offsets[6] - transform.position);
            mat.SetVector("_Offset2", offsets[5] - transform.position);
            mat.SetVector("_Offset3", offsets[4] - transform.position);
            mat.SetVector("_Offset4", offsets[3] - transform.position);
            mat.SetVector("_Offset5", offsets[2] - transform.position);
            mat.SetVector("_Offset6", offsets[1] - transform.position);
            mat.SetVector("_Offset7", offsets[0] - transform.position);
        }
        
        // Adding one position and removing one keeps exactly eight entries.
        offsets.Add(transform.position);
        offsets.RemoveAt(0);
    }
	
	private IEnumerator GhostOfFrames(int frames)
	{
		while (true)
		{			
			foreach (Material mat in mats)
			{	
			    mat.SetVector("_Offset0", offsets[3] - transform.position);
				mat.SetVector("_Offset1", offsets[2] - transform.position);
				mat.SetVector("_Offset2", offsets[1] - transform.position);
				mat.SetVector("_Offset3", offsets[0] - transform.position);
			}
			
			offsets.Add(transform.position);
			offsets.RemoveAt(0);
			
			for (int i = 0; i < frames; i++)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
