/*
 * Requests a Facebook user's profile picture on construction and fills texture2D and sprite when
 * the API callback succeeds. Until then, or when the user is not logged in or the request fails,
 * both stay null and only an error is logged.
 */
using UnityEngine;

public class FBAvatar 
{
	FBAvatar[] avatarList;
	public enum AvatarSize
	{
			small, medium, large, square
	}


	public FBAvatar(string id, AvatarSize avatarSize = AvatarSize.large)
	{
		userID = id;
		GetAvatar(id, avatarSize);
	}

	public string userID { get ; private set; }
	public Texture2D texture2D { get; private set; }
	public Sprite sprite { get; private set; }

	void GetAvatar(string id = "me", AvatarSize size = AvatarSize.large)
	{
		if (FB.IsLoggedIn)
		{
			FB.API(id + "/picture?picture.type(" + size + ")", Facebook.HttpMethod.GET, GetAvatarCallback);
		}
		else
		Debug.LogError("FB: Cannot get avatar of user id#" + id + ".\nFB: Is not Logged In");
	}

	void GetAvatarCallback(FBResult result)
	{
		if (result.Error == null)
		{
			texture2D = result.Texture;
			sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.zero);
		}
		else
		{
			Debug.LogError("Couldnt get user avatar.\n" + result.Error);
		}
	}
}
