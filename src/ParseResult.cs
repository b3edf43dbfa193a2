/*
 * Stores one raw JSON response and flags it as an error when it carries a nonzero "code". The
 * typed getters deserialize that stored text on demand and return null when the flag is set or the
 * expected fields are missing.
 */
using UnityEngine;
using JsonFx.Json;

public class ParseResult {

	public bool Error{get;private set;}
	private string jsonResponse;

	public void SetParseResult(string newJsonResponse){
		// Every body is first read as ErrorResponse. A success body has no "code", so code stays 0
		// and Error is false, while {"code":101,"error":"..."} sets Error and logs both.
		ErrorResponse errorResponse = JsonReader.Deserialize<ErrorResponse>(newJsonResponse);

		jsonResponse = newJsonResponse;
		
		if (errorResponse != null && errorResponse.code != 0){
			Error = true;
			Debug.LogError("Error with request: Code = "+errorResponse.code+" "+errorResponse.error);
		}else{
			Error = false;
		}
		
	}

	public CreatedResponse GetCreatedResponse(){
		CreatedResponse response = null;
		if (!IsErrorResult()){
			response = JsonReader.Deserialize<CreatedResponse>(jsonResponse);
			// An update body holding only updatedAt has neither field, so asking for this type
			// gives null.
			if (string.IsNullOrEmpty(response.createdAt)&& string.IsNullOrEmpty(response.objectId)){
				Debug.LogError("CreatedResponse is null because you are triying to get a wrong response type");
				response = null;
			}
		}

		return response;
	}

	public UserCreatedResponse GetUserCreatedResponse(){
		UserCreatedResponse response = null;
		if (!IsErrorResult()){
			response = JsonReader.Deserialize<UserCreatedResponse>(jsonResponse);
			if (string.IsNullOrEmpty(response.createdAt)&& string.IsNullOrEmpty(response.objectId)){
				Debug.LogError("UserCreatedResponseCreatedResponse is null because you are triying to get a wrong response type");
				response = null;
			}
		}
		
		return response;
	}

	public UpdatedResponse GetUpdatedResponse(){
		UpdatedResponse response = null;
		if (!IsErrorResult()){
			response = JsonReader.Deserialize<UpdatedResponse>(jsonResponse);
			if (string.IsNullOrEmpty(response.updatedAt)){
				Debug.LogError("UpdatedResponse is null because you are triying to get a wrong response type");
				response = null;
			}

		}
		return response;
	}

	private bool IsErrorResult(){
		if (Error){
			Debug.LogError("You can not get a valid response from a result with an error: "+jsonResponse);
		}
		return Error;
	}

	public string GetJsonResult(){
		return jsonResponse;
	}

}
