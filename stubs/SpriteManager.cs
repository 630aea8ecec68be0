// Stands in for the outside sprite-batching renderer (SpriteManager): it keeps one textured quad
// per client GameObject (size, UVs, shown or hidden) and recomputes the quad from the client's
// transform; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Keeps the sprites it was given; the HUD and animated sprites add theirs through SpriteDefinition.</summary>
public class SpriteManager : MonoBehaviour
{
	readonly List<ManagedSprite> sprites = new List<ManagedSprite>();

	/// <summary>Adds a quad of the given size for the client object, showing the given UV rectangle.</summary>
	public ManagedSprite AddSprite (GameObject client, float width, float height, Rect uvs) {
		ManagedSprite sprite = new ManagedSprite(client, width, height);
		sprite.SetUVs(uvs);
		sprite.Transform();
		sprites.Add(sprite);
		return sprite;
	}

	public void ShowSprite (ManagedSprite sprite) { sprite.hidden = false; }

	public void HideSprite (ManagedSprite sprite) { sprite.hidden = true; }
}

/// <summary>One quad of a SpriteManager, following its client object.</summary>
public class ManagedSprite
{
	public readonly GameObject client;
	public readonly float width;
	public readonly float height;
	public bool hidden;
	public Rect uvs;
	public readonly Vector3[] vertices = new Vector3[4];

	public ManagedSprite (GameObject client, float width, float height) {
		this.client = client;
		this.width = width;
		this.height = height;
	}

	public void SetUVs (Rect uvs) { this.uvs = uvs; }

	/// <summary>Recomputes the quad's corners (lower left, upper left, upper right, lower right) from the client's transform.</summary>
	public void Transform () {
		Transform t = client.transform;
		vertices[0] = t.TransformPoint(new Vector3(-width / 2f, -height / 2f, 0f));
		vertices[1] = t.TransformPoint(new Vector3(-width / 2f, height / 2f, 0f));
		vertices[2] = t.TransformPoint(new Vector3(width / 2f, height / 2f, 0f));
		vertices[3] = t.TransformPoint(new Vector3(width / 2f, -height / 2f, 0f));
	}
}
