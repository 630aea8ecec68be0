// Stands in for the outside sprite-batching renderer (SpriteManager): it gives one quad per client
// GameObject (size, shown or hidden) and recomputes the quad from the client's transform; nothing is
// drawn, so the UVs are not kept.
using UnityEngine;

/// <summary>Gives the quads of the HUD and animated sprites, which add theirs through SpriteDefinition.</summary>
public class SpriteManager : MonoBehaviour
{
	/// <summary>Adds a quad of the given size for the client object.</summary>
	public ManagedSprite AddSprite (GameObject client, float width, float height, Rect uvs) {
		ManagedSprite sprite = new ManagedSprite(client, width, height);
		sprite.Transform();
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
	public readonly Vector3[] vertices = new Vector3[4];

	public ManagedSprite (GameObject client, float width, float height) {
		this.client = client;
		this.width = width;
		this.height = height;
	}

	public void SetUVs (Rect uvs) { }

	/// <summary>Recomputes the quad's corners (lower left, upper left, upper right, lower right) from the client's transform.</summary>
	public void Transform () {
		Transform t = client.transform;
		vertices[0] = t.TransformPoint(new Vector3(-width / 2f, -height / 2f, 0f));
		vertices[1] = t.TransformPoint(new Vector3(-width / 2f, height / 2f, 0f));
		vertices[2] = t.TransformPoint(new Vector3(width / 2f, height / 2f, 0f));
		vertices[3] = t.TransformPoint(new Vector3(width / 2f, -height / 2f, 0f));
	}
}
