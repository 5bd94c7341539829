/*
 * Component whose single public field holds a Mesh reference on its GameObject.
 */
using UnityEngine;

public class BundleMeshReference : MonoBehaviour 
{
	public Mesh MeshRef;
}
