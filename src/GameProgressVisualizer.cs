/*
 * Takes the progress object from the DataManager at Start, then shows its full text dump as an
 * on-screen label on every GUI pass.
 */
using UnityEngine;

public class GameProgressVisualizer : MonoBehaviour {

    private GameProgress gameProgress;

	// Use this for initialization
	void Start () {
        DataManager dataManager = Toolbox.FindComponent<DataManager>();
        gameProgress = dataManager.gameProgress;
	}

    void OnGUI() {
        GUILayout.Label(gameProgress.ToString());
    }
}
