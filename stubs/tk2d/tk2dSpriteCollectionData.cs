// Stand-in for tk2d's sprite collection: the type its build interface names, with no data.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour {
}
