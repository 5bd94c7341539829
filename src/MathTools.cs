using UnityEngine;

public class MathTools
{
    /// <summary>
    /// Change current value with a specified speed to go to target value
    /// </summary>
    /// <param name="currentValue"></param>
    /// <param name="targetValue"></param>
    /// <param name="speed"></param>
    /// <returns>return true if target has been reached</returns>
    public static bool GoToValue(ref float currentValue, float targetValue, float speed)
    {
        // Steps a fixed amount per call, and the sign of speed is ignored. Example: 0 toward 1 at
        // 0.3 gives 0.3, 0.6, 0.9, then 1 and true. Equal values return true at once.
        float sign = Mathf.Sign(targetValue - currentValue);
        float delta = Mathf.Abs(speed) * sign;

        // Snaps on the last step so the value never overshoots the target.
        if(Mathf.Abs(delta) >= Mathf.Abs(targetValue - currentValue))
        {
            currentValue = targetValue;
            return true;
        }
        else
        {
            currentValue = currentValue + delta;
            return false;
        }
    }

    /// <summary>
    /// Change current value with a specified speed to go to target value
    /// </summary>
    /// <param name="currentValue"></param>
    /// <param name="targetValue"></param>
    /// <param name="speed"></param>
    /// <returns>return true if target has been reached</returns>
    public static bool GoToValue(ref Color currentValue, Color targetValue, float speed)
    {
        bool IsItDone = false;
        Vector4 currentValueAsVector = new Vector4(currentValue.r, currentValue.g, currentValue.b, currentValue.a);
        Vector4 targetValueAsVector = new Vector4(targetValue.r, targetValue.g, targetValue.b, targetValue.a);
        // Moves a fraction of the remaining gap, not a fixed amount. Speed 0.25 from 0 toward 1
        // gives 0.25, then 0.4375. A speed of 1 or more reaches the target in one call.
        Vector4 currentSpeed = (targetValueAsVector - currentValueAsVector) * Mathf.Abs(speed);
        
        if(currentSpeed.sqrMagnitude >= (targetValueAsVector - currentValueAsVector).sqrMagnitude)
        {
            currentValueAsVector = targetValueAsVector;
            IsItDone = true;
        }
        else
        {
            currentValueAsVector += currentSpeed;
            IsItDone = false;
        }
        // Written back per channel through the ref parameter.
        currentValue.r = currentValueAsVector.x;
        currentValue.g = currentValueAsVector.y;
        currentValue.b = currentValueAsVector.z;
        currentValue.a = currentValueAsVector.w;


        return IsItDone;
    }
}
