/*
 * Drives an in-game music state group through an AudioManager on the same GameObject, and keeps
 * its own record of the current MusicState so that a repeated request for the same state is
 * refused. Each Request method checks AllowTransition, records the new state and then sends the
 * matching state name to the InGame group. RequestDefault does the same for whatever
 * SetDefaultMusicState last stored. Starting and stopping music posts events, and musicPlaying is
 * only updated when AudioManager reports those events back through onTriggerEvent. Stingers post
 * triggers directly and leave the recorded state untouched.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	#region Music Events
	
	/// <summary>
	/// These event names are also compared in HandleTriggerEvent, so the strings posted and the
	/// strings expected back must stay identical.
	/// </summary>
	private const string EVENT_START_MUSIC = "Play_In_Game_Music";
	private const string EVENT_STOP_MUSIC = "Stop_In_Game_Music";
	
	#endregion 

	#region Music States

	/// <summary>
	/// All state changes go to this single group, and each value is passed unchanged to
	/// AudioManager.SetState.
	/// </summary>
	private const string STATEGROUP_MUSIC = "InGame";
	private const string STATE_MUSIC_NOMUSIC = "None";
	private const string STATE_MUSIC_MENU = "Menu";
	private const string STATE_MUSIC_INTRO = "IntroScene";
	private const string STATE_MUSIC_TUTORIAL = "Explore_02";
	private const string STATE_MUSIC_EXPLORE = "Explore_01";
	private const string STATE_MUSIC_ATTACK = "Attack";
	private const string STATE_MUSIC_SCORE_SUSPENSE = "ScoreSuspence";
	private const string STATE_MUSIC_SCORE_GOOD = "GoodScore";
	private const string STATE_MUSIC_SCORE_AWESOME = "AwesomeScore";
	private const string STATE_MUSIC_SCORE_PERFECT = "PerfectScore";
	
	/// <summary>
	/// Request maps each member to its own method; a value outside these ten reaches the error
	/// branch there.
	/// </summary>
	public enum MusicState{
		NoMusic,
		Menu,
		Intro,
		Tutorial,
		Explore,
		Attack,
		ScoreSuspence,
		ScoreGood,
		ScoreAwesome,
		ScorePerfect
	}
	
	#endregion
	
	#region Music Triggers
	
	// Stingers
	private const string TRIGGER_MUSIC_SCORE_GOOD = "GoodScore";
	/// <summary>
	/// TRIGGER_MUSIC_SCORE_GOOD and TRIGGER_MUSIC_SCORE_AWESOME hold the same text as the matching
	/// STATE_ constants and also serve as state values in RequestScoreGood, RequestScoreAwesome and
	/// RequestDefault. Editing them changes both the stinger and the state.
	/// </summary>
	private const string TRIGGER_MUSIC_SCORE_AWESOME = "AwesomeScore";
	private const string TRIGGER_MUSIC_LEVEL_COMPLETED = "LevelCompleted";
	private const string TRIGGER_MUSIC_LOVE_STRINGER = "LoveStinger";

	#endregion

	/// <summary>
	/// Because this is false, every DEBUG_ENABLED branch is skipped and none of the APPROVED or
	/// DENIED logs appear.
	/// </summary>
	private readonly bool DEBUG_ENABLED = false;
	
	
	#region Internal Variables

	private AudioManager audioManager;

	/// <summary>
	/// Set only by HandleTriggerEvent, so it lags behind StartMusic and StopMusic until
	/// AudioManager raises onTriggerEvent for the posted event.
	/// </summary>
	private bool musicPlaying;

	#endregion
	
	#region Properties

	/// <summary>
	/// This is the last state this component sent, changed only by the Request methods and
	/// RequestDefault. It is not read back from AudioManager.
	/// </summary>
	public MusicState state{
		get;
		private set;
	}
	
	/// <summary>
	/// The target of RequestDefault; it starts as NoMusic and changes only through
	/// SetDefaultMusicState.
	/// </summary>
	public MusicState currentDefaultState{
		get;
		private set;
	}
	
	#endregion
	
	#region Public Methods - Initalizing

	void Awake () {
		state = MusicState.NoMusic;
		currentDefaultState = MusicState.NoMusic;
		
		// An AudioManager is required on the same GameObject; without one the subscription below
		// throws.
		audioManager = gameObject.GetComponent<AudioManager>();
		// The subscription comes before StartMusic so that a report raised during that call still
		// reaches HandleTriggerEvent.
		audioManager.onTriggerEvent += HandleTriggerEvent;
		
		// Make sure the music starts playing but the state doesn't matter yet
		StartMusic ();
	}
	
	void Start(){
	}
	
	#endregion
	
	#region Public Methods - Wwise Event Triggers

	public void StartMusic(){
		// Because musicPlaying only flips when AudioManager reports the event back, any call made
		// before that report is not refused and posts the start event again.
		if (musicPlaying) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] StartMusic() - DENIED"); }
			return;
		}

		if (DEBUG_ENABLED) {
			Debug.LogFormat ("[MusicManager] StartMusic() - APPROVED");
		}

		audioManager.TriggerEvent ( EVENT_START_MUSIC );
	}

	public void StopMusic(){
		if (!musicPlaying) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] StopMusic() - DENIED"); }
			return;
		}

		if (DEBUG_ENABLED) {
			Debug.LogFormat ("[MusicManager] StopMusic() - APPROVED");
		}

		audioManager.TriggerEvent ( EVENT_STOP_MUSIC);
	}

	#endregion
	
	#region Public Methods - Wwise State Group Triggers
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void Request( MusicState newState ){
		// State transitions are based on the Cluster: The rules for the Transitions are in place.
		// Requests are thus based on the clusters.
		if (newState == MusicState.NoMusic) {
			RequestNoMusic();
		} else if(newState == MusicState.Menu){
			RequestMenu();
		} else if(newState == MusicState.Intro){
			RequestIntro();
		} else if(newState == MusicState.Tutorial){
			RequestTutorial();
		} else if(newState == MusicState.Explore){
			RequestExplore();
		} else if(newState == MusicState.Attack){
			RequestAttack();
		} else if(newState == MusicState.ScoreSuspence){
			RequestScoreSuspense();
		} else if(newState == MusicState.ScoreGood){
			RequestScoreGood();
		} else if(newState == MusicState.ScoreAwesome){
			RequestScoreAwesome();
		} else if(newState == MusicState.ScorePerfect){
			RequestScorePerfect();
		} else {
			// Reached only for a value cast into MusicState that names none of its members.
			Debug.LogErrorFormat("[MusicManager] Unknown MusicState: {0}", newState);
		}
	}
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestNoMusic(){
		// The check runs against the recorded state only, so asking for the state already recorded
		// is refused with no call to AudioManager.
		if (!AllowTransition (this.state, MusicState.NoMusic)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestNoMusic() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestNoMusic() - APPROVED");
		}
		
		this.state = MusicState.NoMusic;
		audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_NOMUSIC);
	}
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestMenu(){
		if (!AllowTransition (this.state, MusicState.Menu)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestMenu() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestMenu() - APPROVED");
		}
		
		this.state = MusicState.Menu;
		audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_MENU);
	}
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestIntro(){
		if (!AllowTransition (this.state, MusicState.Intro)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestIntro() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestIntro() - APPROVED");
		}
		
		this.state = MusicState.Intro;
		audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_INTRO);
	}
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestTutorial(){
		if (!AllowTransition (this.state, MusicState.Tutorial)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestTutorial() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestTutorial() - APPROVED");
		}
		
		this.state = MusicState.Tutorial;
		audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_TUTORIAL);
	}
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestExplore(){
		if (!AllowTransition (this.state, MusicState.Explore)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestExplore() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestExplore() - APPROVED");
		}
		
		this.state = MusicState.Explore;
		audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_EXPLORE);
	}
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestAttack(){
		if (!AllowTransition (this.state, MusicState.Attack)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestAttack() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestAttack() - APPROVED");
		}
		
		this.state = MusicState.Attack;
		audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_ATTACK);
	}
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestScoreSuspense(){
		if (!AllowTransition (this.state, MusicState.ScoreSuspence)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestScoreSuspense() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestScoreSuspense() - APPROVED");
		}
		
		this.state = MusicState.ScoreSuspence;
		audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_SCORE_SUSPENSE);
	}
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestScoreGood(){
		if (!AllowTransition (this.state, MusicState.ScoreGood)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestScoreGood() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestScoreGood() - APPROVED");
		}
		
		this.state = MusicState.ScoreGood;
		audioManager.SetState (STATEGROUP_MUSIC, TRIGGER_MUSIC_SCORE_GOOD);
	}
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestScoreAwesome(){
		if (!AllowTransition (this.state, MusicState.ScoreAwesome)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestScoreAwesome() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestScoreAwesome() - APPROVED");
		}
		
		this.state = MusicState.ScoreAwesome;
		audioManager.SetState (STATEGROUP_MUSIC, TRIGGER_MUSIC_SCORE_AWESOME);
	}
	
	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestScorePerfect(){
		if (!AllowTransition (this.state, MusicState.ScorePerfect)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestScorePerfect() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestScorePerfect() - APPROVED");
		}
		
		this.state = MusicState.ScorePerfect;
		audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_SCORE_PERFECT);
	}

	/// <summary>
	/// Everything will remain within the current beatmap BPM/Beat/Bar grid!
	/// </summary>
	public void RequestDefault(){
		// Example: with state Attack and default Explore, this sets Explore. With state and
		// default both NoMusic, as right after Awake, nothing happens.
		if (!AllowTransition (this.state, currentDefaultState)) {
			if(DEBUG_ENABLED){ Debug.LogFormat("[MusicManager] RequestDefault() - DENIED"); }
			return;
		}
		
		if (DEBUG_ENABLED) {
			Debug.LogFormat("[MusicManager] RequestDefault() - APPROVED");
		}
		
		this.state = currentDefaultState;

		// Only one of these checks matches, since state holds one member. ScoreGood and
		// ScoreAwesome send the TRIGGER_ constants as their state values, just as RequestScoreGood
		// and RequestScoreAwesome do.
		if (state == MusicState.NoMusic) {
			audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_NOMUSIC);
		}
		if (state == MusicState.Menu) {
			audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_MENU);
		}
		if (state == MusicState.Intro) {
			audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_INTRO);
		}
		if (state == MusicState.Tutorial) {
			audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_TUTORIAL);
		}
		if (state == MusicState.Explore) {
			audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_EXPLORE);
		}
		if (state == MusicState.Attack) {
			audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_ATTACK);
		}
		if (state == MusicState.ScoreSuspence) {
			audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_SCORE_SUSPENSE);
		}
		if (state == MusicState.ScoreGood) {
			audioManager.SetState (STATEGROUP_MUSIC, TRIGGER_MUSIC_SCORE_GOOD);
		}
		if (state == MusicState.ScoreAwesome) {
			audioManager.SetState (STATEGROUP_MUSIC, TRIGGER_MUSIC_SCORE_AWESOME);
		}
		if (state == MusicState.ScorePerfect) {
			audioManager.SetState (STATEGROUP_MUSIC, STATE_MUSIC_SCORE_PERFECT);
		}
	}
	
	#endregion
	
	#region Public Methods - Wwise Stingers

	public void TriggerStingerScoreGood(){
		if (DEBUG_ENABLED) {
			Debug.LogFormat ("[MusicManager] TriggerStingerScoreGood()");
		}
		// Stingers skip AllowTransition and leave state unchanged, so they can fire repeatedly and
		// on top of any music state.
		audioManager.PostTrigger (TRIGGER_MUSIC_SCORE_GOOD);
	}
	
	public void TriggerStingerScoreAwesome(){
		if (DEBUG_ENABLED) {
			Debug.LogFormat ("[MusicManager] TriggerStingerScoreAwesome()");
		}
		audioManager.PostTrigger (TRIGGER_MUSIC_SCORE_AWESOME);
	}
	
	public void TriggerStingerLevelComplete(){
		if (DEBUG_ENABLED) {
			Debug.LogFormat ("[MusicManager] TriggerStingerLevelComplete()");
		}
		audioManager.PostTrigger (TRIGGER_MUSIC_LEVEL_COMPLETED);
	}
	
	public void TriggerStingerLove(){
		if (DEBUG_ENABLED) {
			Debug.LogFormat ("[MusicManager] TriggerStingerLove()");
		}
		audioManager.PostTrigger (TRIGGER_MUSIC_LOVE_STRINGER);
	}
	
	#endregion
	
	#region Public Methods - Misc

	public void SetDefaultMusicState( MusicState defaultState ){
		if (DEBUG_ENABLED) {
			Debug.LogFormat ("[MusicManager] SetDefaultMusicState({0})", defaultState);
		}
		
		// This only records the default, and the music keeps its current state until
		// RequestDefault is called.
		currentDefaultState = defaultState;
	}
	
	#endregion
	
	
	#region Private Methods
	
	void HandleTriggerEvent (string eventName, GameObject soundEmitter) {
		// Events other than the start and stop events leave musicPlaying as it is, and
		// soundEmitter is not used.
		if (eventName == EVENT_START_MUSIC) {
			if (DEBUG_ENABLED) {
				Debug.LogFormat ("[MusicManager] Music started playing");
			}
			musicPlaying = true;
		}

		if (eventName == EVENT_STOP_MUSIC) {
			if (DEBUG_ENABLED) {
				Debug.LogFormat ("[MusicManager] Music stopped playing");
			}
			musicPlaying = false;
		}
	}
	
	private bool AllowTransition(MusicState currentState, MusicState newState){
		// Re-triggering the current state is never allowed
		if (currentState == newState) {
			return false;
		}

		return true;
	}

	#endregion
}
