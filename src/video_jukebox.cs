using System;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Advertisements;

[Serializable]
public class video_network_heyzap
{

	public string PublisherId = "YOUR_HEYZAP_PUBLISHER_ID";
	public bool use_network; 

	public delegate void video_finished();
	public video_finished on_video_finished;

	public delegate void video_failed();
	public video_failed on_video_failed;

	public delegate void video_started();
	public video_started on_video_started;

	private bool fetched;



	public bool heyzap_video_available = false;



	public void initialize()
	{
		//	init heyzap

		HeyzapAds.start(PublisherId, HeyzapAds.FLAG_NO_OPTIONS); // Replace with your Publisher ID.
		
		
		// The listener receives each ad state as a string; a click counts as a failure, and only a
		// complete result counts as a finished video.
		HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag){

			
			Debug.Log("heyzap adState "+adState+" - "+adTag);

			if( adState.Equals("show") && on_video_started != null )
			{
				on_video_started();
			}
			if( adState.Equals("hide") )
			{
			}
			if( adState.Equals("click") && on_video_failed != null )
			{
				on_video_failed();
			}
			if( adState.Equals("failed") && on_video_failed != null )
			{
				on_video_failed();
			}
			if( adState.Equals("available") )
			{
				heyzap_video_available = true;
			}
			if( adState.Equals("fetched_failed") )
			{
				// A failed fetch clears the flag so the next fetch retries.
				heyzap_video_available = false;
				fetched = false;
			}
			// Clearing fetched lets the next fetch call request a fresh ad.
			if( adState.Equals("incentivized_result_complete") )
			{
				if( on_video_finished != null ) on_video_finished();
				fetched = false;
			}
			if( adState.Equals("incentivized_result_incomplete") )
			{
				if( on_video_failed != null ) on_video_failed();
				fetched = false;
			}

		};
		HZIncentivizedAd.setDisplayListener(listener);
	}

	public bool available()
	{
		
		// Asks the SDK directly each time instead of trusting the value the listener last set.
		heyzap_video_available = HZIncentivizedAd.isAvailable("default");
		return heyzap_video_available;
	}

	public void show()
	{
		Debug.Log("HeyZap Show Video");

		// The started callback fires here and again on the "show" state, so handlers run twice for
		// one video.
		if( on_video_started != null ) on_video_started(); 
		HZIncentivizedAd.show("default");
	}

	public void fetch()
	{
		// Only one fetch is requested until a result or a failed fetch clears the flag.
		if ( fetched ) return;
		HZIncentivizedAd.fetch("default");
		fetched = true;
	}


}

[Serializable]
public class video_network_unityads
{


	#region public variables

	public bool showInfoLogs = false;
	public bool showDebugLogs = false;

	public delegate void video_finished();
	public video_finished on_video_finished;

	public delegate void video_failed();
	public video_failed on_video_failed;

	public delegate void video_started();
	/// <summary>
	/// This uses the video_failed delegate type; both take no arguments, so video_jukebox builds it
	/// with that type too.
	/// </summary>
	public video_failed on_video_started;


	private string GameID;
	#endregion

	#region private variables
	/// <summary>
	/// Static, so every instance shares the handlers from the last ShowAd call.
	/// </summary>
	private static System.Action _handleFinished = null;

	private static System.Action _handleSkipped = null;

	private static System.Action _handleFailed = null;

	private static System.Action _onContinue = null;
	#endregion


	/// <summary>
/// Game ID associated with iOS Unity Ads platform. A valid game ID is required to display ads.
/// </summary>
public string iosGameID = string.Empty;

	/// <summary>
	/// Game ID associated with the Android Unity Ads platform. A valid game ID is required to display ads.
	/// </summary>
	public string androidGameID = "YOUR_UNITY_ADS_GAME_ID";

	/// <summary>
	/// The app version. If left empty, Unity will choose a default.
	/// </summary>
	public string appVersion = "1.00";

	/// <summary>
	/// If enabled, Unity Ads test mode will be activated.
	/// Test mode allows Unity Ads to serve mock ads and transactions for test promotion placements that do not actually cost money.
	/// </summary>
	public bool enableTestMode = true;

	#region logging options 
	/// <summary>
	/// If enabled, warnings will be shown in the logs.
	/// The default is on.
	/// </summary>
	public bool showWarningLogs = true;

