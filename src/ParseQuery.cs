using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System;

/// <summary>
/// Runs list queries and exposes the rows through ParseObjectsContainer. Each call uses its own
/// ParseResult.
/// </summary>
public class ParseQuery<T>{
	
	/************************************
	 * 
	 * 
	 * ParseQuery Container
	 * 
	 * 
	 * ********************************* */
	
	private List<T> parseObjects;
	private bool finished = false;

	public List<T> ParseObjectsContainer {
		
		get{
			if (parseObjects == null && !finished){
				Debug.LogError("You must wait until connection ends before read ParseObject, use coroutines to wait");
			}else if(finished && parseObjects == null){
				Debug.LogError("Something was wrong, ParseObject is null");
			}
			return parseObjects;
		}
		
		private set{
			parseObjects = value;
		}
		
	}

	/// <summary>
	/// Get all the entries from a Parse class
	/// You must provide the object type info when the instance is created
	/// DefaultConstrains and Properties are used
	/// </summary>
	/// <returns>The all.</returns>
	public IEnumerator GetAll() {

		// With both arguments null, GetObjects sends no query parameters, so the URL is just
		// classes/<type>/.
		yield return ParseRestApi.Instance.StartCoroutine(GetAll(null,null));

	}

	/// <summary>
	/// Get all the entries from a Parse class
	/// You must provide the object type info when the instance is created
	/// </summary>
	/// <returns>The all.</returns>
	/// <param name="queryProperties">Query properties.</param>
	/// <param name="constraints">Constraints.</param>
	public IEnumerator GetAll(QueryProperties queryProperties, QueryConstraints constraints) {

		ParseResult result = new ParseResult();

		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.GetObjects(typeof(T), result,queryProperties,constraints));
		// The top-level "results" array of the response maps onto Results.results.
		Results queryResults = Converter<Results>.GetObjectFromJson(result.GetJsonResult());
		
		ParseObjectsContainer = queryResults.results;

		// finished stays false on a null list, so the getter keeps reporting the "wait" message.
		if (ParseObjectsContainer == null){
			Debug.LogError("Something was wrong getting the object from Parse. Connection problems or serialization problems");
		}else{
			finished = true;

			if (ParseRestApi.Instance.debug){
				DebugConsole.Log("Retrieved: "+ParseObjectsContainer.Count+" "+typeof(T)+" objects");
			}
		}
	}

	/// <summary>
	/// Getg all the parse user with a specific username
	/// </summary>
	/// <returns>The users by user name.</returns>
	/// <param name="userName">User name.</param>
	public IEnumerator GetUsersByUserName(string userName) {
		ParseResult result = new ParseResult();
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.GetUsersByUserName(userName, result));
		Results queryResults = Converter<Results>.GetObjectFromJson(result.GetJsonResult());

		ParseObjectsContainer = queryResults.results;

		// Unlike GetAll, finished is set here even when the list is null.
		finished = true;
		
		// Any match means the name is taken. This is only logged, with debug on, and nothing is
		// blocked.
		if (ParseObjectsContainer != null && ParseObjectsContainer.Count > 0 && ParseRestApi.Instance.debug){
			DebugConsole.LogError("An user with username: "+userName+" already exist! Choose a diferent user name");
		}
	}

	/// <summary>
	/// Get all parse users with a specific facebook user name.
	/// </summary>
	/// <returns>The users by facebook user name.</returns>
	/// <param name="userName">User name.</param>
	public IEnumerator GetUsersByFacebookUserName(string _facebookUserName) {
		ParseResult result = new ParseResult();
		yield return ParseRestApi.Instance.StartCoroutine(ParseRestApi.Instance.GetUsersByFacebookUserName(_facebookUserName, result));
		Results queryResults = Converter<Results>.GetObjectFromJson(result.GetJsonResult());
		
		ParseObjectsContainer = queryResults.results;
		
		finished = true;
		
		// Here it is an empty list that gets reported.
		if ((ParseObjectsContainer == null || ParseObjectsContainer.Count == 0) && ParseRestApi.Instance.debug){
			DebugConsole.LogError("No user with facebook user name: "+_facebookUserName+" found");
		}
	}
	

	/// <summary>
	/// Private class for containing retrieved data.
	/// This class is neccesary and MUST always be named "results"
	/// </summary>
	private class Results {
		public List<T> results;
	}
}
