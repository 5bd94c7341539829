// temporary, deleted at merge: types of other areas that the bundle files use, with only the members they use.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement { get; set; }
	public Material spriteMaterial { get; set; }
}
