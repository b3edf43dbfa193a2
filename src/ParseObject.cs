using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Holds one object of type T and runs create, update, get, login and delete coroutines against
/// ParseRestApi. Read ParseObjectContainer only after waiting on the coroutine.
/// </summary>
public class ParseObject<T> {

	/************************************
	 * 
	 * 
	 * ParseObject Container
	 * 
	 * 
	 * ********************************* */

	private T parseObject;
	
	public T ParseObjectContainer {
		
		get{
			// Reading never throws; it only logs. Calls that end early, such as an empty objectId
			// or a failed conversion in GetUser or Login, leave finished false, so a failed call
			// also reports the "wait" message.
			if (parseObject == null && !finished){
				Debug.LogError("You must wait until connection ends before read ParseObject, use coroutines to wait");
			}else if(finished && parseObject == null){
				Debug.LogError("Something was wrong, ParseObject is null");
			}
			return parseObject;
		}
		
		private set{
			parseObject = value;
		}
		
	}

	private bool finished = false;
	
	 
	/// <summary>
	/// Shared by every call on this instance. A request that gets no response does not overwrite
	/// it, so it may still hold the previous call's text.
	/// </summary>
	protected ParseResult result = new ParseResult();




	/************************************
	 * 
	 * 
	 * Global Functions templates
	 * 
	 * 
	 * ********************************* */


	/// <summary>
	/// If operation is succesfull the Object passed is updated with all data returned from server
	/// Operation will manage most of core objects implementing ParseBaseModel
	/// For now createdAt, updatedAt and objectId are managed
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="newObject">New object.</param>
	public IEnumerator Create(T newObject) {

		yield return ParseRestApi.Instance.StartCoroutine(Create(newObject,ParseRestApi.ParseService.CLASSES));

		if (ParseRestApi.Instance.debug){
			DebugConsole.Log("Created: "+newObject.ToString());
		}

	}

	/// <summary>
	/// If operation is succesfull the Object passed is updated with all data returned from server
	/// Operation will manage most of core objects implementing ParseBaseModel
	/// For now createdAt, updatedAt and objectId are managed
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="newObject">New user object.</param>
	public IEnumerator CreateUser(T newUser) {
		
		yield return ParseRestApi.Instance.StartCoroutine(Create(newUser,ParseRestApi.ParseService.USERS));
		
		// The container is set only when Create got a CreatedResponse for a ParseBaseModel.
		// Otherwise this read logs an error, user is null and no session token is copied.
		ParseBaseUser user = ParseObjectContainer as ParseBaseUser;
		
		if (user != null){
			// The same response text is parsed again to pick up the sessionToken.
			UserCreatedResponse createUserResponse = result.GetUserCreatedResponse();
			
			user.sessionToken = createUserResponse.sessionToken;
			user.createdAt = createUserResponse.createdAt;
			user.objectId = createUserResponse.objectId;

		}
		
		if (ParseRestApi.Instance.debug){
			DebugConsole.Log("Yser Created: "+newUser.ToString());
		}

	}

	/// <summary>
	/// objectId and createdAt are written onto newObject itself, so the caller's reference sees
	/// them.
	/// </summary>
	private IEnumerator Create(T newObject,ParseRestApi.ParseService serviceType) {
		
		string jsonString = Converter<T>.GetJsonFromObject(newObject);
		
		// The class name comes from the runtime type, while Update, Get and Delete use typeof(T).
		// A subclass instance is therefore created under the subclass name.
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.CreateObject(newObject.GetType(),jsonString, result,serviceType));
		
		CreatedResponse response = result.GetCreatedResponse();
		
		ParseBaseModel model = newObject as ParseBaseModel;
		
		if (response != null && model != null){
			model.objectId = response.objectId;
			model.createdAt = response.createdAt;
			
			ParseObjectContainer = newObject;
		}
		
