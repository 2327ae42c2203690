/*
 * Central sound player: it takes the shared Settings from the GameController on the same
 * GameObject and drives a music AudioSource whose volume switches between a play level and a
 * quieter game-over level. It also plays one-shot effect clips through this object's own
 * AudioSource. Music and effects are gated separately: IsMusicOn decides whether music may play,
 * and IsSoundOn is checked on every effect call, so a changed flag applies from the next call.
 */
using UnityEngine;

public class AudioManager: MonoBehaviour
{
	private const float PLAY_MUSIC_VOLUME = 0.7f;
	private const float GAME_OVER_MUSIC_VOLUME = 0.3f;

	/// <summary>
	/// TurnMusicOn and TurnSoundOn write their flags into this shared object rather than keeping a
	/// local copy.
	/// </summary>
	private Settings settings;

	public AudioSource music;

	public AudioClip buttonSound;

	public AudioClip collectCoin1Sound;
	public AudioClip collectCoin2Sound;
	public AudioClip collectCoin3Sound;
	public AudioClip buyItemSound;
	public AudioClip collectGemSound;
	public AudioClip collectLetterSound;
	public AudioClip collectShieldSound;
	public AudioClip completeSound;
	public AudioClip continueGameSound;
	public AudioClip enemyJumpSound;
	public AudioClip enemyKilledSound;
	public AudioClip sideSpringSound;
	public AudioClip springSound;
	public AudioClip useJetpackSound;
	public AudioClip useScoreBoosterSound;
	public AudioClip detonateBombSound;
	public AudioClip jumpSound;
	public AudioClip fallSound;
	public AudioClip dieSound;
	public AudioClip hiSound;
	public AudioClip helloSound;

	public void Awake() 
	{
		settings = GetComponent<GameController>().Settings;
		SetMusicVolumeToPlayLevel();
		// The volume is set before playback starts, so music begins at 0.7 rather than at the
		// level configured on the source.
		TurnMusicOn(settings.IsMusicOn);
	}

	void Update () 
	{
	
	}


	public void SetMusicVolumeToPlayLevel()
	{
		music.volume = PLAY_MUSIC_VOLUME;
	}

	public void SetMusicVolumeToGameOverLevel()
	{
		music.volume = GAME_OVER_MUSIC_VOLUME;
	}


	public void TurnMusicOn(bool on) 
	{
		settings.IsMusicOn = on;
		if (settings.IsMusicOn) music.Play ();
		else music.Stop ();
	}

	/// <summary>
	/// Stops playback without touching IsMusicOn, so UnmuteMusic can later resume only if music is
	/// enabled in the settings.
	/// </summary>
	public void MuteMusic() 
	{
		music.Stop ();
	}

	public void UnmuteMusic() 
	{
		if (settings.IsMusicOn)
			music.Play ();
	}

	public void TurnSoundOn(bool on) 
	{
		settings.IsSoundOn = on;
	}

	private void PlayAudio(AudioClip clip, float volumeScale = 1f) 
	{
		if (settings.IsSoundOn) 
		{
			// The AudioSource is looked up on each call; PlayOneShot lets several clips overlap on
			// it, each scaled by volumeScale.
			AudioSource audio = GetComponent<AudioSource>();
			audio.PlayOneShot(clip, volumeScale);
		}
	}
	public void PlayButtonPressed() { PlayAudio (buttonSound, 1f); }
	public void PlaySayHello() { PlayAudio (helloSound, 1f); }
	public void PlaySayHi() { PlayAudio (hiSound, 1f); }

	public void PlayJump() { PlayAudio (jumpSound, 1f);}
	public void PlaySpringJump() { PlayAudio (springSound, 1f);}
	public void PlaySideSpringJump() { PlayAudio (sideSpringSound, 1f);}

	public void PlayCollectCoin1() { PlayAudio (collectCoin1Sound, 1f); }
	public void PlayCollectCoin2() { PlayAudio (collectCoin2Sound, 1f); }
	public void PlayCollectCoin3() { PlayAudio (collectCoin3Sound, 1f); }
	/// <summary>
	/// The gem clip plays at 0.6 of its volume and the daily-letter clip below plays at 2; every
	/// other effect plays at 1.
	/// </summary>
	public void PlayCollectGem() { PlayAudio (collectGemSound, 0.6f); }
	public void PlayCollectShield() { PlayAudio (collectShieldSound, 1f); }

	public void PlayActivateBomb() { PlayAudio (detonateBombSound, 1f); }

	public void PlayKillEnemy() { PlayAudio (enemyKilledSound, 1f); }

	public void PlayDieFromEnemy() { PlayAudio (dieSound, 1f); }
	public void PlayFallDownAndDie() { PlayAudio (fallSound, 1f); }

	public void PlayScoreBoosterActivated() { PlayAudio (useScoreBoosterSound, 1f); }
	public void PlayHeadStartActivated() { PlayAudio (useJetpackSound, 1f); }

	public void PlayDailyLetterCollected() { PlayAudio (collectLetterSound, 2f); }
	public void PlayDailyChallengeCompleted() { PlayAudio (completeSound, 1f); }

	/// <summary>
	/// Mission, mission-set and daily-challenge completion all share completeSound.
	/// </summary>
	public void PlayMissionCompleted() { PlayAudio (completeSound, 1f); }
	public void PlayMissionSetCompleted() { PlayAudio (completeSound, 1f); }

	public void PlayEnemyJump() { PlayAudio (enemyJumpSound, 1f); }

	public void PlayContinueGame() { PlayAudio (continueGameSound, 1f); }

	public void PlayShopBuyItem() { PlayAudio (buyItemSound, 1f); }
}
