/*
 * Moves the parent object back and forth between the positions of two sibling transforms. Start
 * takes the first two siblings of this object, in hierarchy order, as endpoints. FixedUpdate then
 * advances curTime and calls Move, which lerps the parent along X and/or Y, as toggleAxis chooses,
 * by curTime * movementSpeed / journeyLength. At the end the endpoints swap and the timers reset,
 * so the next trip runs backwards, with an optional wait of ReachedDestinationDelay.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour {

	public bool showAdjustments;
	public bool willDelayOnDestinationReach;
	public float movementSpeed;
	public float ReachedDestinationDelay;

	private float counter;
	private float curTime;
	private float journeyLength;

	/// <summary>
	/// Holds the current start and end of a trip, and the two entries swap after every completed
	/// trip.
	/// </summary>
	private Vector3[] positions = new Vector3[2];
	/// <summary>
	/// Index 0 enables X movement and index 1 enables Y, and with both false the platform does not
	/// move.
	/// </summary>
	public bool[] toggleAxis = new bool[2];

	void Start()
	{
		var transforms = transform.parent.GetComponentsInChildren<Transform>();

		int index = 0;

		for(int i =0; i < transforms.Length; i++ )
		{
			if(transforms[i] != transform)
			{
				if(transforms[i].parent == transform.parent && index < positions.Length)
				{
					positions[index] = transforms[i].position;
					index++;
				}
			} 
		}

		// Used by the first Move call, and each Move then recomputes it from the enabled axes for
		// the following frame.
		journeyLength = Vector3.Distance(positions[0], positions[1]);
		
        // Builds outside the editor never show the tuning GUI.
        if(Application.isEditor == false)
        {
            showAdjustments = false;
        }	
	}

	void Move()
	{
		// For example, curTime 1, speed 2 and length 4 give fracJourney 0.5, which is halfway.
		var distCover = curTime * movementSpeed;

		var fracJourney = distCover / journeyLength;

        Vector3 from;
        Vector3 to;

        // A disabled axis takes the parent's current coordinate at both ends, so the lerp leaves
        // that axis where it is.
        if(toggleAxis[0])
        {
            from = new Vector3(positions[0].x, transform.parent.position.y, transform.parent.position.z);
            to = new Vector3(positions[1].x, transform.parent.position.y, transform.parent.position.z);
        }
		else
        {
            from = new Vector3(transform.parent.position.x, transform.parent.position.y, transform.parent.position.z);
            to = new Vector3(transform.parent.position.x, transform.parent.position.y, transform.parent.position.z);
        }

        if (toggleAxis[1])
        {
            from = new Vector3(from.x, positions[0].y, transform.parent.position.z);
            to = new Vector3(to.x, positions[1].y, transform.parent.position.z);
            journeyLength = Vector3.Distance(from, to);
        }
        else
        {
            from= new Vector3(from.x, transform.parent.position.y, transform.parent.position.z);
            to = new Vector3(to.x, transform.parent.position.y, transform.parent.position.z);
            journeyLength = Vector3.Distance(from, to);
        }

        // Lerp clamps t at 1, so a frame that overshoots lands exactly on the end point.
        transform.parent.position = Vector3.Lerp(from, to, fracJourney);
            
        // Swapping the endpoints and zeroing curTime starts the reverse trip, and zeroing counter
        // restarts the wait at the end.
        if (fracJourney >= 1)
        {
            var temp = positions[0];
            positions[0] = positions[1];
            positions[1] = temp;
            

            curTime = 0;
            counter = 0;
        }
    }
    void FixedUpdate()
	{
        if (toggleAxis[0] || toggleAxis[1])
        {
            // Waits ReachedDestinationDelay seconds at each end before moving again, if Stop at End
            // is set.
            if (counter > ReachedDestinationDelay || !willDelayOnDestinationReach)
            {
                Move();
                // curTime advances after Move, so the first frame of each trip uses fraction 0.
                curTime += Time.deltaTime;
            }
            else
            {
                counter += Time.deltaTime;
            }
        }
        else
        {
            // The counter keeps running while no axis is enabled, so turning an axis on later can
            // skip the end wait.
            counter += Time.deltaTime;
        }
    }

    public void OnGUI()
    {
        if(showAdjustments)
        {
            willDelayOnDestinationReach = GUI.Toggle( new Rect ( 45, 100, 130, 30 ), willDelayOnDestinationReach, "Stop at End" );

            // The delay slider covers 0 to 5 seconds, and the speed slider below covers 0 to 21,
            // rounded to two decimals.
            ReachedDestinationDelay = GUI.VerticalScrollbar(
            new Rect( 45, 120, 30, 100 ), // Position.
            ReachedDestinationDelay, // Slider value.
            0.1f, // Thumb size.
            5f, // Biggest value.
            0 // Smallest value.
            );
        
        
            GUI.Label( new Rect ( 10, 100, 100, 20 ), "" + movementSpeed );
            movementSpeed = GUI.VerticalScrollbar(
                new Rect( 10, 120, 30, 100 ), // Position.
                movementSpeed, // Slider value.
                1f, // Thumb size.
                21f, // Biggest value.
                0 // Smallest value.
                );

            movementSpeed = (float) System.Math.Round( movementSpeed, 2 );

            toggleAxis[0] = GUI.Toggle( new Rect ( 10, 230, 30, 30 ), toggleAxis[0], "X" );
            toggleAxis[1] = GUI.Toggle( new Rect ( 45, 230, 30, 30 ), toggleAxis[1], "y" );
        }
    }
}
