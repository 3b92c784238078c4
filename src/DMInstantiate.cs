/*
 * Placement settings: the parent, a position, and a rotation and scale that default to identity
 * and one.
 */
using UnityEngine;

public class DMInstantiate
{
	public Transform parent;
	public Vector3 coor;
	public Quaternion angle = Quaternion.identity;
	public Vector3 scale = Vector3.one;
}
