/*
 * Holds three coefficients of a quadratic speed curve and evaluates speed as quadratic times d
 * squared plus linear times d plus constant for a distance d. The component wraps a serialized
 * SpeedParameterInfo and forwards copying and interpolation to it, so one component can take
 * another's values or blend between two. For example, coefficients 0.01, 0.5 and 10 at distance 20
 * give 4 + 10 + 10 = 24.
 */
using UnityEngine;

[System.Serializable]
public class SpeedParameterInfo
{
    public float SpeedQuadratic;
    public float SpeedLinear;
    public float SpeedConstant;

    public SpeedParameterInfo() { }

    public SpeedParameterInfo(float speedQuadratic, float speedLinear, float speedConstant)
    {
        SpeedQuadratic = speedQuadratic;
        SpeedLinear = speedLinear;
        SpeedConstant = speedConstant;
    }

    public void CopyFrom(SpeedParameterInfo speedParameterInfo)
    {
        SpeedQuadratic = speedParameterInfo.SpeedQuadratic;
        SpeedLinear = speedParameterInfo.SpeedLinear;
        SpeedConstant = speedParameterInfo.SpeedConstant;
    }

    /// <summary>
    /// Mathf.Lerp clamps t to the range 0 to 1, so 0.25 moves each coefficient a quarter of the way
    /// from its From value to its To value, and any value above 1 stops at To.
    /// </summary>
    public void LerpSpeed(SpeedParameterInfo speedParameterFrom, SpeedParameterInfo speedParameterTo, float _timeTransitionToLerp)
    {
        SpeedQuadratic = Mathf.Lerp(speedParameterFrom.SpeedQuadratic, speedParameterTo.SpeedQuadratic, _timeTransitionToLerp);
      	SpeedLinear = Mathf.Lerp(speedParameterFrom.SpeedLinear, speedParameterTo.SpeedLinear, _timeTransitionToLerp);
	    SpeedConstant = Mathf.Lerp(speedParameterFrom.SpeedConstant, speedParameterTo.SpeedConstant, _timeTransitionToLerp);
    }
}

[System.Serializable]
public class SpeedParameterComponent : MonoBehaviour
{
    [SerializeField]
    private SpeedParameterInfo _infos = null;

    public SpeedParameterInfo Info
    {
        get
        {
            return _infos;
        }
    }

    public void CopyFrom(SpeedParameterComponent speedParameter)
    {
        _infos.CopyFrom(speedParameter.Info);
    }

    public void LerpSpeed(SpeedParameterComponent speedParameterFrom, SpeedParameterComponent speedParameterTo, float _timeTransitionToLerp)
    {
        _infos.LerpSpeed(speedParameterFrom.Info, speedParameterTo.Info, _timeTransitionToLerp);
    }

    public float ComputeSpeed(float distance)
    {
        return _infos.SpeedQuadratic * distance * distance + _infos.SpeedLinear * distance + _infos.SpeedConstant;
    }
}
