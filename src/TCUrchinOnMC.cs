/*
 * Drives the urchin that sticks to the character. OnUrchinAttached shows it, plays the sting,
 * raises the toxicity count and restarts a short timer. Update uses that timer to slide the urchin
 * from the hit point to its resting offset. SetScalePercent inflates it between its original scale
 * and twice that size, and RemoveUrchin plays the explosion, hides it, resets it and spawns the
 * destroy particles.
 */
using UnityEngine;

public class TCUrchinOnMC : Sellaria_GameObject
{
    private const int ki_NumPokesToRemoveUrchin = 4;
    private const float kf_PokeAnimationTime = 0.1f;
    /// <summary>
    /// Upper scale factor for SetScalePercent, relative to the scale captured in Awake.
    /// </summary>
    private const float kf_MaxScale = 2.0f;
    private const float kf_PitchPokeIncrease = 0.25f;
    private const float kf_PitchPokeRandom = 0.125f;
    public const float kf_UrchinAttachTime = 0.1f;

    /// <summary>
    /// Only zeroed in Reset here; ki_NumPokesToRemoveUrchin is the count declared alongside it.
    /// </summary>
    private int mi_NumPokes;
    [SerializeField]
    private ParticleGroup mo_ParticleToSpawnOnDestroy;
    private Timer mo_PokeTimer;
    private Timer _urchinAttachTimer;
    private Vector3 mv3_OriginalLocalScale;

    // Audio
    public AudioSample StingSound;
    public AudioSample InflateSound; 
    public AudioSample ExplodeSound;

    public Vector3 mv3_UrchinHitPosition;
    public Vector3 mv3_LocalPositionOffset;

    //*****************************************************************************************************************
    #region Properties

    public int pi_NumPokes
    {
        get { return mi_NumPokes; }
        set { mi_NumPokes = value; }
    }

    public ParticleGroup po_ParticleToSpawnOnDestroy
    {
        get { return mo_ParticleToSpawnOnDestroy; }
        set { mo_ParticleToSpawnOnDestroy = value; }
    }

    public Timer po_PokeTimer
    {
        get { return mo_PokeTimer; }
        set { mo_PokeTimer = value; }
    }

    public Vector3 pv3_OriginalLocalScale
    {
        get { return mv3_OriginalLocalScale; }
        set { mv3_OriginalLocalScale = value; }
    }

    #endregion
    //*****************************************************************************************************************

    protected override void Awake()
    {
        base.Awake();

        mo_PokeTimer = new Timer(kf_PokeAnimationTime);
        // The scale is captured before Reset runs, because Reset restores the object to this
        // value.
        mv3_OriginalLocalScale = transform.localScale;
        _urchinAttachTimer = new Timer(kf_UrchinAttachTime);

        Reset();
    }

    protected virtual void Reset()
    {
        pi_NumPokes = 0;
        mo_PokeTimer.Stop();

        SetScale(pv3_OriginalLocalScale);
    }

    //*****************************************************************************************************************
    #region Public Setters

    protected void Update()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }

        if (!_urchinAttachTimer.IsDone())
        {
            _urchinAttachTimer.Update(Time.deltaTime);

            // Lerps from the hit position to the offset by elapsed fraction; with the 0.1-second
            // timer, a 0.05-second update places it halfway.
            CachedTransform.localPosition = Vector3.Lerp(mv3_UrchinHitPosition, mv3_LocalPositionOffset, _urchinAttachTimer.GetPercentTimeElapsed());
        }
    }

    public void OnUrchinAttached(TCUrchin urchin)
    {
        gameObject.SetActive(true);

        ManagerSingleton<AudioManager>.Instance.GetAudioGroup(StingSound.Path).PlayOneShot();
        GameData.Instance.IncreaseToxicityUrchins();
        _urchinAttachTimer.Reset();
        // Stored in the parent's space, as the slide in Update moves the local position.
        mv3_UrchinHitPosition = CachedTransform.parent.InverseTransformPoint(urchin.GetPosition());
    }

    public void SetScalePercent(float percent)
    {
        // Mathf.Lerp clamps percent to the range 0 to 1, so 0.5 gives 1.5 times the original scale
        // and 3 still gives only 2 times.
        Vector3 newScale = Mathf.Lerp(1.0f, kf_MaxScale, percent) * pv3_OriginalLocalScale;
        SetScale(newScale);
    }

    #endregion
    //*****************************************************************************************************************

    //*****************************************************************************************************************
    #region Methods

    public void RemoveUrchin()
    {
        ManagerSingleton<AudioManager>.Instance.GetAudioGroup(ExplodeSound.Path).PlayOneShot();
        SetActive(false);
        // Reset restores the poke count and scale before the particles are spawned, so the next
        // attachment starts uninflated.
        Reset();

        if (po_ParticleToSpawnOnDestroy != null)
        {
            // The particles use this object's position and rotation at removal; the spawned copy
            // is not parented to it.
            Instantiate(po_ParticleToSpawnOnDestroy, GetPosition(), GetTransform_Rotation());
        }
    }

    #endregion
    //*****************************************************************************************************************
}
