using UnityEngine;

public class GameSelectionSelectDot : MonoBehaviour {
	
	/// <summary>
	/// Selection sprite.
	/// </summary>
	private UISprite		_sprite;
	
	/// <summary>
	/// Is capsule selected.
	/// </summary>
	private bool			_selected;
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="GameSelectionSelectDot"/> is selected.
	/// </summary>
	/// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
	public bool Selected {
		get {
			return _selected;
		}
		set {
			_selected	= value;
			UpdateSelection();
		}
	}
	
	/// <summary>
	/// Awake this instance
	/// </summary>
	private void Awake() {
		// The sprite is cached in Awake, so Selected must not be set before Awake has run.
		_sprite = gameObject.GetComponentInChildren<UISprite>();
		UpdateSelection();
	}
	
	/// <summary>
	/// Updates the selection
	/// </summary>
	private void UpdateSelection() {
		// These sprite names must exist in the atlas the UISprite uses.
		_sprite.spriteName = _selected ? "dot_selected" : "dot_not_selected";
	}
}