	/// <summary>
	/// If enabled, errors will be shown in the logs.
	/// The default is on.
	/// </summary>
	public bool showErrorLogs = true;
	#endregion




	public bool available()
	{
		return IsReady();
	}
	
	public void show()
	{
		Debug.Log("UnityAds Show Video");
		ShowAd();
	}
	
	/// <summary>
	/// Unity Ads loads ads by itself, so there is nothing to request here.
	/// </summary>
	public void fetch()
	{
	}


	public void initialize()
	{
		string gameId = null;
		
		
		
		// Only the Android ID is used; iosGameID is never read.
		gameId = androidGameID;
		
		if (!UnityEngine.Advertisements.Advertisement.isSupported) {
			Debug.LogWarning("Unity Ads is not supported on the current runtime platform.");
		} else if (Advertisement.isInitialized) {
			Debug.LogWarning("Unity Ads is already initialized.");
		} else if (string.IsNullOrEmpty(gameId)) {
			Debug.LogError("The game ID value is not set. A valid game ID is required to initialize Unity Ads.");
		} else {
			Advertisement.debugLevel = Advertisement.DebugLevel.NONE;
			
			if (showInfoLogs) Advertisement.debugLevel |= Advertisement.DebugLevel.INFO;
			if (showDebugLogs) Advertisement.debugLevel |= Advertisement.DebugLevel.DEBUG;
			if (showWarningLogs) Advertisement.debugLevel |= Advertisement.DebugLevel.WARNING;
			if (showErrorLogs) Advertisement.debugLevel |= Advertisement.DebugLevel.ERROR;
			
			// Test mode is honoured only in development builds.
			if (enableTestMode && !Debug.isDebugBuild) {
				Debug.LogWarning("Development Build must be enabled in Build Settings to enable test mode for Unity Ads.");
			}
			
			bool testMode = Debug.isDebugBuild && enableTestMode;
			
			Debug.Log(string.Format("Precheck done. Initializing Unity Ads for game ID {0} with test mode {1}...", gameId, testMode ? "enabled" : "disabled"));
			
			Advertisement.Initialize(gameId, testMode);
		}
	}


	#region accessors for set options

	public bool isShowing {
		get {
			return Advertisement.isShowing;
		}
	}

	public bool isSupported {
		get {
			return Advertisement.isSupported;
		}
	}

	public bool isInitialized {
		get {
			return Advertisement.isInitialized;
		}
	}

	#endregion

	#region public API

	/// <summary>
	/// Queries if an ad is ready to be shown for the default ad placement.
	/// </summary>
	/// <returns><c>true</c> if an ad is ready; otherwise, <c>false</c>.</returns>
	public bool IsReady() {
		return IsReady(null);
	}

	/// <summary>
	/// Queries if an ad is ready to be shown for the specific ad placement <paramref name="zoneID"/>.
	/// </summary>
	/// <returns><c>true</c> if an ad is ready; otherwise, <c>false</c>.</returns>
	/// <param name="zoneID">The ad placement zone ID.</param>
	public bool IsReady(string zoneID) {
		if (string.IsNullOrEmpty(zoneID)) {
			zoneID = null;
		}
		return Advertisement.isReady(zoneID);
	}
	
	/// <summary>
	/// Shows a Unity Ad for the default ad placement. An ad does not have to be ready to be shown. You can only display one ad at a time.
	/// </summary>
	public void ShowAd() {
		ShowAd(null, null, null, null, null);
	}

	/// <summary>
	/// Shows a Unity Ad for the specific ad placement <paramref name="zoneID"/>. An ad does not have to be ready to be shown. You can only display one ad at a time.
	/// </summary>
	/// <param name="zoneID">The ad placement zone ID.</param>
	public void ShowAd(string zoneID) {
		ShowAd(zoneID, null, null, null, null);
	}

	/// <summary>
	/// Shows a Unity Ad for the default ad placement. An ad does not have to be ready to be shown. You can only display one ad at a time.
	/// The <paramref name="handleFinished"/> method will be called afterwards, if the user watches the ad to the end.
	/// </summary>
	/// <param name="handleFinished">Callback that is invoked if the user watches the ad to the end.</param>
	public void ShowAd(string zoneID, System.Action handleFinished) {
		ShowAd(zoneID, handleFinished, null, null, null);
	}

