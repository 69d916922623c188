/*
 * Lets implementers receive LevelProgress updates through a single UpdateLevelProgress callback.
 */
using UnityEngine;

public interface ILevelSegmentProgress
{
	void UpdateLevelProgress(LevelProgress levelProgress);
}
