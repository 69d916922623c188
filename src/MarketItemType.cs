/*
 * Classifies market items as permanent or consumable; the explicit values fix their serialized
 * integers.
 */
using System;

[Serializable]
public enum MarketItemType
{
	Permanent = 0,
	Consumerable = 1
}