	/// <summary>
	/// Shows a Unity Ad for the default ad placement. An ad does not have to be ready to be shown. You can only display one ad at a time.
	/// The <paramref name="handleFinished"/> method will be called afterwards, if the user watches the ad to the end.
	/// The <paramref name="handleSkipped"/> method will be called afterwards, if the user skips the advertisement.
	/// </summary>
	/// <param name="handleFinished">Callback that is invoked if the user watches the ad to the end.</param>
	/// <param name="handleSkipped">Callback that is invoked if the user skipped the ad.</param>
	public void ShowAd(string zoneID, System.Action handleFinished, System.Action handleSkipped) {
		ShowAd(zoneID, handleFinished, handleSkipped, null, null);
	}

	/// <summary>
	/// Shows a Unity Ad for the default ad placement. An ad does not have to be ready to be shown. You can only display one ad at a time.
	/// The <paramref name="handleFinished"/> method will be called afterwards, if the user watches the ad to the end.
	/// The <paramref name="handleSkipped"/> method will be called afterwards, if the user skips the advertisement.
	/// The <paramref name="handleFailed"/> method will be called afterwards, if showing the ad fails.
	/// </summary>
	/// <param name="handleFinished">Callback that is invoked if the user watches the ad to the end.</param>
	/// <param name="handleSkipped">Callback that is invoked if the user skipped the ad.</param>
	/// <param name="handleFailed">Callback that is invoked if showing the ad failed, e.g. due to a network error.</param>
	public void ShowAd(string zoneID, System.Action handleFinished, System.Action handleSkipped, System.Action handleFailed) {
		ShowAd(zoneID, handleFinished, handleSkipped, handleFailed, null);
	}

	/// <summary>
	/// Shows a Unity Ad for the default ad placement. An ad does not have to be ready to be shown. You can only display one ad at a time.
	/// The <paramref name="handleFinished"/> method will be called afterwards, if the user watches the ad to the end.
	/// The <paramref name="handleSkipped"/> method will be called afterwards, if the user skips the advertisement.
	/// The <paramref name="handleFailed"/> method will be called afterwards, if showing the ad fails.
	/// The <paramref name="onContinue"/> method will be called independently of how the ad was shown and always afterwards.
	/// </summary>
	/// <param name="handleFinished">Callback that is invoked if the user watches the ad to the end.</param>
	/// <param name="handleSkipped">Callback that is invoked if the user skipped the ad.</param>
	/// <param name="handleFailed">Callback that is invoked if showing the ad failed, e.g. due to a network error.</param>
	/// <param name="onContinue">Callback that is always invoked after the ad is closed.</param>
	public void ShowAd(string zoneID, System.Action handleFinished, System.Action handleSkipped, System.Action handleFailed, System.Action onContinue) {
		if (string.IsNullOrEmpty(zoneID)) {
			zoneID = null;
		}
		
		_handleFinished = handleFinished;
		_handleSkipped = handleSkipped;
		_handleFailed = handleFailed;
		_onContinue = onContinue;
		
		// Nothing is shown and no callback runs when the placement is not ready, so the caller
		// gets neither finished nor failed.
		if (Advertisement.isReady(zoneID)) {

			Debug.Log("Showing ad now...");
			
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;
			// Pauses the game while the ad plays.
			options.pause = true;
			
			// Fires before Advertisement.Show so the game is stopped before the ad appears.
			if( on_video_started != null ) on_video_started();
			Advertisement.Show(zoneID, options);
		} else {
			Debug.LogWarning(string.Format("Unable to show ad. The ad placement zone {0} is not ready.", object.ReferenceEquals(zoneID, null) ? "default" : zoneID));
		}
	}

	#endregion

	/// <summary>
	/// Skipped and failed both count as failures for the jukebox; _onContinue runs after every
	/// result.
	/// </summary>
	private void HandleShowResult(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			
			if (!object.ReferenceEquals(_handleFinished, null)) {
				_handleFinished();
			}
			if( on_video_finished != null ) on_video_finished();
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("The ad was skipped before reaching the end.");
			
			if (!object.ReferenceEquals(_handleSkipped, null)) {
				_handleSkipped();
			}
			if( on_video_failed != null ) on_video_failed();
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			
			if (!object.ReferenceEquals(_handleFailed, null)) {
				_handleFailed();
			}
			if( on_video_failed != null ) on_video_failed();
			break;
		}
		
