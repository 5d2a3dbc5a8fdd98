/*
 * Lists eleven asset kinds; billboard variants are separate values from full models.
 */
using UnityEngine;

public enum AssetType
{
	Houses,
	Buildings,
	Trees,
	Palms,
	BillboardPalm,
	Grass,
	BillboardGrass,
	BillboardTrees,
    Tents,
	Stones,
    BillboardBush
}
