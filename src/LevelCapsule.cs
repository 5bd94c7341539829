using UnityEngine;
using System.Collections.Generic;

public class LevelCapsule : MonoBehaviour {
	/// <summary>
	/// SPrites background in every states.
	/// </summary>
	public string BackgroundSpriteNameLocked;
	public string BackgroundSpriteNameNew;
	public string BackgroundSpriteNamePlayed;
	public string BackgroundSpriteNameFinished;
	
	/// <summary>
	/// Sprites for empty and filled stars
	/// </summary>
	public string StarSpriteNameEmpty;
	public string StarSpriteNameFilled;
	
	/// <summary>
	/// State of the capsule.
	/// </summary>
	public enum StateType {
		Locked,
		New,
		Played
	};
	
	/// <summary>
	/// Levels of the capsule.
	/// </summary>
	public int Level;
	
	/// <summary>
	/// The number of stars
	/// </summary>
	public int StarCount;
	
	/// <summary>
	/// Capsule state.
	/// </summary>
	public StateType CurrentState;
	
	/// <summary>
	/// Label displayed in New state.
	/// </summary>
	public UILabel LabelNew;
	
	/// <summary>
	/// Label displayed in Played state.
	/// </summary>
	public UILabel LabelPlayed;

	/// <summary>
	/// Capsule background.
	/// </summary>
	public UISprite BackGround;
	
	/// <summary>
	/// Stars folder.
	/// </summary>
	public GameObject Stars;
	
	/// <summary>
	/// List of stars.
	/// </summary>
	public List<UISprite> StarSprites;
	
	/// <summary>
	/// Last known level.
	/// </summary>
	private int _lastLevel;
	
	/// <summary>
	/// Last known star count.
	/// </summary>
	private int _lastStarCount;
	
	/// <summary>
	/// Last known state.
	/// </summary>
	private StateType _lastCurrentState;
	
	/// <summary>
	/// Delegates for Capsule click.
	/// </summary>
	public delegate void OnCapsuleClickHandler(LevelCapsule capsule);
	
	/// <summary>
	/// Events triggered when the capsule is clicked.
	/// </summary>
	public event OnCapsuleClickHandler OnCapsuleClick;
	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start() {
		UpdateInterface();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update() {
		// The interface is rebuilt only when a displayed field changes, not every frame.
		if(Level != _lastLevel || StarCount != _lastStarCount || CurrentState != _lastCurrentState) {
			UpdateInterface();
		}
	}
	
	/// <summary>
	/// Updates the interface.
	/// </summary>
	private void UpdateInterface() {
		_lastLevel			= Level;
		_lastStarCount		= StarCount;
		_lastCurrentState	= CurrentState;
		
		// Update level values
		LabelNew.text		= Level.ToString();
		LabelPlayed.text	= Level.ToString();

		// Update according capsule state
		switch(CurrentState) {
		case StateType.Locked:
			LabelNew.gameObject.SetActive(false);
			LabelPlayed.gameObject.SetActive(false);
			Stars.gameObject.SetActive(false);
			BackGround.spriteName	= BackgroundSpriteNameLocked;
			break;
		case StateType.New:
			LabelNew.gameObject.SetActive(true);
			LabelPlayed.gameObject.SetActive(false);
			Stars.gameObject.SetActive(false);
			BackGround.spriteName	= BackgroundSpriteNameNew;
			break;		
		case StateType.Played:
			LabelNew.gameObject.SetActive(false);
			LabelPlayed.gameObject.SetActive(true);
			Stars.gameObject.SetActive(true);

			// Filling every star sprite selects the finished background; a StarCount above the
			// sprite count also counts as finished.
			if(StarCount < StarSprites.Count) {
				BackGround.spriteName	= BackgroundSpriteNamePlayed;
			}else {
				BackGround.spriteName	= BackgroundSpriteNameFinished;
			}
			
			for(int i = 0; i < StarSprites.Count; i++) {
				// Stars fill left to right. Example: StarCount 2 with 3 sprites shows filled,
				// filled, empty.
				StarSprites[i].spriteName	= i < StarCount ? StarSpriteNameFilled : StarSpriteNameEmpty;
			}
			break;
		}
	}
	
	/// <summary>
	/// On click callback.
	/// </summary>
	private void OnButtonClick() {
		// Invoked by the click message under this name; nothing happens when there are no
		// subscribers.
		if (OnCapsuleClick != null)
			OnCapsuleClick(this);
	}
}
