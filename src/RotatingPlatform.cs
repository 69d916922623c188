/*
 * Spins the object around the Z axis every frame at rotationSpeed * 10 degrees per second, and
 * negative speeds turn it the other way. In the editor, OnGUI can show a slider from -20 to 20 for
 * tuning it live.
 */
using UnityEngine;

public class RotatingPlatform : MonoBehaviour 
{

    public bool showAdjustments;
    public float rotationSpeed;

    public void Rotate()
    {
        transform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime * 10);
    }

    void Awake()
    {
       // Builds outside the editor never show the tuning GUI.
       if(Application.isEditor == false)
        {
            showAdjustments = false;
        }
        
    }

    void Update()
    {
        Rotate();
    }

    public void OnGUI()
    {
        if (showAdjustments)
        {

            GUI.Label(new Rect(10, 100, 100, 20), "" + rotationSpeed);
            rotationSpeed = GUI.VerticalScrollbar(
                new Rect(10, 120, 30, 100), // Position.
                rotationSpeed, // Slider value.
                1, // Thumb size.
                20, // Biggest value.
                -20 // Smallest value.
                );

            rotationSpeed = (float)System.Math.Round(rotationSpeed, 2);
        }
    }
}
