using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class score : MonoBehaviour {

	public Text scoreText;
	/// <summary>
	/// Because it is static, the count survives scene loads.
	/// </summary>
	public static int points = 0;

	public void onClickScoreButton()
	{
		points++;
	}

	// Update is called once per frame
	void Update () 
	{
		// The label is rebuilt every frame.
		scoreText.text="Score: "+points;	
	}
}
