/*
 * Twenty card identifiers numbered from 0, so COUNT is 20 and NONE 21, outside the valid range.
 */
using UnityEngine;

public enum ScareCard
{
	BettyStevenson = 0,
	HankKnapp,
	BobGunderson,
	EarlThompson,
	DorothyNewbern,
	DarrylPayne,
	CliveCarver,
	CarolDallmar,
	CarlaBenitez,
	CarlJohnson,
	FrankMcCay,
	WillyNowicki,
	WalterFriedman,
	TommyGill,
	RufusRemerez,
	RajKapoor,
	KowalskiSisters,
	JoeRanft,
	JerryJablonski,
	JasonChiang,

	COUNT, 
	NONE
}; 
