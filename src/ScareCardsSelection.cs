/*
 * Runs a horizontal carousel of scare card capsules with page dots, swipe navigation and a
 * full-size card viewer. CreateCapsules lays out one capsule per prefab along x, each with its own
 * dot. Update moves the container toward the wanted capsule within acceleration and speed limits
 * and adds a damped drag offset. It then derives CurrentSelection from where the container
 * actually is. Clicking a card loads its picture and marks the screen busy until the picture is
 * closed. Escape closes the picture, or leaves for LastSceneName if no picture is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScareCardsSelection : UIWindow
{
    public float MaxAcceleration = 8000f;
    public float MaxSpeed = 30000f;
    public GameObject CapsuleObject;
    public GameObject[] CapsulePrefabs;
    public float DistanceBetweenCapsules = 800f;
    public GameObject SelectDotObject;
    public GameObject SelectDotPrefab;
    public float DistanceBetweenSelectedDots = 50f;
    public InputControl SwipeInputControl;
    public Transform CardTransform;
    public UITexture Picture;
    public bool DEBUG_UnlockAll = false;
    public static string CapsuleToShowOnStart;
    public static string LastSceneName = "GameSelection";

    private List<Transform> _capsuleTransforms = new List<Transform>();
    private List<ScareCardsCapsule> _capsules = new List<ScareCardsCapsule>();
    private List<GameSelectionSelectDot> _selectDots = new List<GameSelectionSelectDot>();
    /// <summary>
    /// Both selections start at -1, so the first assignment of 0 in Awake is a change and runs the
    /// setters.
    /// </summary>
    private int _currentSelection = -1;
    private int _wantedSelection = -1;
    private float _wantedX = 0f;
    private Transform _capsulesCachedTransform;
    private Vector3 _capsulesSpeed = Vector3.zero;
    private ScareCardsData _data;
    private bool _isBusy;

    public bool IsBusy { get { return _isBusy; } }

    protected int CurrentSelection
    {
        get { return _currentSelection; }
        set
        {
            if (value != _currentSelection)
            {
                // The comparison uses the unclamped value, so a value past either end still gets
                // through and is pulled back to the nearest capsule index.
                _currentSelection = Mathf.Clamp(value, 0, CapsulePrefabs.Length - 1);
                UpdateSelectionInterface();
            }
        }
    }

    protected int WantedSelection
    {
        get { return _wantedSelection; }
        set
        {
            if (value != _wantedSelection)
            {
                _wantedSelection = Mathf.Clamp(value, 0, CapsulePrefabs.Length - 1);
                // Negated so the container slides left to centre the capsule. Index 2 with spacing
                // 800 sits at x 1600, which gives a target of -1600.
                _wantedX = -_capsuleTransforms[_wantedSelection].localPosition.x;
            }
        }
    }

    private void Awake()
    {
        GameData.Instance.CurrentPlayerData.HasNewScareCardUnlocked = false;

        _capsulesCachedTransform = CapsuleObject.transform;

        _data = Resources.Load("Services/ScareCardsData") as ScareCardsData;

        // Debug unlocking applies only when the player has nothing unlocked yet. The result is
        // stored by the save at the end of Awake.
        if (DEBUG_UnlockAll && GameData.Instance.CurrentPlayerData.UnlockedScareCards.Count == 0)
        {
            for (int i = 0; i < (int)ScareCard.COUNT; i++)
            {
                GameData.Instance.CurrentPlayerData.UnlockedScareCards.Add((ScareCard)i);
            }
        }

        CreateCapsules();

        // CreateCapsules must run first because WantedSelection reads _capsuleTransforms.
        CurrentSelection = 0;
        WantedSelection = 0;

        GameData.Save();
    }

    protected override void Update()
    {
        float swipeOffset = 0f;

        if (SwipeInputControl.AssignedTouches != null && SwipeInputControl.AssignedTouches.Count > 0)
        {
            TouchInfo ti = SwipeInputControl.AssignedTouches[0].GetTouchInfo();

            // A swipe with direction x under -0.5 moves to the next capsule; a vertical one moves
            // nothing.
            if (ti.IsSwiped() && ti.GetSwipeDirection().x < -0.5f)
            {
                WantedSelection++;
            }
            else if (ti.IsSwiped() && ti.GetSwipeDirection().x > 0.5f)
            {
                WantedSelection--;
            }

            // A drag adds an offset of 300·d/(d+300) on the drag's side. A drag of 300 gives 150
            // and a drag of 900 gives 225, and the offset never reaches 300, so the carousel
            // follows the finger but stops short of a full capsule.
            float side = Mathf.Sign(ti.GetDeltaPosFromStart().x);
            swipeOffset = Mathf.Abs(ti.GetDeltaPosFromStart().x);
            swipeOffset = (-1f / ((swipeOffset / 300f) + 1f) + 1f) * 300f;
            swipeOffset *= side;
        }

        var wantedPosition = new Vector3(_wantedX + swipeOffset, _capsulesCachedTransform.localPosition.y, _capsulesCachedTransform.localPosition.z);
        Vector3 speedDiff;
        // MoveToPosition3D returns only the change in speed. The speed, and then the position, are
        // integrated here using the frame time.
        VectorTools.MoveToPosition3D(_capsulesCachedTransform.localPosition, wantedPosition, _capsulesSpeed, MaxAcceleration, MaxSpeed, Time.deltaTime, out speedDiff);
        _capsulesSpeed += speedDiff;
        _capsulesCachedTransform.localPosition += _capsulesSpeed * Time.deltaTime;

        // Selection follows the actual position, so the dots change as the container passes
        // halfway between capsules. At x -1250 with spacing 800, 1250/800 = 1.56, which rounds to
        // 2.
        CurrentSelection = Mathf.RoundToInt(-_capsulesCachedTransform.localPosition.x / DistanceBetweenCapsules);

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (CardTransform.gameObject.activeSelf)
            {
                OnClosePictureClicked();
            }
            else
            {
                OnBackClicked();
            }
        }
    }

    private void UpdateSelectionInterface()
    {
        // Guards against the initial -1 and any out-of-range value. Only the dot at the current
        // index is marked as selected.
        if (_currentSelection < 0 || _currentSelection >= CapsulePrefabs.Length) return;

        for (int i = 0; i < _selectDots.Count; i++)
        {
            _selectDots[i].Selected = (i == _currentSelection);
        }
    }

    private void CreateCapsules()
    {
        _capsuleTransforms.Clear();
        _selectDots.Clear();
        for (int i = 0; i < CapsulePrefabs.Length; i++)
        {
            GameObject capsuleObject = Instantiate(CapsulePrefabs[i]) as GameObject;
            Transform newTransform = capsuleObject.transform;
            newTransform.parent = CapsuleObject.transform;
            // Capsule i sits at i times the spacing, so with spacing 800 capsule 3 is at x 2400.
            // This matches the negated target that WantedSelection computes.
            newTransform.localPosition = new Vector3(i * DistanceBetweenCapsules, 0f, 0f);
            newTransform.localScale = Vector3.one;

            // Set the Interface
            ScareCardsCapsule capsule = capsuleObject.GetComponent<ScareCardsCapsule>();
			capsule.OnClick += OnCapsuleClick;
            _capsules.Add(capsule);
            _capsuleTransforms.Add(newTransform);

            GameObject selectDot = Instantiate(SelectDotPrefab) as GameObject;
            Transform dotTransform = selectDot.transform;
            dotTransform.transform.parent = SelectDotObject.transform;
            // Dots are centred around zero; with 4 capsules and spacing 50, dot 0 sits at -75 and
            // dot 3 at 75.
            dotTransform.transform.localPosition = new Vector3(((CapsulePrefabs.Length - 1) / 2f - i) * -DistanceBetweenSelectedDots, 0f, 0f);
            dotTransform.transform.localScale = Vector3.one;
            _selectDots.Add(selectDot.GetComponentInChildren<GameSelectionSelectDot>());
        }
    }

    private void OnCapsuleClick(string sender)
    {
        // Ignores clicks while a picture is loading or shown; only OnClosePictureClicked clears
        // the flag.
        if (IsBusy)
        {
            return;
        }

        TryOpenScareCard(sender);
    }

    private void TryOpenScareCard(string scareCard)
    {
        ScareCardsData.ScareCardInfo info = _data.GetScareCard(scareCard);
        // Unknown card names do nothing and leave the screen not busy.
        if (info != null)
        {
            _isBusy = true;
            BundleInfo bundle = UnityService<BundleLibrary>.Instance.GetBundleInfo(info.FullViewAssetName, true);
            CDNUITextureSetter textureSetter = null;

            // Uses the full-view asset only when its bundle is already stored locally; otherwise
            // the thumbnail asset is loaded.
            if (bundle == null || !bundle.HasLocalBundle)
            {
                textureSetter = new CDNUITextureSetter(info.ThumbnailAssetName, gameObject.name, Picture, CardTransform.gameObject);
            }
            else
            {
                textureSetter = new CDNUITextureSetter(info.FullViewAssetName, gameObject.name, Picture, CardTransform.gameObject);
            }

            StartCoroutine(textureSetter.LoadTextureAsync());
        }
    }

    private void OnBackClicked()
    {
        GameFlowManager.LoadScene(LastSceneName, "LoadingScreen_Black");
    }

    private void OnClosePictureClicked()
    {
        _isBusy = false;
        CardTransform.gameObject.SetActive(false);
    }
}
