using UnityEngine;

/// <summary>
/// The Facebook account: sign-in and the names shown on the menu. Only what the menu calls so far;
/// the sign-in comes with the Facebook job.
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
	}
}
