using UnityEngine;
using Facebook.Unity;

/// <summary>
/// The Facebook account: sign-in and the names shown on the menu.
/// </summary>
public class FacebookRelated : MonoBehaviour
{
	private static FacebookRelated myInstance = null;

	public static FacebookRelated Instance
	{
		get
		{
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(FacebookRelated)) as FacebookRelated;
			}
			if (myInstance == null)
			{
				GameObject obj = new GameObject("FacebookRelated");
				myInstance = obj.AddComponent(typeof(FacebookRelated)) as FacebookRelated;
			}
			return myInstance;
		}
	}

	public tk2dTextMesh profileText;
	public tk2dTextMesh profileText2;
	public string myId = string.Empty;

	public void FacebookLogin()
	{
		FB.LogIn(onLogedIn);
	}

	/// <summary>
	/// A cancelled sign-in never gets here, so the guest name stays. Names past 20 characters are
	/// cut as the menu cuts them: the first 19 plus ".".
	/// </summary>
	void onLogedIn(string id, string name)
	{
		myId = id;
		PlayerPrefs.SetInt("FacebookLogedIn", 1);
		if (name.Length > 20)
		{
			name = name.Substring(0, 19) + ".";
		}
		profileText.text = name;
		profileText2.text = name;
	}
}
