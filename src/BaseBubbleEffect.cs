/*
 * Shows a UI image that follows a tracked world object on screen, fades it out linearly, then
 * destroys itself. Awake captures the starting alpha and the countdown, and each Update
 * repositions the image, lowers alpha and calls Die once fadeOutTime has run out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseBubbleEffect : MonoBehaviour
{
	[SerializeField]
	protected float offSetX;

	[SerializeField]
	protected float offSetY;

	[SerializeField]
	[Range(0f, 10f)]
	protected float fadeOutTime;

	[SerializeField]
	protected Image image;

	[SerializeField]
	protected RectTransform imageGroup;

	protected float initialAlpha;

	protected float timeLeft;

	protected GameObject trackedObject;

	protected virtual void Awake()
	{
		this.initialAlpha = this.image.color.a;
		this.timeLeft = this.fadeOutTime;
	}

	protected virtual void Update()
	{
		this.UpdatePosition();
		// The alpha step per frame is initialAlpha * deltaTime / fadeOutTime; with initialAlpha = 1,
		// fadeOutTime = 2 and deltaTime = 0.02 it is 0.01. A fadeOutTime of 0 makes the step infinite.
		float fadeOutValue = this.fadeOutTime / Time.deltaTime;
		fadeOutValue = this.initialAlpha / fadeOutValue;
		this.image.color = new Color(this.image.color.r, this.image.color.g, this.image.color.b, this.image.color.a - fadeOutValue);
		this.timeLeft -= Time.deltaTime;
		// Alpha drops by initialAlpha in total over fadeOutTime, so it is near zero when the
		// countdown passes zero.
		if (this.timeLeft < 0f)
		{
			this.Die();
		}
	}

	public virtual void Track(GameObject trackedObject)
	{
		this.trackedObject = trackedObject;
	}

	public virtual void Die()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected virtual void UpdatePosition()
	{
		// Until Track supplies an object, the image group stays where it is; offsets are added in
		// world units before projecting through the main camera.
		if (this.trackedObject != null)
		{
			Vector3 position = this.trackedObject.transform.position;
			position.x += this.offSetX;
			position.y += this.offSetY;
			this.imageGroup.anchoredPosition = Camera.main.WorldToScreenPoint(position);
		}
	}
}