		// Set whether or not the request succeeded.
		finished = true;
	}

	/// <summary>
	/// If operation is succesfull the Object passed is updated with all data returned from server
	/// Operation will manage most of core objects implementing ParseBaseModel
	/// For now only updatedAt is managed... given that in an Update operation no other new data from Parse is retrieved
	/// </summary>
	/// <returns>The update.</returns>
	/// <param name="objectId">Object identifier.</param>
	/// <param name="updatedObject">Updated object.</param>
	public IEnumerator Update(T updatedObject, string objectId) {

		if (String.IsNullOrEmpty(objectId)) {
			Debug.LogError("You can not retrieve and object: "+typeof(T)+" from Parse with an empty\tobjectId");
		}else {
			// updatedObject has to be a ParseBaseModel, since model is dereferenced before any
			// null check.
			ParseBaseModel model = updatedObject as ParseBaseModel;

			string savedCreatedAt = model.createdAt;
			string savedObjectId = model.objectId;

			// Cleared only for serialization, so the body does not carry the current
			// server-managed values.
			model.createdAt = null;
			model.updatedAt = null;
			model.objectId = null;

			string jsonString = Converter<T>.GetJsonFromObject(updatedObject);

			// The identity goes back at once, so a failed update leaves it in place.
			model.createdAt = savedCreatedAt;
			model.objectId = savedObjectId;

			yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.UpdateObject(typeof(T),objectId,jsonString, result, ParseRestApi.ParseService.CLASSES));
			UpdatedResponse response = result.GetUpdatedResponse();

			// Only updatedAt is taken from the response; createdAt and objectId keep the values
			// saved above.
			if (response != null && model != null){
				model.updatedAt = response.updatedAt;
				model.createdAt = savedCreatedAt;
				model.objectId = savedObjectId;
				ParseObjectContainer = updatedObject;
			}

			finished = true;
		}

		if (ParseRestApi.Instance.debug){
			DebugConsole.Log("Updated: "+result.GetUpdatedResponse());
		}

	}

	/// <summary>
	/// If operation is succesfull the Object passed is updated with all data returned from server
	/// Operation will manage most of core objects implementing ParseBaseModel
	/// For now only updatedAt is managed... given that in an Update operation no other new data from Parse is retrieved
	/// </summary>
	/// <returns>The update.</returns>
	/// <param name="objectId">Object identifier.</param>
	/// <param name="updatedObject">Updated object.</param>
	public IEnumerator UpdateUser(T updatedUser, string objectId, string sessionToken) {


		if (String.IsNullOrEmpty(objectId)) {
			Debug.LogError("You can not retrieve and object: "+typeof(T)+" from Parse with an empty\tobjectId");
		}else {
			ParseBaseModel model = updatedUser as ParseBaseModel;
			
			string savedCreatedAt = model.createdAt;
			string savedObjectId = model.objectId;
			
			model.createdAt = null;
			model.updatedAt = null;
			model.objectId = null;
			
			string jsonString = Converter<T>.GetJsonFromObject(updatedUser);

			model.createdAt = savedCreatedAt;
			model.objectId = savedObjectId;
			
			// As in Update, but through the users service with the session token. typeof(T) has no
			// effect there, since GetUrl adds a class name only for CLASSES.
			yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.UpdateUser(typeof(T),objectId,jsonString, result, ParseRestApi.ParseService.USERS,sessionToken));
			UpdatedResponse response = result.GetUpdatedResponse();
			
			if (response != null && model != null){
				model.updatedAt = response.updatedAt;
				ParseObjectContainer = updatedUser;
			}
			finished = true;
		}
		
		if (ParseRestApi.Instance.debug){
			DebugConsole.Log("User Updated: "+result.GetUpdatedResponse());
		}
		
	}

	/// <summary>
	/// Get the specific ParseBaseModel object
	/// If operation is succesfull the object container is filled with the info returned from Parse
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="objectId">Object identifier.</param>
	public IEnumerator Get(string objectId) {

		if (String.IsNullOrEmpty(objectId)) {
			Debug.LogError("You can not retrieve and object: "+typeof(T)+" from Parse with an empty\tobjectId");
		}else {
			yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.GetObject(typeof(T),objectId, result, ParseRestApi.ParseService.CLASSES));
			// Converts whatever text the request stored. result.Error is not consulted, so an
			// error body reaches the converter too.
			ParseObjectContainer = Converter<T>.GetObjectFromJson(result.GetJsonResult());

			if (ParseRestApi.Instance.debug){
				DebugConsole.Log("Retrieved: "+parseObject.ToString());
			}

			finished = true;
		}

	}

	/// <summary>
	/// Get the specific ParseBaseModel User object
	/// If operation is succesfull the Object passed is updated with all data returned from server
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="objectId">Object identifier.</param>
	public IEnumerator GetUser(string userId) {

		// userId is not checked; an empty one requests "<domain>/1/users/".
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.GetUser(userId, result));
		ParseObjectContainer = Converter<T>.GetObjectFromJson(result.GetJsonResult());

		
		if (ParseObjectContainer != null){
			ParseBaseUser user = ParseObjectContainer as ParseBaseUser;
			
			if (ParseRestApi.Instance.debug){
				DebugConsole.Log("User retrieved: "+user.username);
			}
			
			finished = true;
		}
		
	}

	/// <summary>
	/// Login and validate the specific ParseBaseModel User object
	/// The Object username and password must be set
	/// If operation is succesfull the Object passed is updated with all data returned from server
	/// </summary>
	/// <returns>The get.</returns>
	public IEnumerator Login(string username, string password) {
		
		// Credentials go as query parameters of a GET to the login service.
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.LogInUser(username,password, result,ParseRestApi.ParseService.LOGIN));
		ParseObjectContainer = Converter<T>.GetObjectFromJson(result.GetJsonResult());



		if (ParseObjectContainer != null)
		{
			ParseBaseUser user = ParseObjectContainer as ParseBaseUser;
			
			if (user != null){
				// Read by key from the raw JSON and stored on the user object.
				user.sessionToken = (Converter<T>.getValue("sessionToken",result.GetJsonResult()) as string);
			}

			if (ParseRestApi.Instance.debug){

				DebugConsole.Log("User Login: "+user.username);
			}
			
			finished = true;
		}

	}


	/// <summary>
	/// Login by object identifier
	/// Only waits for the next frame, no validation is done
	/// </summary>
	/// <returns>The in.</returns>
	/// <param name="objectId">Object identifier.</param>
	public IEnumerator Login(string objectId){
		
		// Yields once and changes nothing; WaitForSeconds(0f) still suspends until a later frame.
		yield return new WaitForSeconds(0f);
	}

	/// <summary>
	/// Deletes the parse object
	/// </summary>
	/// <returns>The delete.</returns>
	/// <param name="objectId">Object identifier.</param>
	public IEnumerator Delete(string objectId) {
		
		if (String.IsNullOrEmpty(objectId)){
			Debug.LogError("You can not retrieve and object: "+typeof(T)+" from Parse with an empty\tobjectId");
		}else{
			yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.DeleteObject(typeof(T),objectId, result));
			
			if (ParseRestApi.Instance.debug){
				DebugConsole.Log("Deleted "+typeof(T)+": "+objectId);
			}
			// Cleared and marked finished once the request ends, whatever the server answered.
			ParseObjectContainer = default(T);
			finished = true;
		}
		
	}

	/// <summary>
	/// Deletes the user by the object id and session token... session token needed
	/// WARNING THIS IS USUALLY FOR TESTING ONLY THIS CAN BE DONE BY THE CLIENT
	/// </summary>
	/// <returns>The user.</returns>
	/// <param name="objectId">Object identifier.</param>
	public IEnumerator DeleteUser(string objectId, string sessionToken) {
		
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.DeleteUser(objectId, sessionToken, result));
		
		if (ParseRestApi.Instance.debug){
			DebugConsole.Log("User Deleted: "+objectId);
		}
		ParseObjectContainer = default(T);
		finished = true;
		
	}

	/// <summary>
	/// Deletes the user by the object id
	/// WARNING This delete operation is done with the master key, this should be done only in the server side, not client
	/// </summary>
	/// <returns>The user.</returns>
	/// <param name="objectId">Object identifier.</param>
	public IEnumerator DeleteUser(string objectId) {
		
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.DeleteUser(objectId, result));
		
		if (ParseRestApi.Instance.debug){
			DebugConsole.Log("User Deleted: "+objectId);
		}
		ParseObjectContainer = default(T);
		finished = true;
		
	}


}
