/*
 * Static helpers over Unity hierarchies: a handler walk of an object and its children, a
 * depth-first name search, and a tag-driven pass that scales GUI positions and sizes from screen
 * fractions to pixels in place, so repeating it scales again.
 */
using UnityEngine;

public class GameObjectUtil 
{
	public delegate void ChildHandler(GameObject	child);
	
	public static void	IterateChildren(GameObject gameObject, ChildHandler childHandler, bool recursive)
	{
		// The root is handled before its children; DoIterate alone would skip it.
		childHandler(gameObject);
		DoIterate(gameObject, childHandler, recursive);
	}
	
	private static void	DoIterate(GameObject gameObject, ChildHandler childHandler, bool recursive)
	{
		foreach(Transform child in gameObject.transform)
		{
			childHandler(child.gameObject);
			if(recursive)
			{
				DoIterate(child.gameObject, childHandler, true);
			}
		}
	}

	public static Transform		FindChildByNameRecursive(Transform root, string name)
	{
		Transform						result = null;
		
		// The first match in depth-first child order wins; null if none.
		if(root.name == name)
		{
			result = root;
		}
		else
		{
			foreach(Transform child in root.transform)
			{
				result = FindChildByNameRecursive(child, name);
				if(result != null)
				{
					break;
				}
			}
		}

		return result;
	}	
	
	public static void				ResizeGUIObjects(GameObject	root)
	{
		Vector3						screenSize = new Vector3(Screen.width, Screen.height, 1);
		float							diagonalLength = screenSize.magnitude;
		
		IterateChildren(root, 
		delegate(GameObject	go)
		{
			if(go.CompareTag("GUIRelativePositionTVAware") || go.CompareTag("GUIRelativePosition"))
			{
				if(PlatformTools.Instance.IsTV() && go.CompareTag("GUIRelativePositionTVAware"))
				{
					float x = go.transform.localPosition.x;
					float y = go.transform.localPosition.y;
					
					// TV-aware objects move 0.05 toward centre per axis: x 0.1 becomes 0.15, 0.9
					// becomes 0.85, 0.5 stays.
					if(x < 0.5f)
					{
						x += 0.05f;
					}
					else if(x > 0.5f)
					{
						x -= 0.05f;
					}
					
					if(y < 0.5f)
					{
						y += 0.05f;
					}
					else if(y > 0.5f)
					{
						y -= 0.05f;
					}
					
					Vector3 newPos = new Vector3(x, y, go.transform.localPosition.z);
					
					go.transform.localPosition = newPos;
				}
				
				// On a 1920x1080 screen (0.15, 0.5) becomes (288, 540); z is kept as screenSize.z
				// is 1.
				go.transform.localPosition = Vector3.Scale(go.transform.localPosition, screenSize);
			}
			else if(go.CompareTag("GUIRelativeSize"))
			{
				// Scale is multiplied by the screen diagonal in pixels.
				go.transform.localScale = go.transform.localScale*diagonalLength;
			}
		}
		, true);
	}

	public static GameObject[]		CollectStaticMeshes()
	{
		return GameObject.FindGameObjectsWithTag("StaticBackground");
	}
	
}
