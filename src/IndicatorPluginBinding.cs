/// <summary>
/// Static show and hide calls for an indicator, one taking width and height ratios; every body is
/// empty.
/// </summary>
public class IndicatorPluginBinding : UnityEngine.MonoBehaviour
{
    public static void IndicatorShow()
    {
    }

    public static void IndicatorShow(float widthRatio, float heightRatio)
    {
    }


    public static void IndicatorHide()
    {
    }
}
