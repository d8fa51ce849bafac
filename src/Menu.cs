/*
 * Drives the main menu. On a first run it seeds silver, then shows the balance and switches
 * between the general, level, shop, settings and exit panels. Level buttons write "Level" and
 * "Mod" to PlayerPrefs before loading scene 1, where Game_Control reads them.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {
	SoundMeneger SM;
	public GameObject General_Menu;
	public GameObject Exit_Menu;
	public GameObject Menu_1;
	public GameObject ShopO;
	public GameObject SettingO;
	public Text GoldAll;

	// Use this for initialization
	public void Start ()
	{
		// "Start" is set to 1 only when Game_Control.TutorialF closes the tutorial, so silver is
		// reset to 100 on every menu load until then.
		if (PlayerPrefs.GetInt ("Start") == 0) 
		{
			PlayerPrefs.SetInt ("Silver", 100);
		}
		SM=GameObject.Find("SoundManager").GetComponent<SoundMeneger>();
		SM.InitF ();
		GoldAll.text = PlayerPrefs.GetInt ("Silver").ToString ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Escape backs out one step. From the general menu it opens the exit prompt, from shop or
		// settings it returns to the general menu, and from anything else it shows the general
		// menu and hides the level list and exit prompt.
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if(General_Menu.active)
			{
				Exit_MeunF ();
			}
			else if(ShopO.active)
			{
				General_Menu.SetActive (true);
				ShopO.SetActive (false);
			}
			else if(SettingO.active)
			{
				General_Menu.SetActive (true);
				SettingO.SetActive (false);
			}
			else
			{
				General_Menu.SetActive (true);
				Menu_1.SetActive (false);
				Exit_Menu.SetActive (false);
			}
		}
	}
	public void Current_1F()
	{
		SM.ButtonClick ();
		General_Menu.SetActive (false);
		Menu_1.SetActive (true);
	}
	public void Current_Level(int i)
	{
		SM.ButtonClick ();
		PlayerPrefs.SetInt ("Level", i);
		PlayerPrefs.SetInt ("Mod", 0);
		SceneManager.LoadScene (1);
	}
	/// <summary>
	/// Always uses level 1, so each wave has one enemy and ends after one kill, and i becomes the
	/// mode.
	/// </summary>
	public void Current_Level_2(int i)
	{
		PlayerPrefs.SetInt ("Level", 1);
		PlayerPrefs.SetInt ("Mod", i);
		SceneManager.LoadScene (1);
	}
	public void ShopF()
	{
		General_Menu.SetActive (false);
		ShopO.SetActive (true);
	}
	public void SettingF()
	{
		General_Menu.SetActive (false);
		SettingO.SetActive (true);
	}
	public void Exit_MeunF()
	{
		General_Menu.SetActive (false);
		Exit_Menu.SetActive (true);
	}
	public void MEnu_ExitF()
	{
		General_Menu.SetActive (true);
		Exit_Menu.SetActive (false);
	}
	public void ExitF()
	{
		Application.Quit ();
	}
	public void rateF()
	{
		Application.OpenURL ("market://details?id=" +"com.velrovo.archerysurvival");
	}
}
