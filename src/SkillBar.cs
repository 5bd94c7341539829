/*
 * Drives a row of bar sprites as a meter: the integer WantedValue is the target, and _currentValue
 * eases toward it each frame. Bars below the eased value are tinted along a start-to-end colour
 * gradient, and the rest are black. Bar order comes from sorting the children of Bars by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillBar : MonoBehaviour
{
    public GameObject Bars;
    public int WantedValue;
    public Color BarsStartColor;
    public Color BarsEndColor;

    private List<UISprite> _bars;
    private float _currentValue;

    void Awake()
    {
        List<GameObject> allBarsObject = new List<GameObject>();
        Transform barsTransform = Bars.transform;

        for( int i = 0, imax = barsTransform.GetChildCount(); i < imax; ++i )
        {
            allBarsObject.Add( barsTransform.GetChild( i ).gameObject );
        }

        // Names compare as text, and that order fixes which sprite is bar 0, the bar that gets the
        // start colour.
        allBarsObject.Sort( (obj1, obj2) => obj1.name.CompareTo( obj2.name ) );

        _bars = new List<UISprite>();

        foreach( GameObject barObject in allBarsObject )
        {
            _bars.Add( barObject.GetComponentInChildren<UISprite>() );
        }

        UpdateValue();
    }
    
    void Update()
    {
        if( WantedValue != _currentValue )
        {
            // Frame-rate independent easing: each second leaves 1% of the gap. With dt 0.5, 1 -
            // 0.01^0.5 is 0.9, so going from 0 toward 5 gives 4.5; two such frames leave 0.01 of
            // the gap, the same as one one-second frame.
            _currentValue = _currentValue + ( WantedValue - _currentValue ) * ( 1 - Mathf.Pow( 0.01f, Time.deltaTime ) );

            UpdateValue();
        }
    }

    void UpdateValue()
    {
        for( int i = 0; i < _bars.Count; ++i )
        {
            // Bar indices start at 0, so a value of N lights bars 0 to N-1.
            if( i < _currentValue )
            {
                // Gradient position runs from 0 at the first bar to 1 at the last; with 5 bars,
                // bar 2 gets 0.5, midway between the start and end colours.
                float b = (float)i / (float)( _bars.Count - 1 );
                _bars[i].color = new Color( BarsEndColor.r * b + BarsStartColor.r * ( 1 - b ), BarsEndColor.g * b + BarsStartColor.g * ( 1 - b ), BarsEndColor.b * b + BarsStartColor.b * ( 1 - b ), BarsEndColor.a * b + BarsStartColor.a * ( 1 - b ) );
            }
            else
            {
                _bars[i].color = Color.black;
            }
        }
    }
}
