/*
 * Runs one match of the archery scene. Start clones the player prefab and spawns enemies, and each
 * call to Create_Evil counts one kill, then updates score, silver and the kill label. Once the
 * kills in the current wave reach the stored level, mode 0 ends the match through Show_Win and the
 * other modes schedule Next_Wave, which clears the old enemies and spawns new ones. The stored
 * mode (PlayerPrefs "Mod") selects the rules throughout, silver is kept in PlayerPrefs, LoseF and
 * Show_Win freeze time, and the rewarded-ad callbacks either double the score or respawn the
 * player.
 */
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Game_Control : MonoBehaviour {

	public GameObject PlayerO;
	public GameObject DubleCoinsO;
	SoundMeneger SM;
	public Text KillText_1;
	public Animator Next_LevelAnim;
	public Slider Slider_Level;
	public GameObject Slider_LevelO;
	public int Evil_HP, Stickman_HP;
	public int Score ;
	public int Kills;
	public GameObject RestartO;
	public GameObject PauseMenu;
	public GameObject WinO;
	public GameObject LoseO;
	public GameObject CupsIm;
	public GameObject WinsIm; 
	public Sprite[] Cups;
	public GameObject KillsO;
	public GameObject EnemyO;
	public GameObject ShopO;
	public GameObject CubsO;
	public GameObject PauseO;
	public Text GoldsT;
	public GameObject[] PAnelLIst;
	public GameObject Tutorial;
	public Text Points;
	public Text Points_L;
	public int Destroyer;
	public int _Level;
	public Controller.Character_Control Char_Control;
	/// <summary>
	/// Holds the enemies from the latest CreateEvilF call. Its size of three matches the largest
	/// wave that CreateEvilF spawns.
	/// </summary>
	private GameObject[] Current_Evil_Stick= new GameObject[3];
	int ModI;
	public float TimeRespaun;
	[SerializeField]
	GameObject Evil_Stick;
	GameObject PLayerO_new;

	/// <summary>
	/// Frame countdown. LoseF sets it to 60 and Update lowers it by one each frame, so LoseF only
	/// considers an interstitial when it is back at 0.
	/// </summary>
	public int AdmobT;
	public int Test;
	public int TutorialI;

	// Use this for initialization
	void Start ()
	{
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		admob.Admob.Instance().initAdmob (string.Empty, adUnitId);
		admob.Admob.Instance().loadInterstitial ();
		GoldsT.text = PlayerPrefs.GetInt ("Silver").ToString ();
		PlayerO.GetComponent<Controller.Character_Control>().enabled = true;
		// The prefab's controller is enabled before cloning so that the clone starts controllable.
		// Char_Control then refers to the clone, not the prefab.
		PLayerO_new=Instantiate (PlayerO);
		Char_Control=PLayerO_new.GetComponent<Controller.Character_Control> ();
		// Retryf and NextF reload the scene while time scale can still be 0 from LoseF or
		// Show_Win; without this reset the new match would start frozen.
		Time.timeScale = 1;
		SM=GameObject.Find("SoundManager").GetComponent<SoundMeneger>();
		// _Level sets both how many enemies CreateEvilF spawns and how many kills end a wave in
		// Create_Evil.
		_Level=PlayerPrefs.GetInt ("Level");
		ModI=PlayerPrefs.GetInt ("Mod");
		if(ModI==2)
		{
			Slider_LevelO.SetActive (true);
		}
		if(ModI==1)
		{
			KillsO.SetActive (true);
		}
		if(ModI>0)
		{
			RestartO.SetActive (true);
		}
		TimeRespaun=2;
		Destroyer=0;


		CreateEvilF ();

		Evil_HP = 2;
	}
	public void Update()
	{
		if (AdmobT > 0) 
		{
			AdmobT--;
		}
		else
		{
			AdmobT = 0;
		}
	}
	public void Create_Evil ()
	{
		// Mode 0 only raises Score here, and silver is paid later in Show_Win. Mode 1 pays per
		// kill in tiers by total kills, and the other modes pay 1 per kill. For example, kill 30
		// in mode 1 pays 15 and sets Evil_HP to 30/3+2 = 12, because the division is already an
		// integer one.
		Kills++;
		if (ModI == 0)
		{
			Score++;

		}
		else if(ModI == 1)
		{
			Evil_HP = Mathf.FloorToInt (Kills / 3) + 2;
			if(Kills>100)
			{
				PlayerPrefs.SetInt ("Silver", PlayerPrefs.GetInt ("Silver") + 35);
				Score += 35;
			}

			else if(Kills>50)
			{
				PlayerPrefs.SetInt ("Silver", PlayerPrefs.GetInt ("Silver") + 25);
				Score += 25;
			}
			else if(Kills>25)
			{
				PlayerPrefs.SetInt ("Silver", PlayerPrefs.GetInt ("Silver") + 15);
				Score += 15;
			}
			else 
			{
				PlayerPrefs.SetInt ("Silver", PlayerPrefs.GetInt ("Silver") + 1);
				Score++;
			}
		}
		else 
		{
			Score++;
			PlayerPrefs.SetInt ("Silver", PlayerPrefs.GetInt ("Silver") + 1);

		}
		KillText_1.text = Kills.ToString ();
		Destroyer++;

		// Destroyer counts kills in the current wave. With _Level 3, the third kill ends the wave.
		if (Destroyer>= _Level)
		{
			if(ModI==0)
			{
				// Finds the spawned player by its clone name and disables its controller, so no
				// input is taken while the win is shown.
				GameObject.Find ("Archery_Character_AnimPos(Clone)").GetComponent<Controller.Character_Control> ().enabled = false;
				Char_Control.enabled = false;
				Points.text = Score.ToString ();
				StartCoroutine (Show_Win ());
			}
			else
			{
				
				Destroyer = 0;
				// When started through Menu.Current_Level_2, _Level is 1, so every kill ends a
				// wave and adds 1 to Score. Cup sprites are shown at scores 6, 9 and 12. Below 12
				// the player's HP is restored and enemies get one more HP, and at 12 the match
				// ends through LoseF with the top cup.
				if(ModI==2)
				{
					if(Score==6)
					{
						CubsO.GetComponent<Image>().sprite=Cups[0];
						CubsO.GetComponent<Animation> ().Play ();
					}
					else if (Score == 9) 
					{
						CubsO.GetComponent<Image>().sprite=Cups[1];
						CubsO.GetComponent<Animation> ().Play ();
					}
					else if (Score == 12) 
					{
						CubsO.GetComponent<Image>().sprite=Cups[2];
						CubsO.GetComponent<Animation> ().Play ();
					}
						if(Score<12)
						{
							Char_Control.Restart_HP ();
							Evil_HP++;
							Slider_Level.value = Evil_HP - 2;
							TimeRespaun = 3;
							Next_LevelAnim.SetTrigger ("NLA");
							StartCoroutine (Next_Wave());
						}
						else 
						{
							LoseF ();
						}
				}
				else if(ModI==1)
				{
					StartCoroutine (Next_Wave());
				}

			}
		}

	}
	/// <summary>
	/// The PlayerPrefs "Admob" flag alternates, so an interstitial is shown on every other win.
	/// </summary>
	IEnumerator Show_Win()
	{
		if(PlayerPrefs.GetInt("Admob") == 1) 
		{
			//Show the interstitial
			admob.Admob.Instance().showInterstitial();
			PlayerPrefs.SetInt ("Admob", 0);
		}
		else
		{
			PlayerPrefs.SetInt ("Admob", 1);
		}
		GameObject.Find ("Archery_Character_AnimPos(Clone)").GetComponent<Controller.Character_Control> ().enabled = false;
		// WaitForSeconds uses scaled time, so this wait must finish before timeScale is set to 0.
		yield return new WaitForSeconds(5);
		Time.timeScale = 0;
		WinO.SetActive (true);
		// In mode 0 the score is paid out as silver here. The double-coins button is offered in
		// modes 0 and 1, but not in mode 2.
		if (ModI == 0) 
		{
			PlayerPrefs.SetInt ("Silver", PlayerPrefs.GetInt ("Silver")+Score);
			DubleCoinsO.SetActive (true);
		}
		else if(ModI!=2)
		{
			DubleCoinsO.SetActive (true);
		}
	}
	IEnumerator Next_Wave()
	{
		if (ModI == 1) 
		{
			// In mode 1 the delay shrinks by 10% each wave, from 2 to 1.8 and then 1.62. Mode 2
			// resets it to 3 before each call.
			TimeRespaun *= 0.9f;
		}
		print (Time.time);
		yield return new WaitForSeconds(TimeRespaun);
		for (int i = 0; i < _Level; i++)
		{
			Destroy(Current_Evil_Stick [i]);
		}
		CreateEvilF ();
	}
	/// <summary>
	/// Spawns one, two or three enemies depending on _Level, each turned 90 degrees about Y.
	/// Integer Random.Range excludes its maximum, so Range(0, 8) gives 0 to 7 and Range(-2, -1)
	/// always gives -2.
	/// </summary>
	void CreateEvilF ()
	{
		if(_Level==1)
		{
			Current_Evil_Stick[0]=Instantiate (Evil_Stick, new Vector3 (Random.Range (0, 8), Random.Range (-2, 4), 0), Quaternion.Euler (0, 90, 0));
		}
		else if(_Level==2)
		{
			Current_Evil_Stick[0]=Instantiate (Evil_Stick, new Vector3 (Random.Range (2, 6), Random.Range (-2, 0), 0), Quaternion.Euler (0, 90, 0));
			Current_Evil_Stick[1]=Instantiate (Evil_Stick, new Vector3 ( Random.Range (2, 6), Random.Range (2, 4), 0), Quaternion.Euler (0, 90, 0));
		}
		else
		{
			Current_Evil_Stick[0]=Instantiate (Evil_Stick, new Vector3 (Random.Range (0, 8), Random.Range (-2, -1), 0), Quaternion.Euler (0, 90, 0));
			Current_Evil_Stick[1]=Instantiate (Evil_Stick, new Vector3 ( Random.Range (4, 8), Random.Range (1, 2), 0), Quaternion.Euler (0, 90, 0));
			Current_Evil_Stick[2]=Instantiate (Evil_Stick, new Vector3 ( Random.Range (3, 8), Random.Range (4, 5), 0), Quaternion.Euler (0, 90, 0));
		}
	}
	/// <summary>
	/// The player is destroyed at once, and RewardB makes the ad callback respawn it only once.
	/// </summary>
	public void RestartF()
	{
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResultReward;
		Advertisement.Show("rewardedVideo", options);


		Destroy (PLayerO_new);
		RewardB = true;
	}
	public void PuseGame()
	{
		// Disabling the controller keeps input from acting while time is frozen.
		Char_Control.enabled = false;
		SM.ButtonClick ();
		Time.timeScale=0;
		PauseMenu.SetActive (true);
	}
	public void ResumeGame()
	{
		Char_Control.enabled = true;
		SM.ButtonClick ();
		Time.timeScale=1;
		PauseMenu.SetActive (false);
	}
	public void Menu()
	{
		
		SM.ButtonClick ();

		SceneManager.LoadScene (0);
	}
	public void NextF()
	{
		// Mode 0 hides the result panels and activates EnemyO in the same scene, and the other
		// modes reload scene 1.
		if (ModI == 0) 
		{
			LoseO.SetActive (false);
			WinO.SetActive (false);
			EnemyO.SetActive (true);
		}
		else 
		{
			SceneManager.LoadScene (1);
		}
	}
	public void Current_Level(int i)
	{
		Time.timeScale=1;
		SM.ButtonClick ();
		PlayerPrefs.SetInt ("Level", i);
		PlayerPrefs.SetInt ("Mod", 0);
		SceneManager.LoadScene (1);
	}
	public void LoseF()
	{
		PauseO.SetActive (false);

		// An interstitial is considered at most once per 60 frames through AdmobT, and it is then
		// shown every other time through the "Admob" flag.
		if (AdmobT == 0)
		{
			AdmobT = 60;
			if(PlayerPrefs.GetInt("Admob") == 1) 
			{
				//Show the interstitial
				admob.Admob.Instance().showInterstitial();
				PlayerPrefs.SetInt ("Admob", 0);
			}
			else
			{
				PlayerPrefs.SetInt ("Admob", 1);
			}
		}
		if(ModI!=0)
		{
			Points_L.text = Score.ToString ();
		}
		GameObject.Find ("Archery_Character_AnimPos(Clone)").GetComponent<Controller.Character_Control> ().enabled = false;
		GoldsT.text = PlayerPrefs.GetInt ("Silver").ToString ();
		Char_Control.enabled = false;
		// Mode 2 always ends here and picks a cup by score: 6 to 8 gives the first cup, 9 to 11
		// the second, 12 or more the third, and below 6 shows the lose panel. A score of 10 shows
		// Cups[1].
		if(ModI==2)
		{
			DubleCoinsO.SetActive (true);
			WinO.SetActive (true);
			WinsIm.SetActive (false);
			CupsIm.SetActive (true);
			Points.text = Score.ToString ();
			if (Score > 11)
			{
				CupsIm.GetComponent<Image>().sprite =Cups[2];
			}
			else if (Score > 8)
			{
				CupsIm.GetComponent<Image>().sprite =Cups[1];
			}
			else if (Score > 5)
			{
				CupsIm.GetComponent<Image>().sprite =Cups[0];
			}
			else
			{
				WinO.SetActive (false);
				LoseO.SetActive (true);
			}
		}
		else
		{
			LoseO.SetActive (true);
		}
		Time.timeScale = 0;
	}
	public void Retryf()
	{
		SceneManager.LoadScene (1);
	}
	public void DoubleCoin()
	{
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResultdouble;
		Advertisement.Show("rewardedVideo", options);

	}
	public void ShopF(int i)
	{
		// Hides panel i and tells Shop_Manager which panel to reopen when the shop closes.
		PAnelLIst [i].SetActive (false);
		ShopO.SetActive (true);
		ShopO.GetComponent<Shop_Manager> ().BackPAnel = PAnelLIst [i];
	}
	/// <summary>
	/// The first TutorialF call shows the tutorial. Later calls close it only after TutorFin
	/// reports it finished, and they store "Start" = 1, which Menu.Start checks.
	/// </summary>
	bool TutorialB;
	public void TutorialF()
	{
		if (!TutorialB)
		{
			Tutorial.SetActive (true);
			TutorialB = !TutorialB;
		}
		else if(Tutorial.GetComponent<TutorFin>()._TutorFin)
		{
			Tutorial.SetActive (false);
			PlayerPrefs.SetInt ("Start", 1);
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Only a finished ad changes anything. On Skipped or Failed, silver stays unpaid and the
	/// double-coins button stays visible, so the player can try again.
	/// </summary>
	private void HandleShowResultdouble(ShowResult result )
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			// The score was already paid once (by Show_Win in mode 0, per kill in modes 1 and
			// 2), so paying it again doubles it: a score of 5 ends as 10 silver.
			PlayerPrefs.SetInt ("Silver",PlayerPrefs.GetInt("Silver")+Score);
			Score *= 2;
			Points.text = Score.ToString ();
			GoldsT.text = PlayerPrefs.GetInt ("Silver").ToString ();
			DubleCoinsO.SetActive (false);
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
	public int TestI;
	public Text TestT;
	/// <summary>
	/// Builds a new player from the prefab and refills Current_Evil_Stick through CreateEvilF. It
	/// opens the pause menu instead of resuming, so ResumeGame later enables the new controller and
	/// sets time scale back to 1.
	/// </summary>
	private void HandleShowResultReward(ShowResult result )
	{
		switch (result)
		{
		case ShowResult.Finished:
			if (RewardB)
			{
				RewardB = false;
				Debug.Log ("The ad was successfully shown.");
				GoldsT.text = PlayerPrefs.GetInt("Silver").ToString ();

				PlayerO.GetComponent<Controller.Character_Control>().enabled=true;
				PLayerO_new=Instantiate (PlayerO);
				Char_Control=PLayerO_new.GetComponent<Controller.Character_Control> ();
				Destroy (Current_Evil_Stick [0]);
				CreateEvilF ();
				LoseO.SetActive (false);

				PauseMenu.SetActive (true);
				PauseO.SetActive (true);
			}
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
	public bool RewardB;

}
