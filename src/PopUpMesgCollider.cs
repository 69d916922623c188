/*
 * Shows a message canvas when a Player enters. ShowPanel pauses time, enables the canvas, disables
 * input and hides the pause menu. hidePanel reverses each step and then destroys this object, so
 * the message appears once.
 */
using UnityEngine;


public class PopUpMesgCollider : MonoBehaviour
{

    public Canvas targetCanvas;

	void Start()
	{
		// The canvas starts disabled, and a missing one is only logged here.
		if(targetCanvas)
		{
			targetCanvas.enabled = false;				
		}else{
		
            Debug.Log("The prefab ColliderCanvasUp needs a canvas as a parameter");
		}		
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		var player = other.gameObject.GetComponent<Player>();
		
		if(player)
		{
			ShowPanel();		
		}		
	}
	
	public void ShowPanel()
	{
        Toolbox.FindRequiredComponent<TimeManager>().PauseGame();
		targetCanvas.enabled = true;
        Toolbox.FindRequiredComponent<InputController>().gameObject.SetActive(false);
        Toolbox.FindRequiredComponent<PauseMenuCanvas2>().Hide();
    }

	public void hidePanel()
	{
        Toolbox.FindRequiredComponent<TimeManager>().ResumeGame();
        targetCanvas.enabled = false;
        Toolbox.FindRequiredComponent<InputController>().gameObject.SetActive(true);
        Toolbox.FindRequiredComponent<PauseMenuCanvas2>().Show();
        Destroy(gameObject);
	}	
}
