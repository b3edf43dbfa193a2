/// <summary>
/// Fields Parse keeps on every object.
/// </summary>
public class ParseBaseModel
{
	/// <summary>
	/// The id Parse gives the object when it is created.
	/// </summary>
	public string objectId;
	/// <summary>
	/// Timestamps stay as the raw strings from the response.
	/// </summary>
	public string createdAt;
	public string updatedAt;
}

public class ParseBaseUser : ParseBaseModel
{
	public string username;
	public string sessionToken;
}

public class CreatedResponse
{
	public string createdAt;
	public string objectId;
}

public class UserCreatedResponse
{
	public string createdAt;
	public string objectId;
	public string sessionToken;
}

public class UpdatedResponse
{
	public string updatedAt;
}

public class ErrorResponse
{
	/// <summary>
	/// Numeric error code, paired with the text in error.
	/// </summary>
	public int code;
	public string error;
}
