using UnityEngine;

/// <summary>
/// One sprite of a SpriteManager, set up in the inspector: its client object, its size and a row
/// of equally sized animation frames in the texture, starting at lowerLeftUV.
/// </summary>
[System.Serializable]
public class SpriteDefinition {

	/// <summary>
	/// The client object the sprite's quad follows.
	/// </summary>
	public GameObject position;
	public float width = 1.0f;
	public float height = 1.0f;
	public Vector2 lowerLeftUV;
	public Vector2 uvDimensions = Vector2.one;
	public int frameCount = 1;
	public float framesPerSecond = 10.0f;

	private SpriteManager manager;
	private ManagedSprite sprite;
	private int currentFrame;
	private float frameTime;

	public int FrameCount {
		get { return frameCount; }
	}

	public int CurrentFrame {
		get { return currentFrame; }
	}

	public bool Visible {
		get { return !sprite.hidden; }
	}

	public ManagedSprite InternalSprite {
		get { return sprite; }
	}

	/// <summary>
	/// Adds the sprite to the manager, showing frame 0. The manager is kept for Show and Hide.
	/// </summary>
	public void Create(SpriteManager m) {
		manager = m;
		currentFrame = 0;
		frameTime = 0.0f;
		sprite = m.AddSprite(position, width, height, FrameUVs(0));
	}

	/// <summary>
	/// Frame i sits i frame widths to the right of frame 0.
	/// </summary>
	Rect FrameUVs(int frame) {
		return new Rect(lowerLeftUV.x + frame * uvDimensions.x, lowerLeftUV.y, uvDimensions.x, uvDimensions.y);
	}

	public void SetFrame(int frame, SpriteManager m) {
		currentFrame = frame;
		sprite.SetUVs(FrameUVs(frame));
	}

	/// <summary>
	/// Moves on by the frames due at framesPerSecond since the last call, wrapping at the last
	/// frame. Called every Update.
	/// </summary>
	public void FrameAdvance(SpriteManager m) {
		if (frameCount < 2) {
			return;
		}
		frameTime += Time.deltaTime;
		float frameDuration = 1.0f / framesPerSecond;
		if (frameTime >= frameDuration) {
			int steps = (int)(frameTime / frameDuration);
			frameTime -= steps * frameDuration;
			SetFrame((currentFrame + steps) % frameCount, m);
		}
	}

	public void Show() {
		manager.ShowSprite(sprite);
	}

	public void Hide() {
		manager.HideSprite(sprite);
	}
}
