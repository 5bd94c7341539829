using UnityEngine;

/// <summary>
/// The PC has very powerful hardware and it may be useful to simulate lower end parts by deactivating some items within the level.
/// </summary>
public class Deactivator : MonoBehaviour
{
    /// <summary>
    /// At quality levels below this value the object may be switched off in Awake.
    /// </summary>
    public int MinimumQuality = 1; // the minimum desired quality before this object should deactivate

    private int _numerator = 5;
    private int _denominator = 5;

    /// <summary>
    /// Shared by every Deactivator, so which objects are switched off depends on the order in which
    /// they wake.
    /// </summary>
    static private int sCounter = 0;

    void Awake()
    {
        if (!enabled)
            return;

        if (QualitySettings.GetQualityLevel() < MinimumQuality)
        {
            // With 5/5, counter % 5 is always 4 or less, so every object below the minimum quality
            // is switched off.
            if (((++sCounter) % _denominator) <= _numerator)
            {
                gameObject.SetActive(false);
            }
        }
    }

    void OnEnable()
    {
    }
}
