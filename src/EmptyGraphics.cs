/*
 * A UI Graphic that draws no geometry but still takes raycasts, which makes it an invisible hit
 * area.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class EmptyGraphics : Graphic
{
	public bool CircleCollision;

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
	}

	public override bool Raycast(Vector2 sp, Camera eventCamera)
	{
		return base.Raycast(sp, eventCamera);
	}
}
