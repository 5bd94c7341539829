/*
 * A State that does nothing: In reports false, Execute reports true.
 */
using UnityEngine;

public class EmptyState : State 
{
	public virtual void Start () 
	{
		
	}
	
	public override bool In()
	{
		return false;
	}
	
	public override bool Execute()
	{
		return true;
	}
	
	public override void Out()
	{
		
	} 
}
