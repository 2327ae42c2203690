/*
 * Copies the game controller's coin count into a text label whenever it changes. Starting at -1
 * forces a write on the first frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsController : MonoBehaviour {

	public GameController gc;
	public Text coinsText;

	private int coins = -1;

	// Update is called once per frame
	public void Update () {
		if(coins != gc.GetCoins())
		{
			coins = gc.GetCoins();
			coinsText.text = coins.ToString();
		}
	}
}
