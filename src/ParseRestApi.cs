/*
 * A Unity component that sends each Parse REST call as an HTTP request and passes the raw response
 * text to a ParseResult supplied by the caller. Awake stores the component in a static field that
 * Instance returns, so Awake must run before any caller uses Instance. Every request method
 * follows the same path. GetUrl builds the address from domain, apiVersion, a service segment, an
 * optional class and id, and an escaped query string. The key headers are added, the coroutine
 * polls until the request is done, and SetParseResult records the text. Callers start these
 * methods with StartCoroutine and read the ParseResult only after the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System;
using System.Text;

public class ParseRestApi : MonoBehaviour {

	public enum RequestTypes {GET,POST,PUT, DELETE}
	/// <summary>
	/// GetUrl lowercases the member name to form the path segment, so CLASSES, LOGIN and USERS
	/// become "classes", "login" and "users"; renaming a member changes the URL it produces.
	/// </summary>
	public enum ParseService {CLASSES,LOGIN,USERS}






	/************************************
	 * 
	 * 
	 * ParseRestApi Singleton
	 * 
	 * 
	 * ********************************* */


	private static ParseRestApi instance;
	
	public string domain = "https://api.parse.com";
	public string apiVersion = "1";
	/// <summary>
	/// applicationId and restApiKey go out as headers on every request below, while masterKey is
	/// sent only by the two-argument DeleteUser.
	/// </summary>
	public string applicationId = "YOUR_PARSE_APPLICATION_ID";
	public string masterKey = "YOUR_PARSE_MASTER_KEY";
	public string restApiKey = "YOUR_PARSE_REST_API_KEY";
	/// <summary>
	/// When true, each request logs its URL or body together with the raw response text once it
	/// completes.
	/// </summary>
	public bool debug = true;
	public readonly string dateFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";

	/// <summary>
	/// Starts false in Awake and changes only when one of the two network handlers at the end of
	/// this class runs past its wait.
	/// </summary>
	public bool ServiceAvailible{get;protected set;}
	
	/// <summary>
	/// If Awake has not yet run, this logs an error and still returns null, so any StartCoroutine
	/// call made through it fails; this is why the message asks for this script to run first.
	/// </summary>
	public static ParseRestApi Instance {get {
			if (instance != null){
				return instance;
			}else{
				Debug.LogError("ParseAPI script does not exist. Add this script to the scene and check script execution order so ParseAPI run first.");
				return instance;
			}
		}
	}
	
	public void Awake() {
		// Each Awake overwrites the static field, so with several instances in a scene, Instance
		// returns the one awakened last.
		instance = gameObject.GetComponent<ParseRestApi>();
		
		ServiceAvailible = false;
	}

	public void OnEnable() {

		// NetworkStatus.Instance must already exist when this component is enabled. Both handlers
		// are IEnumerator methods, so their bodies run only when whoever raises the events
		// advances the returned enumerator, for example with StartCoroutine.
		NetworkStatus.Instance.connectionRecoveredEvent += OnConnectionRecovered;
		NetworkStatus.Instance.connectionLostEvent  += OnConnectionLost;

	}

	public void OnDisable() {
		
	}


	/// <summary>
	/// Gets the url used to do api rest calls, specify service and class type to do the operation
	/// urlEncodeParameters are also added the the end of url
	/// if for example you want to do a get on classes service you need to provide your class type
	/// </summary>
	/// <returns>The URL.</returns>
	/// <param name="service">Service.</param>
	/// <param name="classType">Class type.</param>
	/// <param name="urlEncodeParameters">Parameters that must be added to url.</param>
	public string GetUrl(ParseService service, Type classType, Dictionary<string, string> urlEncodeParameters){

		string serviceString = service.ToString().ToLower();
		string classTypeString = String.Empty;
		if (service == ParseService.CLASSES){
			if(classType == null){
				// With CLASSES and no type, only an error is logged, and the URL is built on
				// without any class segment.
				Debug.LogError ("classType can not be null if serviceType is CLASSES");
			}else{
				// Type.ToString gives the namespace-qualified name, so a type inside a namespace
				// yields a dotted segment. The trailing slash lets the objectId overload append
				// the id directly, e.g. "/GameScore/" plus "abc" gives "/GameScore/abc".
				classTypeString += "/" +classType.ToString()+"/";
			}
		}

		string urlEncodedParamsString = String.Empty;
		if (urlEncodeParameters != null && urlEncodeParameters.Count > 0){
			urlEncodedParamsString += "?";
			int counter = 0;
			foreach(KeyValuePair<string, string> entry in urlEncodeParameters){
				// Only values are escaped with Uri.EscapeDataString. Keys are written as given,
				// and a null value becomes empty, e.g. {username: "a b", password: null} gives
				// "?username=a%20b&password=".
				urlEncodedParamsString += entry.Key+"="+(entry.Value == null ? String.Empty : Uri.EscapeDataString(entry.Value));

				// The counter places "&" between pairs but not after the last one; pairs appear in
				// the dictionary's enumeration order.
				if (counter != urlEncodeParameters.Count-1){
					urlEncodedParamsString += "&";
				}

				counter++;
			}
		}

		if (string.IsNullOrEmpty(classTypeString) && string.IsNullOrEmpty(urlEncodedParamsString)){
			serviceString += "/";
		}

		return domain+"/"+apiVersion+"/"+serviceString + classTypeString + urlEncodedParamsString;

	}

	/// <summary>
	/// Gets the url used to do api rest calls, specify service and class type to do the operation
	/// </summary>
	/// <returns>The URL.</returns>
	/// <param name="service">Service.</param>
	/// <param name="classType">Class type.</param>
	/// <param name="urlEncodeParameters">Parameters that must be added to url.</param>
	public string GetUrl(ParseService service, Type classType, Dictionary<string, string> urlEncodeParameters, string objectId){
		// The id is appended after everything else, including any query string. Every caller in
		// this class passes null parameters, so the id always follows the trailing slash directly.
		// A null or empty objectId leaves the bare collection URL.
		return GetUrl (service, classType, urlEncodeParameters) +objectId;
	}



	/************************************
	 * 
	 * 
	 * Parse REST API Core functions 
	 * 
	 * includes:
	 * - Create
	 * - Update
	 * 
	 * ********************************* */

	/// <summary>
	/// Gets a List of ParseObjects
	/// </summary>
	/// <returns>The objects.</returns>
	/// <param name="objectsType">Objects type.</param>
	/// <param name="result">Result.</param>
	/// <param name="queryProperties">Query properties.</param>
	/// <param name="constraints">Constraints.</param>
	public IEnumerator GetObjects(Type objectsType, ParseResult result,QueryProperties queryProperties, QueryConstraints constraints){

		// When queryProperties is given, its dictionary replaces this empty one, and the "where"
		// entry below is added to that same dictionary object.
		Dictionary<string, string> extraParameters = new Dictionary<string, string>();
		if (queryProperties != null){
			extraParameters = queryProperties.GetQueryProperties();
		}
		
		if (constraints != null) {
			// Dictionary.Add throws if the properties already hold a "where" key, so filtering has
			// to come through constraints. GetUrl percent-escapes the constraint JSON into the
			// query string, e.g. "/classes/GameScore/?where=" followed by the escaped JSON.
			extraParameters.Add("where",constraints.GetConstraintJson());
		}
		
		string url = GetUrl(ParseService.CLASSES,objectsType, extraParameters);
		
		HTTP.Request request = new HTTP.Request("GET",url);
		
		// Headers
		request.AddHeader("Content-Type", "application/json");
		// The application id and REST key headers are added in the same way on every request in
		// this class; Content-Type is set even on GET and DELETE requests, which carry no body.
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);
		
		request.Send ();
		
		// The loop checks isDone every tenth of a second, so the coroutine resumes up to about 0.1
		// s after the request completes, however long that takes.
		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
		}

		// With no response the method ends early and never touches result, so a caller that reuses
		// one ParseResult, as ParseObject does, still sees the text from its previous call.
		if (request.response == null){
			Debug.LogError("Request has not responde. It can be a connection problem");
			yield break;
		}
		// SetParseResult also checks for a Parse error body, so a response carrying an error still
		// reaches this line; it sets result.Error rather than ending the coroutine.
		result.SetParseResult(request.response.Text);
		
		if (debug){
			Debug.Log("-------------------------------------------------------------------------------");
			Debug.Log ("Request success: "+url);
			Debug.Log("Returned data: "+request.response.Text);
			Debug.Log("-------------------------------------------------------------------------------");
		}

	}

	/// <summary>
	/// Creates an object
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="objectType">Object type.</param>
	///  <param name="jsonString">Object to be created With JSON string.</param>
	/// <param name="classNameString">Class name string.</param>
	/// <param name="serviceType">Service type.</param>
	public IEnumerator CreateObject(Type objectType, string jsonString, ParseResult result, ParseService serviceType){

		// The JSON body is sent as UTF-8 bytes; a null jsonString makes GetBytes throw before any
		// request is made.
		byte[] dataEncoded = Encoding.UTF8.GetBytes(jsonString);
	
		// The service decides the address. CLASSES with type GameScore posts to
		// "/1/classes/GameScore/", while USERS ignores the type and posts to "/1/users/".
		HTTP.Request request = new HTTP.Request("POST",GetUrl(serviceType,objectType,null),dataEncoded);
		
		// Headers
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);
		
		request.Send ();

		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);

		}

		if (request.response == null){
			Debug.LogError("Request has not responde. It can be a connection problem");
			yield break;
		}
		result.SetParseResult(request.response.Text);

		if (debug){
			Debug.Log("-------------------------------------------------------------------------------");
			// Unlike the other request methods, this debug log shows the JSON body that was sent
			// rather than the URL.
			Debug.Log ("Request success: "+jsonString);
			Debug.Log("Returned data: "+request.response.Text);
			Debug.Log("-------------------------------------------------------------------------------");
		}

	}

	public IEnumerator GetObject(Type objectType, string objectId, ParseResult result, ParseService serviceType){

		// With USERS the type is ignored, so the same method fetches either "/classes/Type/" or
		// "/users/" followed by the id, depending on serviceType.
		string url = GetUrl(serviceType,objectType,null,objectId);

		HTTP.Request request = new HTTP.Request("GET",url);

		// Headers
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);

		request.Send ();
		
		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
		}

		if (request.response == null){
			Debug.LogError("Request has not responde. It can be a connection problem");
			yield break;
		}
		result.SetParseResult(request.response.Text);

		if (debug){
			Debug.Log("-------------------------------------------------------------------------------");
			Debug.Log ("Request success: "+url);
			Debug.Log("Returned data: "+request.response.Text);
			Debug.Log("-------------------------------------------------------------------------------");
		}

	}

	public IEnumerator LogInUser(string username, string password, ParseResult result, ParseService serviceType){
		Dictionary<string, string> urlEncodedParameters = new Dictionary<string, string>();
		urlEncodedParameters.Add("username", username);
		// Username and password travel as escaped query parameters of a GET request, e.g.
		// "/1/login?username=a&password=b" when ParseObject passes LOGIN; a null value becomes an
		// empty parameter.
		urlEncodedParameters.Add("password", password);
		
		
		string url = GetUrl(serviceType,null,urlEncodedParameters);
		
		HTTP.Request request = new HTTP.Request("GET",url);
		
		// Headers
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);
		
		request.Send ();
		
		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
			
		}
		
		// This has the same outcome as the early-return methods: with no response, result keeps
		// its previous contents and only an error is logged.
		if (request.response != null){
			result.SetParseResult(request.response.Text);

			if (debug){
				Debug.Log("-------------------------------------------------------------------------------");
				// The logged URL is rebuilt without parameters, so neither the username nor the
				// password appears in the debug output.
				Debug.Log ("Request success: "+GetUrl(serviceType,null,null));
				Debug.Log("Returned data: "+request.response.Text);
				Debug.Log("-------------------------------------------------------------------------------");
			}
		}else{
			Debug.LogError("Request has not responde. It can be a connection problem");
		}
		
	}


	public IEnumerator GetUser(string userId, ParseResult result) {
		
		// The USERS service takes no class type, giving "/1/users/" followed by userId; an empty
		// userId leaves the URL at "/1/users/".
		string url = GetUrl(ParseService.USERS,null,null,userId);
		
		HTTP.Request request = new HTTP.Request("GET",url);
		
		// Headers
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);
		
		request.Send ();
		
		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
			
		}
		
		if (request.response != null){
			result.SetParseResult(request.response.Text);
			
			if (debug){
				Debug.Log("-------------------------------------------------------------------------------");
				Debug.Log ("Request user success: "+url);
				Debug.Log("Returned data: "+request.response.Text);
				Debug.Log("-------------------------------------------------------------------------------");
			}
		}else{
			Debug.LogError("Request has not responde. It can be a connection problem");
		}
		
	}

	/// <summary>
	/// Gets the users by user name... used for creatig new user and verify for username uniqueness
	/// </summary>
	/// <returns>The users by user name.</returns>
	/// <param name="userName">User name.</param>
	/// <param name="result">Results.</param>
	public IEnumerator GetUsersByUserName(string userName, ParseResult result) {
		
		Dictionary<string, string> extraParameters = new Dictionary<string, string>();
		
		QueryConstraints userNameConstraint = new QueryConstraints();
		// The username becomes an equality constraint, serialized to JSON and sent as the escaped
		// "where" parameter. The response lists every matching user, which ParseQuery reads from
		// its "results" array.
		userNameConstraint.AddEqualConstraint("username",userName);
		
		extraParameters.Add("where",userNameConstraint.GetConstraintJson());
		
		string url = GetUrl(ParseService.USERS,null,extraParameters);
		
		HTTP.Request request = new HTTP.Request("GET",url);
		
		// Headers
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);
		
		request.Send ();
		
		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
		}
		
		if (request.response != null){
			result.SetParseResult(request.response.Text);
			
			if (debug){
				Debug.Log("-------------------------------------------------------------------------------");
				Debug.Log ("Request user success: "+url);
				Debug.Log("Returned data: "+request.response.Text);
				Debug.Log("-------------------------------------------------------------------------------");
			}
		}else{
			Debug.LogError("Request has not responde. It can be a connection problem");
		}
		
	}

	/// <summary>
	/// Gets the users by facebook user name  used for creatig new user and verify for username uniqueness
	/// </summary>
	/// <returns>The users by facebook user name.</returns>
	/// <param name="_facebookUserName">_facebook user name.</param>
	/// <param name="result">Results.</param>
	public IEnumerator GetUsersByFacebookUserName(string _facebookUserName, ParseResult result) {
		
		Dictionary<string, string> extraParameters = new Dictionary<string, string>();
		
		QueryConstraints userNameConstraint = new QueryConstraints();
		// This is the same lookup as GetUsersByUserName, but the equality constraint is on the
		// "facebookUserName" field.
		userNameConstraint.AddEqualConstraint("facebookUserName",_facebookUserName);
		
		extraParameters.Add("where",userNameConstraint.GetConstraintJson());
		
		string url = GetUrl(ParseService.USERS,null,extraParameters);
		
		HTTP.Request request = new HTTP.Request("GET",url);
		
		// Headers
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);
		
		request.Send ();
		
		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
		}
		
		if (request.response != null){
			result.SetParseResult(request.response.Text);
			
			if (debug){
				Debug.Log("-------------------------------------------------------------------------------");
				Debug.Log ("Request user success: "+url);
				Debug.Log("Returned data: "+request.response.Text);
				Debug.Log("-------------------------------------------------------------------------------");
			}
		}else{
			Debug.LogError("Request has not responde. It can be a connection problem");
		}
		
	}

	/// <summary>
	/// Updates the user object.... session token needed
	/// </summary>
	/// <returns>The user.</returns>
	/// <param name="objectType">Object type.</param>
	/// <param name="objectId">Object identifier.</param>
	/// <param name="jsonString">Json string.</param>
	/// <param name="result">Result.</param>
	/// <param name="serviceType">Service type.</param>
	public IEnumerator UpdateUser(Type objectType, string objectId, string jsonString, ParseResult result, ParseService serviceType, string sessionToken){
		byte[] dataEncoded = Encoding.UTF8.GetBytes(jsonString);
		
		// This is the same PUT as UpdateObject plus a session token header. With USERS the type is
		// ignored and the body goes to "/users/" followed by objectId.
		string url = GetUrl(serviceType,objectType,null,objectId);
		
		HTTP.Request request = new HTTP.Request("PUT",url,dataEncoded);

		// Headers
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);
		request.AddHeader("X-Parse-Session-Token", sessionToken);
		
		request.Send ();
		
		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
		}
		
		if (request.response == null){
			Debug.LogError("Request has not responde. It can be a connection problem");
			yield break;
		}
		result.SetParseResult(request.response.Text);
		
		if (debug){
			Debug.Log("-------------------------------------------------------------------------------");
			Debug.Log ("Update success: "+url);
			Debug.Log("Returned data: "+request.response.Text);
			Debug.Log("-------------------------------------------------------------------------------");
		}
		
	}

	/// <summary>
	/// Updates any other parse object... normal case
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="objectType">Object type.</param>
	/// <param name="objectId">Object identifier.</param>
	/// <param name="jsonString">Json string.</param>
	/// <param name="result">Result.</param>
	/// <param name="serviceType">Service type.</param>
	public IEnumerator UpdateObject(Type objectType, string objectId, string jsonString, ParseResult result,ParseService serviceType){
		byte[] dataEncoded = Encoding.UTF8.GetBytes(jsonString);

		// Sends a PUT to "/classes/Type/" followed by objectId, with the caller's JSON as a UTF-8
		// body; GetUpdatedResponse later reads the stored reply and needs an updatedAt field in
		// it.
		string url = GetUrl(serviceType,objectType,null,objectId);

		HTTP.Request request = new HTTP.Request("PUT",url,dataEncoded);
		
		// Headers
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);
		
		request.Send ();
		
		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
		}
		
		if (request.response == null){
			Debug.LogError("Request has not responde. It can be a connection problem");
			yield break;
		}
		result.SetParseResult(request.response.Text);
		
		if (debug){
			Debug.Log("-------------------------------------------------------------------------------");
			Debug.Log ("Update success: "+url);
			Debug.Log("Returned data: "+request.response.Text);
			Debug.Log("-------------------------------------------------------------------------------");
		}

	}

	/// <summary>
	/// Deletes the specified object
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="objectType">Object type.</param>
	/// <param name="objectId">Object identifier.</param>
	/// <param name="result">Result.</param>
	public IEnumerator DeleteObject(Type objectType, string objectId, ParseResult result){
		
		// The service is fixed to CLASSES, so user records are deleted only through the DeleteUser
		// overloads, which use the USERS path.
		string url = GetUrl(ParseService.CLASSES,objectType,null,objectId);
		HTTP.Request request = new HTTP.Request("DELETE",url);
		
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);


		request.Send ();

		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
		}

		if (request.response == null){
			Debug.LogError("Request has not responde. It can be a connection problem");
			yield break;
		}
		result.SetParseResult(request.response.Text);

		if (debug){
			Debug.Log("-------------------------------------------------------------------------------");
			Debug.Log ("Delete success: "+url);
			Debug.Log("Returned data: "+request.response.Text);
			Debug.Log("-------------------------------------------------------------------------------");
		}

	}

	/// <summary>
	/// Deletes an user with session token
	/// WARNING accessis allowed only during login operation
	/// </summary>
	/// <returns>The user.</returns>
	/// <param name="objectId">Object identifier.</param>
	/// <param name="sessionToken">Session token.</param>
	/// <param name="result">Result.</param>
	public IEnumerator DeleteUser(string objectId, string sessionToken,ParseResult result){
		
		string url = GetUrl(ParseService.USERS,null,null,objectId);
		
		
		// This URL is logged on every call, whether or not debug is set.
		Debug.Log(url);
		HTTP.Request request = new HTTP.Request("DELETE",url);
		
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);
		// This overload authenticates the delete with the session token header, while the
		// two-argument overload sends masterKey instead.
		request.AddHeader("X-Parse-Session-Token", sessionToken);
		
		request.Send ();
		
		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
		}
		
		if (request.response == null){
			Debug.LogError("Request has not responde. It can be a connection problem");
			yield break;
		}
		result.SetParseResult(request.response.Text);
		
		if (debug){
			Debug.Log("-------------------------------------------------------------------------------");
			Debug.Log ("User delete success: "+url);
			Debug.Log("Returned data: "+request.response.Text);
			Debug.Log("-------------------------------------------------------------------------------");
		}
		
	}

	/// <summary>
	/// Deletes an user using the master key..
	/// WARNING THIS IS ONLY ALLOWED IN SERVER SIDE
	/// This can pentetrate the Parse DB security... WARNING be careful
	/// </summary>
	/// <returns>The user.</returns>
	/// <param name="objectId">Object identifier.</param>
	/// <param name="result">Result.</param>
	public IEnumerator DeleteUser(string objectId, ParseResult result){
		
		string url = GetUrl(ParseService.USERS,null,null,objectId);
		
		
		Debug.Log(url);
		HTTP.Request request = new HTTP.Request("DELETE",url);
		
		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("X-Parse-Application-Id", applicationId);   
		request.AddHeader("X-Parse-REST-API-Key", restApiKey);
		// Apart from this master key header replacing the session token header, the request
		// matches the three-argument overload.
		request.AddHeader("X-Parse-Master-Key",masterKey);
		
		request.Send ();
		
		while (!request.isDone){
			yield return new WaitForSeconds(0.1f);
		}
		
		if (request.response == null){
			Debug.LogError("Request has not responde. It can be a connection problem");
			yield break;
		}
		result.SetParseResult(request.response.Text);
		
		if (debug){
			Debug.Log("-------------------------------------------------------------------------------");
			Debug.Log ("User delete success: "+url);
			Debug.Log("Returned data: "+request.response.Text);
			Debug.Log("-------------------------------------------------------------------------------");
		}
		
	}




	/************************************
	 * 
	 * 
	 * NetworkStatus events listeners
	 * 
	 * 
	 * ********************************* */

	/// <summary>
	/// This is called when the connection recovers
	/// </summary>
	/// <returns>The connection recovered.</returns>
	public IEnumerator OnConnectionRecovered() {
		
		// The single wait means ServiceAvailible changes one step after the enumerator first
		// advances, not at the moment the event fires.
		yield return new WaitForSeconds(0);
		
		ServiceAvailible = true;
	}
	
	/// <summary>
	/// This is called when the connection fails
	/// </summary>
	/// <returns>The connection lost.</returns>
	public IEnumerator OnConnectionLost() {

		// The same one-step delay applies here, so when a recovery and a loss arrive close
		// together, the flag ends at whichever coroutine finishes last.
		yield return new WaitForSeconds(0);
		
		ServiceAvailible = false;
	}
}
