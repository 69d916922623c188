/*
 * Moves the game between scenes by first switching to the loading scene and then, in a coroutine,
 * waiting 1.75 seconds and loading the target scene asynchronously. Every public load method
 * funnels into LoadingCoroutine, and the loading flag it raises turns later requests into no-ops
 * until the asynchronous load is done. Game scenes are addressed by a game index offset from
 * SCENE_FIRST_GAME_SCENE, and the static helpers convert between that and the build index.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;

public class GameController : MonoBehaviour {
	public static readonly int SCENE_SPLASH = 0;
	public static readonly int SCENE_MENU = 1;
	public static readonly int SCENE_LOADING = 2;
	public static readonly int SCENE_STORY = 3;
	public static readonly int SCENE_TUTORIAL = 4;
	/// <summary>
	/// Game scenes occupy build indices 5 through 9, from SCENE_FIRST_GAME_SCENE up to
	/// SCENE_FIRST_GAME_SCENE + GAME_SCENE_COUNT - 1, so game index 0 is build index 5.
	/// </summary>
	public static readonly int SCENE_FIRST_GAME_SCENE = 5;
	public static readonly int GAME_SCENE_COUNT = 5;

	public bool loading{ get; private set; }

	public float progress{ get; private set; }

	public System.Action<int> onLoadLevelBegin;
	public System.Action<int> onLoadLevelFinish;

	private AsyncOperation loadingAsync;

	void Awake(){
		loading = false;
		progress = 0.0f;
	}

	public void ReloadCurrentScene( float delay ){
		// Invoke finds the method by its name string, so renaming the parameterless overload
		// breaks this delayed call without any compile error.
		Invoke ("ReloadCurrentScene", delay);
	}

	public void ReloadCurrentScene(){
		if (!loading) {
			LoadLoadingScene ();

			StartCoroutine (LoadingCoroutine (Application.loadedLevel ));
		}
	}

	public void LoadSplashScene( float delay ){
		Invoke ("LoadSplashScene", delay);
	}

	public void LoadSplashScene(){
		if (!loading) {
			LoadLoadingScene ();

			StartCoroutine (LoadingCoroutine (SCENE_SPLASH));
		}
	}

	public void LoadMenuScene( float delay ){
		Invoke ("LoadMenuScene", delay);
	}

	public void LoadMenuScene(){
		if (!loading) {
			
			// The first-launch flag is written and saved only when no load is already running, and
			// before the loading scene replaces the current one.
			DataManager dataManager = Toolbox.FindRequiredComponent<DataManager> ();

			// Save the fact that the application has been launched by the user at least once
			dataManager.gameProgress.firstTimeLaunchingApplication = false;
			dataManager.SaveGameProgress ();

			LoadLoadingScene ();

			StartCoroutine (LoadingCoroutine (SCENE_MENU));
		}
	}

	public void LoadTutorialScene( float delay ){
		Invoke ("LoadTutorialScene", delay);
	}

	public void LoadTutorialScene(){
		if (!loading) {
			LoadLoadingScene ();

			StartCoroutine ( LoadingCoroutine(SCENE_TUTORIAL) );
		}
	}

	public void LoadStoryScene( float delay ){
		Invoke ("LoadStoryScene", delay);
	}

	public void LoadStoryScene(){
		if (!loading) {
			LoadLoadingScene ();

			StartCoroutine ( LoadingCoroutine(SCENE_STORY) );
		}
	}

	public void LoadGameScene( int gameSceneIndex, float delay ){
		// A coroutine is used here because Invoke cannot pass the scene index argument.
		StartCoroutine (DelayedLoadGameSceneCoroutine (gameSceneIndex, delay));
	}

	private IEnumerator DelayedLoadGameSceneCoroutine( int gameSceneIndex, float delay ){

		yield return new WaitForSeconds (delay);
		LoadGameScene(gameSceneIndex);
	}

	public void LoadGameScene( int gameSceneIndex ){
		// Sanity check
		if (!IsGameScene(gameSceneIndex) && !IsTutorialScene(gameSceneIndex)) {
			Debug.LogErrorFormat ("[GameController] Invalid game scene index: {0}", gameSceneIndex);
		}

		if (!loading) {
			LoadLoadingScene ();
			
			// The tutorial's game index -1 becomes 5 + (-1) = 4, which is SCENE_TUTORIAL; game
			// index 2 becomes build index 7.
			int globalSceneIndex = GameSceneToGlobalIndex (gameSceneIndex);
			StartCoroutine ( LoadingCoroutine(globalSceneIndex) );
		}
	}

	public void LoadNextGameSceneOrMenu(float delay){
		Invoke ("LoadNextGameSceneOrMenu", delay);
	}

	public void LoadNextGameSceneOrMenu(){
		// Let's see if we can load the next game scene
		int gameSceneIndex = GlobalToGameSceneIndex (Application.loadedLevel);
		int nextGameSceneIndex = gameSceneIndex + 1;

		// Should we start off with the tutorial first?
		bool startWithTutorial = Toolbox.FindRequiredComponent<DataManager>().gameProgress.firstTimePlaying;

		// From the tutorial (build 4, game index -1) the next index is 0, a game scene, so
		// first-time players go to the story scene and others to game index 0. From the last game
		// scene (build 9, game index 4) the next index 5 is out of range and the menu loads.
		if (IsGameScene (nextGameSceneIndex)) {
			if (IsTutorialScene (gameSceneIndex) && startWithTutorial) {
				LoadStoryScene ();
			} else {
				LoadGameScene (nextGameSceneIndex);
			}
		} else {
			LoadMenuScene ();
		}
	}

	public void Quit(){
		Application.Quit ();
	}

	/// <summary>
	/// The loading flag is raised before the 1.75 second wait, so a second load request made
	/// during that wait is refused by the !loading guard.
	/// </summary>
	IEnumerator LoadingCoroutine( int globalSceneIndex ){
		loading = true;
		Toolbox.FindRequiredComponent<TimeManager>().ResumeGame();
		
		yield return new WaitForSeconds(1.75f);
		
		
		Debug.LogFormat ("Loading scene: {0}... (Game Scene Index: {1})", globalSceneIndex, GlobalToGameSceneIndex(globalSceneIndex));
		
		if (onLoadLevelBegin != null) {
			onLoadLevelBegin (globalSceneIndex);
		}
		
		// Callers read progress while loading is true; it is reset to false when isDone, but
		// progress keeps the last reported value rather than reaching 1.
		loadingAsync = Application.LoadLevelAsync (globalSceneIndex);
		while (!loadingAsync.isDone) {
			progress = loadingAsync.progress;
			yield return null;
		}
		
		loading = false;
		
		Toolbox.FindRequiredComponent<TimeManager>().ResumeGame();
		
		if (onLoadLevelFinish != null) {
			onLoadLevelFinish (globalSceneIndex);
		}
		
		Debug.LogFormat ("Finished loading scene: {0}", globalSceneIndex);
	}

	private void LoadLoadingScene(){
		// LoadingCoroutine runs on this component, so it only continues past this scene switch if
		// this object is not destroyed by it.
		Application.LoadLevel (SCENE_LOADING);
	}

	public static int GameSceneToGlobalIndex( int gameSceneIndex ){
		return SCENE_FIRST_GAME_SCENE + gameSceneIndex;
	}

	public static int GlobalToGameSceneIndex( int globalSceneIndex ){
		return globalSceneIndex - SCENE_FIRST_GAME_SCENE;
	}

	public static bool IsGameScene( int gameSceneIndex ){
		int globalSceneIndex = SCENE_FIRST_GAME_SCENE + gameSceneIndex;
		// The argument is a game index, not a build index: 0 through 4 pass, and the tutorial's -1
		// fails.
		return globalSceneIndex >= SCENE_FIRST_GAME_SCENE && globalSceneIndex <= SCENE_FIRST_GAME_SCENE + GAME_SCENE_COUNT-1;
	}

	public static bool IsTutorialScene( int gameSceneIndex ){
		// SCENE_TUTORIAL is 4 and SCENE_FIRST_GAME_SCENE is 5, so this is true only for game index
		// -1.
		return gameSceneIndex == GlobalToGameSceneIndex (GameController.SCENE_TUTORIAL);
	}
}
