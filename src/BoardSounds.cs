using UnityEngine;

/// <summary>
/// Plays the match's sounds while sound is on.
/// </summary>
public class BoardSounds : MonoBehaviour
{
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip pop;
    [SerializeField] AudioClip smoke;
    [SerializeField] AudioClip miss;
    [SerializeField] AudioClip notFound;
    [SerializeField] AudioClip swap;
    [SerializeField] AudioClip swapFinish;
    [SerializeField] AudioClip explotion;
    [SerializeField] AudioClip star;
    [SerializeField] AudioClip clock;
    [SerializeField] AudioClip flyingStar;
    [SerializeField] AudioClip flyingClock;
    [SerializeField] AudioClip click;
    [SerializeField] AudioClip gameOver;
    // The clip for n is at index n - 1.
    [SerializeField] AudioClip[] countDown;

    public void PlayPop() { Play(pop); }
    public void PlaySmoke() { Play(smoke); }
    public void PlayMiss() { Play(miss); }
    public void PlayNotFound() { Play(notFound); }
    public void PlaySwap() { Play(swap); }
    public void PlaySwapFinish() { Play(swapFinish); }
    public void PlayExplotion() { Play(explotion); }
    public void PlayStar() { Play(star); }
    public void PlayClock() { Play(clock); }
    public void PlayFlyingStar() { Play(flyingStar); }
    public void PlayFlyingClock() { Play(flyingClock); }
    public void PlayClick() { Play(click); }
    public void PlayGameOver() { Play(gameOver); }
    public void PlayCountDown(int number) { Play(countDown[number - 1]); }

    void Play(AudioClip clip)
    {
        if (GameGeneralManager.gameGeneralManager.soundIsOn)
        {
            audioSource.PlayOneShot(clip);
        }
    }
}
