using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// I basically cooked up drawing the UV and Position myself since I couldn't find a simpler solution.
/// Use this instead of plain UI.Image, DO NOT USE THE SPRITE COMPONENT it won't work with this!
/// </summary>

[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform))]

public class uGUIExImage : Graphic
{

	/// <summary>
	/// Returned as mainTexture, so this is what the quad draws; a sprite is not used.
	/// </summary>
	public Texture texture;

	#region Position/Size = Not Dynamic (Manually Drawn) / Complex to make Dynamic
	/// <summary>
	/// Corners are fractions of the rect size around the local origin. The defaults from -0.5 to
	/// 0.5 cover the whole rect; with a 200x100 size, pos1 becomes (-100, -50).
	/// </summary>
	public Vector3 pos1 = new Vector3(-0.5f, -0.5f);
	public Vector3 pos2 = new Vector3(0.5f, -0.5f);
	public Vector3 pos3 = new Vector3(0.5f, 0.5f);
	public Vector3 pos4 = new Vector3(-0.5f, 0.5f);
#endregion

#region Mask Graphic Override
public override Texture mainTexture {
	get {
		return texture;
	}
}
#endregion
/// <summary>
/// Emits one quad in the order pos1 to pos4, with UVs (0,0), (1,0), (1,1), (0,1). With the default
/// corners this maps the whole texture bottom-left, bottom-right, top-right, top-left.
/// </summary>
protected override void OnFillVBO(List<UIVertex> vbo)
{
	UIVertex vert = UIVertex.simpleVert;

	Vector3 pos1 = this.pos1;
	// sizeDelta equals the rect size only when the anchors are not stretched.
	pos1.Scale(rectTransform.sizeDelta); //this is just allowing you to use UV coordinate basis where we can then account for the size delta of the parent - otherwise we'd just place position verts on the raw space of the parent like we were previously for all the default coords to map to the end Image - so we need to fix that
	Vector3 pos2 = this.pos2;
	pos2.Scale(rectTransform.sizeDelta);
	Vector3 pos3 = this.pos3;
	pos3.Scale(rectTransform.sizeDelta);
	Vector3 pos4 = this.pos4;
	pos4.Scale(rectTransform.sizeDelta);

	#region Defining Positions Of The VBO
//VERTEX DATA 1
vert.position = pos1;
vert.color = color;
vert.uv0 = new Vector2(0, 0);
vbo.Add(vert);

//VERTEX DATA 2
vert.position = pos2;
vert.color = color;
vert.uv0 = new Vector2(1, 0);
vbo.Add(vert);

//VERTEX DATA 3
vert.position = pos3;
vert.color = color;
vert.uv0 = new Vector2(1, 1);
vbo.Add(vert);

//VERTEX DATA 4
vert.position = pos4;
vert.color = color;
vert.uv0 = new Vector2(0, 1);
vbo.Add(vert);

#endregion
}

}
