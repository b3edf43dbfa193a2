/*
 * Polls a fixed web address from a coroutine and keeps the result in static flags read by
 * HasConnection and HasConnectionHard. The single instance is found by the GameObject name
 * "NetworkStatus" or created from the Resources prefab of that name. It survives scene loads and
 * starts the polling loop in Start. When the result flips, each listener of the matching event is
 * started as its own coroutine on the instance.
 */
using UnityEngine; 
using System.Collections;

public class NetworkStatus : MonoBehaviour {
	
	public delegate IEnumerator connectionLost();
	public delegate IEnumerator connectionRecovered();
	public event connectionLost connectionLostEvent;
	public event connectionRecovered connectionRecoveredEvent;
	
	private static bool networkConnected = false;
	private static bool prevNetworkConnected = false;
	private const float MAX_TIME_PING = 5.0f;
	private const float MIN_INTERVAL_HARD_CHECK = 10.0f;
	private const float MAX_INTERVAL_HARD_CHECK = 20.0f;
	private static float timeNextCheck = 0;
	
	public bool HasConnection
	{
		get{ return networkConnected; }
	}
	
	public static bool HasConnectionHard()
	{
		return networkConnected;
	}

	private static NetworkStatus instance = null;
	
	public static NetworkStatus Instance
	{ 
		get
		{
			if(instance == null)
			{
				GameObject networkStatusObject = GameObject.Find("NetworkStatus");
				instance = (networkStatusObject!=null)?networkStatusObject.GetComponent<NetworkStatus>() : ((GameObject)Object.Instantiate(Resources.Load("NetworkStatus"))).GetComponent<NetworkStatus>();
			}
			return instance;
		}
	}

	public void OnEnable()
	{
	}

	public void OnDisable()
	{
	}

	public void OnDestroy()
	{
	}

	public void OnApplicationPause() 
	{
		// Moving the next-check time to now ends the current wait in CheckConnection, so a poll
		// runs as soon as the loop resumes.
		timeNextCheck= Time.realtimeSinceStartup;
	}

	private IEnumerator CheckConnection() {
		
		while(true)
		{

			var www  = new WWW ("http://www.google.com");
			float timeLimit= Time.realtimeSinceStartup + MAX_TIME_PING;
			while( !www.isDone ) 
			{
				if (Time.realtimeSinceStartup > timeLimit)
				{
					networkConnected= false;
					break;
				}
				yield return null;
			}
			
			// Connected only if the request finished within MAX_TIME_PING (5 s) and reported no
			// error. After a timeout the deadline has passed, so this evaluates to false.
			networkConnected= Time.realtimeSinceStartup <= timeLimit && www != null && (www.error == null || www.error.Length <= 0);

			if (prevNetworkConnected != networkConnected)
			{
				prevNetworkConnected= networkConnected;
				// Only the Instance getter sets the static field, so notifications are sent only
				// after Instance has been read.
				if (instance != null)
				{
					if(prevNetworkConnected)
					{
						instance.connectionRecoveryMethod();
					}
					else
					{
						instance.connectionLostMethod();
					}
				}
			}

			// The next request starts right after this wait. A deadline set from the previous
			// round spaces requests 20 s apart while connected and 10 s apart while disconnected.
			while(Time.realtimeSinceStartup < timeNextCheck)
			{
				yield return null;
			}

			timeNextCheck= Time.realtimeSinceStartup + (networkConnected? MAX_INTERVAL_HARD_CHECK: MIN_INTERVAL_HARD_CHECK);
		}
	}
	
	// Use this for initialization
	public void Awake () {
		
		DontDestroyOnLoad(gameObject);
		
		timeNextCheck= Time.realtimeSinceStartup;
	}

	public void Start () 
	{
		StartCoroutine(CheckConnection());
	}
	
	// Update is called once per frame
	public void Update () 
	{
		
	}
	
	private void connectionLostMethod() {
		if(connectionLostEvent != null){
			foreach(connectionLost listener in connectionLostEvent.GetInvocationList())
				StartCoroutine(listener());
		}
	}
	
	private void connectionRecoveryMethod() {
		if(connectionRecoveredEvent != null){
			foreach(connectionRecovered listener in connectionRecoveredEvent.GetInvocationList())
				StartCoroutine(listener());
		}
	}
}
