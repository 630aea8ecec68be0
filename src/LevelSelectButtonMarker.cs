/*
 * Empty component that LevelBook adds only to each level-number chunk.
 */
using UnityEngine;

public class LevelSelectButtonMarker : MonoBehaviour {
}
