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
				// With FrameCount 8 the start frame is 0 to 7, each equally likely.
				sprites[i].SetFrame(Random.Range(0, sprites[i].FrameCount),spriteMan);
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
