/*
 * Slides the object back and forth along its own right axis, reversing when it gets farther than
 * maxDistance from its starting position.
 */
using System;
using UnityEngine;

public class SideToSide : MonoBehaviour
{
	[Range(0.01f, 0.1f)]
	public float speed;

	[Range(0.01f, 0.1f)]
	public float maxDistance;

	private Vector3 originPosition;

	public bool isStartingRight = true;

	private bool isGoingRight = true;

	private void Start()
	{
		this.isGoingRight = this.isStartingRight;
		this.originPosition = base.transform.position;
	}

	private void Update()
	{
		// With speed 0.05 and maxDistance 0.1, each leg out from the origin lasts about 2 seconds.
		base.transform.position += base.transform.right * this.speed * Time.deltaTime * (this.isGoingRight ? 1f : -1f);
		if (Vector3.Distance(base.transform.position, this.originPosition) > this.maxDistance)
		{
			this.isGoingRight = !this.isGoingRight;
		}
	}
}