		if (!object.ReferenceEquals(_onContinue, null)) {
			_onContinue();
		}
	}


}



public class video_jukebox : MonoBehaviour 
{
	public video_network_unityads unityads;
	public video_network_heyzap heyzap;

	public bool available_adc;
	public bool available_unityads;
	public bool available_heyzap;
	public bool available_chartboost;

	private int context;

	

	private int current_network;

	private GameObject caller;

	private int current_fetch;
	

	/// <summary>
	/// Each network is initialized before its callbacks are set, so an event raised during
	/// initialize reaches no handler.
	/// </summary>
	public void initialize()
	{
		heyzap.initialize();
		heyzap.on_video_started = new video_network_heyzap.video_started(on_video_started);
		heyzap.on_video_finished = new video_network_heyzap.video_finished(on_video_finished);
		heyzap.on_video_failed = new video_network_heyzap.video_failed(on_video_failed);

		unityads.initialize();
		unityads.on_video_started = new video_network_unityads.video_failed(on_video_started);
		unityads.on_video_finished = new video_network_unityads.video_finished(on_video_finished);
		unityads.on_video_failed = new video_network_unityads.video_failed(on_video_failed);

	}

	// Use this for initialization
	void Start () 
	{
		initialize();
	}

	public bool get_video_available()
	{
		return available_heyzap || available_unityads;
	}

	public void check_availability()
	{
		available_heyzap = heyzap.available();
		available_unityads = unityads.available();
		// Takes turns between the two networks, fetching for only one per call; cases 2 and 3 are
		// never reached because of the modulo 2.
		switch( current_fetch )
		{
		case 0:
			if ( !available_heyzap )heyzap.fetch();
			break;
		case 1:
			if ( !available_unityads ) unityads.fetch();
			break;
		case 2:
			break;
		case 3:
			break;
		}
		current_fetch++;
		current_fetch %= 2;
	}


	public void play_video( GameObject _caller,int _network=-1,int _context=0 )
	{
		caller = _caller;
		context = _context;

		check_availability();
		int network = 0;
		// An explicit network is used even when it has no ad, in which case nothing plays and no
		// callback fires.
		if ( _network != -1 ) network = _network;
		else
		{
			network = -1; // none availabe ?
			// Starting at current_network, takes the first network with an ad, so repeated plays
			// alternate when both have one; i runs to 4 but j is only ever 0 or 1.
			for( int i=0;i<4;i++ )
			{
				int j = ( i + current_network ) % 2;
				switch( j )
				{
				case 0:
					if ( available_heyzap ) network = j;
					break;
				case 1:
					if ( available_unityads ) network = j;
					break;
				case 2:
					break;
				case 3:
					break;
				}
				if ( network != -1 ) break;
			}
			current_network++;
			current_network %= 2;
		}

		switch( network )
		{
		case 0:
			Debug.Log("play heyzap : avl: "+available_heyzap.ToString());
			if ( available_heyzap )
			{
				heyzap.show();
				// Marked unavailable right away so a second call before the next check does not
				// reuse the same ad.
				available_heyzap =false;
			}
			break;
		case 1:
			Debug.Log("play unityads  : avl: "+available_unityads.ToString());
			if ( available_unityads )
			{
				unityads.show();
				available_unityads =false;
			}
			break;
		case 2:
			break;
		case 3:
			break;
		}
	}



	// Update is called once per frame
	void Update () 
	{
	
	}

	public void on_video_started()
	{
		// Freezes game time while the ad runs; finished and failed both set it back to 1.
		Time.timeScale = 0.0f;
		BroadcastMessage("music_stop");
		Debug.Log("VIDEO STARTED !!!");
	}

	public void on_video_finished()
	{
		Time.timeScale = 1.0f;
		BroadcastMessage("music_play");
		Debug.Log("VIDEO COMPLETED !!!");
		// The caller gets the context passed to play_video, so it can tell which reward the video
		// was for.
		if( caller != null ) caller.BroadcastMessage("video_completed",context);
	}
	public void on_video_failed()
	{
		Time.timeScale = 1.0f;
		BroadcastMessage("music_play");
		Debug.Log("VIDEO FAILED !!!");
		if( caller != null ) caller.BroadcastMessage("video_failed",context);
	}

}
