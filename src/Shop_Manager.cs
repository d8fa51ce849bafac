using UnityEngine;

/// <summary>
/// The shop. Item_0 to Item_4 raise arrow damage and Item_5 to Item_8 max HP: 0 is not owned, 1 owned
/// and 2 in use, one of each group at a time.
/// </summary>
public class Shop_Manager : MonoBehaviour {
	public GameObject BackPAnel;
	public int[] Prices;

	/// <summary>
	/// Buys item i with silver when it is not owned; when it is, puts it in use and puts the one in
	/// use of its group back to owned.
	/// </summary>
	public void ItemF(int i)
	{
		if (PlayerPrefs.GetInt ("Item_" + i) == 0)
		{
			if (PlayerPrefs.GetInt ("Silver") >= Prices [i])
			{
				PlayerPrefs.SetInt ("Silver", PlayerPrefs.GetInt ("Silver") - Prices [i]);
				PlayerPrefs.SetInt ("Item_" + i, 1);
			}
		}
		else
		{
			for (int j = i < 5 ? 0 : 5; j <= (i < 5 ? 4 : 8); j++)
			{
				if (PlayerPrefs.GetInt ("Item_" + j) == 2)
				{
					PlayerPrefs.SetInt ("Item_" + j, 1);
				}
			}
			PlayerPrefs.SetInt ("Item_" + i, 2);
		}
	}
	public void BackF()
	{
		gameObject.SetActive (false);
		BackPAnel.SetActive (true);
	}
}
