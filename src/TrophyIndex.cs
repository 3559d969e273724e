using UnityEngine;

/// <summary>
/// One trophy row: a title label and a trophy sprite whose alpha marks whether it is earned.
/// </summary>
public class TrophyIndex : MonoBehaviour 
{
	public UILabel titleText;
	public UISprite trophy;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
