using UnityEngine;

public class AnimPlayer : MonoBehaviour {
	
	public SpriteManager spriteMan;
	
	public SpriteDefinition[] sprites;
	
	public bool randomizeStartFrame = true;
	
	// Use this for initialization
	void Start () {
		CreateSprites();
	}
	
	void CreateSprites(){
		for(int i = 0; i < sprites.Length; i++){
			sprites[i].Create(spriteMan);
			
			if(randomizeStartFrame){
				// With FrameCount 8 the start frame is 0 to 7, and 7 only when Random.value is
				// exactly 1.
				sprites[i].SetFrame((int)(Random.value * (sprites[i].FrameCount-1)),spriteMan);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		
		for(int i = 0; i < sprites.Length; i++){
			sprites[i].FrameAdvance(spriteMan);
		}
		
	}
}
