/*
 * Urchins stay active unless UrchinsActiveDelegate is set; its static handler then decides for all
 * urchins.
 */
using UnityEngine;

public class TCUrchin : Collectable 
{
    public static DelegateUrchinsActive UrchinsActiveDelegate;
    public delegate bool DelegateUrchinsActive();

    public override bool ShouldBeActive()
    {
        if (UrchinsActiveDelegate != null)
        {
            return UrchinsActiveDelegate();
        }

        return true;
    }
}
