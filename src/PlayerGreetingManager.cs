/*
 * Plays a random greeting through the AudioManager: Random.Range(0, 5) yields 0 to 4, so hi and
 * hello each play one time in five, and nothing plays otherwise.
 */
using UnityEngine;

public class PlayerGreetingManager : MonoBehaviour
{

    public AudioManager am;

    public void PlayGreeting()
    {
        switch (Random.Range(0, 5))
        {
            case 0:
                am.PlaySayHi();
                break;
            case 1:
                am.PlaySayHello();
                break;
        }
    }
}
