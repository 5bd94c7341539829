/*
 * Menu capsule for one playable character that adds a name, a portrait, a price or select label
 * and a lazily built 3D preview model to the bundle-aware base capsule. UpdateValues decides the
 * lock state from the coming-soon flag and the player level, and the base setters then refresh
 * UpdateInterface. Each time it runs, UpdateInterface reads download status, selection and unlock
 * status again from GameData and GameManager before calling the base to toggle the lock objects.
 * Start shows the new badge and removes the character from the new-unlock list, so the badge
 * appears only once after an unlock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterCapsule : BaseCapsule
{
    public delegate void OnClickHandler(CharacterCapsule gameCapsule);
    public event OnClickHandler OnClick;

    public UISprite Background;
    public UISprite Portrait;
    public UILabel LabelCharacterName;
    public GameObject ModelParent;
    public GameObject ButtonObject;
    public Transform SelectButton;
    public UILabel SelectButtonLabel;
    public Transform SelectedButton;
    public UILabel LabelStudent;
    public UISprite SpriteCoin;
    public GameObject NewLabelObject;

    public string SpriteName;
    public string ModelBundleId;
    public GameObject ModelPrefab;
    public GameManager.Characters Character;


    private GameObject _3DModel;

    private List<UIButton> _selectButtons = new List<UIButton>();

    protected void Awake()
    {
        _selectButtons.Clear();
        // Every UIButton component on ButtonObject is collected so that all of them can be enabled
        // or disabled together.
        _selectButtons.AddRange(ButtonObject.GetComponents<UIButton>());
    }

    protected override void Start()
    {
        base.Start();

        NewLabelObject.gameObject.SetActive(GameData.Instance.CurrentPlayerData.NewUnlockedCharacters.Contains((int)Character));
        GameData.Instance.CurrentPlayerData.NewUnlockedCharacters.Remove((int)Character);
    }

    public override void UpdateInterface()
    {
        UpdateDownloadedStatus();

        bool isCharacterSelected = GameManager.SelectedCharacter == Character;
        // A true entry is treated as unlocked: it leads to the Download or Select label instead of
        // a price.
        bool isCharacterUnlocked = GameData.Instance.CurrentPlayerData.CharacterLockStatus[(int)Character];

        foreach (UIButton button in _selectButtons)
        {
            button.isEnabled = !isCharacterSelected;
            button.UpdateColor(button.isEnabled, false);
        }

        LabelCharacterName.text = GameManager.GetFullCharacterName(Character).ToUpper();
        SelectButton.gameObject.SetActive(!isCharacterSelected);
        SelectedButton.gameObject.SetActive(isCharacterSelected);
        SpriteCoin.gameObject.SetActive(false);
        Portrait.enabled = !string.IsNullOrEmpty(SpriteName);
        Portrait.spriteName = SpriteName;

        // Order matters here: an owned character whose bundle is missing asks for a download
        // before Select is offered.
        if (!IsDownloaded && isCharacterUnlocked)
        {
            SelectButtonLabel.text = SellariaLocalization.Instance.GetValue("CharacterCapsule_Download");
        }
        else if (isCharacterUnlocked)
        {
            SelectButtonLabel.text = SellariaLocalization.Instance.GetValue("CharacterCapsule_Select");
        }
        else
        {
            SelectButtonLabel.text = GameSettings_Data.GetPriceOfCharacter(Character).ToString();
            SpriteCoin.gameObject.SetActive(true);
        }

        if (IsComingSoon)
        {
            LabelStudent.text = SellariaLocalization.Instance.GetValue("CharacterCapsule_ComingSoon");
        }
        else if (IsLocked)
        {
            // The level shown is one above the stored unlock level, e.g. a stored 4 is displayed
            // as level 5.
            LabelStudent.text = string.Format(SellariaLocalization.Instance.GetValue("CharacterCapsule_Level"), (GameSettings_Data.GetUnlockedLevelOfCharacter(Character) + 1).ToString());
        }
        else
        {
            LabelStudent.text = SellariaLocalization.Instance.GetValue("CharacterCapsule_Student");
        }
        base.UpdateInterface();
    }

    public void UpdateValues()
    {
        // Coming soon forces the locked state. Otherwise the character stays locked while
        // PlayerLevel is below its unlock level, e.g. level 3 against 5 is locked, while 5 against
        // 5 is not.
        IsLocked = IsComingSoon;
        if (!IsLocked)
        {
            IsLocked = GameData.Instance.PlayerLevel < GameSettings_Data.GetUnlockedLevelOfCharacter(Character);
        }
    }

    public void Load3DModel()
    {
        // The model is built only once, and only for characters without a bundle id; characters
        // with a bundle id get no model from this method.
        if (_3DModel == null)
        {

            if(string.IsNullOrEmpty(ModelBundleId))
            {
                if (ModelPrefab != null)
                {
                    _3DModel = (GameObject)Instantiate(ModelPrefab);
                    _3DModel.AddComponent<IdleBreakController>();
                    Transform modelTransform = _3DModel.transform;
                    modelTransform.parent = ModelParent.transform;
                    modelTransform.localPosition = Vector3.zero;
                    modelTransform.localScale = Vector3.one;
                    modelTransform.localRotation = Quaternion.identity;
                    // The layer is applied to the whole hierarchy so that every child renders on
                    // ModelParent's layer, not just the root.
                    SetLayerRecursively(_3DModel, ModelParent.layer);
                }
            }
        }
    }

    private void SetLayerRecursively(GameObject objectTarget, int layer)
    {
        objectTarget.layer = layer;
        foreach (Transform child in objectTarget.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    private void OnSelectClicked()
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
    }

}
