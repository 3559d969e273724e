using UnityEngine;

/// <summary>
/// Waits for the second Update before loading the title, so the start scene is shown for at least
/// one frame.
/// </summary>
public class StartManager : MonoBehaviour 
{
	int frame = 0;
	
	// Use this for initialization
	void Start () 
	{
				
	}
	
	// Update is called once per frame
	void Update () 
	{
		frame++;
		if(frame == 2)
        {
            SceneManager2.instance.Load("Title");
        }
	}
}
