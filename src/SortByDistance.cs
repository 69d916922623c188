using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders components by their distance from a transform, nearest first when ascending.
/// </summary>
public class SortByDistance<T> : IComparer<T> where T : Component
{
    private Transform origin;
    private bool ascending;

    public SortByDistance(Transform origin, bool ascending)
    {
        this.origin = origin;
        this.ascending = ascending;
    }

    public int Compare(T a, T b)
    {
        float distanceA = Vector3.Distance(origin.position, a.transform.position);
        float distanceB = Vector3.Distance(origin.position, b.transform.position);
        return ascending ? distanceA.CompareTo(distanceB) : distanceB.CompareTo(distanceA);
    }
}
