/*
 * Shows a 0 to 1 progress value either as a partly filled slider or, at exactly 1, as a separate
 * filled sprite. SetProgression clamps the input and swaps the two objects only on the first call
 * or when crossing the full mark.
 */
using UnityEngine;
public class Star : MonoBehaviour
{
	[SerializeField]
	private UISlider _slider;

	[SerializeField]
	private GameObject _filledSprite;

	private float _shownProgression;

	private bool _initialized;

	public UISlider Slider
	{
		get
		{
			return this._slider;
		}
	}

	public GameObject FilledSprite
	{
		get
		{
			return this._filledSprite;
		}
	}

	protected virtual void Awake()
	{
		this.Slider.sliderValue = this._shownProgression;
	}

	public void SetProgression(float progression)
	{
		progression = Mathf.Clamp(progression, 0f, 1f);
		// Unchanged values are skipped after the first call. For example, 0.4 then 1.0 hides the
		// slider and shows the filled sprite, and a later 0.7 brings the slider back.
		if (!this._initialized || this._shownProgression != progression)
		{
			if (progression < 1f)
			{
				if (!this._initialized || this._shownProgression == 1f)
				{
					this.Slider.gameObject.SetActive(true);
					this.FilledSprite.SetActive(false);
				}
			}
			else if (!this._initialized || this._shownProgression < 1f)
			{
				this.Slider.gameObject.SetActive(false);
				this.FilledSprite.SetActive(true);
			}
			this.Slider.sliderValue = progression;
			this._shownProgression = progression;
			this._initialized = true;
		}
	}
}
