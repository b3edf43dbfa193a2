/*
 * Opens a Facebook stream.publish dialog for a game post. The store link is picked by the running
 * platform, and the title, message, image and link name go in as feed fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookPost
{
    public static void Post(string _title, string _postMessage, string _imageUrl, string _linkName, string _iTunesStoreGameLink, string _androidStoreGameLink)
    {
		string iTunesGameLink = null;
		if (Application.platform == RuntimePlatform.Android)
			iTunesGameLink = _androidStoreGameLink;
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			iTunesGameLink = _iTunesStoreGameLink;
		} else {
			// Other platforms only get this error: the link stays null and the dialog still opens
			// without a store link.
			Debug.LogError("You must add an store for the new platform: " +  Application.platform.ToString());
		}

        Dictionary<string, string> feedbackParams = new Dictionary<string, string>
			{
				{ "link", iTunesGameLink},
					{ "name", _linkName},
					{ "picture", _imageUrl},
					{ "caption", _title},
					{ "description", _postMessage },
					
			};

        FacebookBinding.showDialog("stream.publish", feedbackParams);
    }
}
