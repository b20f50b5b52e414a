/*
 * Runs the intro sequence. On wake it plays the intro animation and sounds, or, when the game
 * state is not INTRO, removes the intro decor and starts the breathing and ambient sounds
 * directly. While the state is INTRO, Update eases the material's colour alpha toward 1 or 0,
 * following the flag that show, hide and fastShow set. gotoPlayMode switches the state to PLAY,
 * which stops the fading and leaves the last alpha in place.
 */
using UnityEngine;

public class IntroControl : MonoBehaviour {
	public Material mat;
	private Animation anim;
	public GameObject introDecor;
	
	private Color color = Color.black;
	private bool isShow;
	public AudioSource breathAudioSrc;
	public AudioSource ambientAudioSrc;
	public AudioSource fireAudioSrc;
	public AudioSource introAudioSrc;
	
	void Awake () {
		anim = GetComponent<Animation>();
		if(GameStates.currentState!=GameState.INTRO)
		{
			Destroy(introDecor);
			breathAudioSrc.Play();
			ambientAudioSrc.Play();
		}
		else
		{
			fireAudioSrc.Play();
			introAudioSrc.Play();
			anim.Play("intro");
		}
	}
	
	public void show()
	{
		isShow = true;
	}
	public void hide()
	{
		isShow = false;
	}
	
	public void fastShow()
	{
		// Skips the fade by setting full alpha at once; Update then holds it at 1 while the flag
		// stays set.
		color.a = 1f;
		mat.SetColor("_Color", color);
		isShow = true;
	}
	
	public void playAmbientSound()
	{
		ambientAudioSrc.Play();
		// Volume is zeroed after Play so that Update fades it in; at a rate of 6 per second it
		// closes about a tenth of the remaining gap each frame at 60 fps.
		ambientAudioSrc.volume = 0f;
	}
	
	public void playBreathSound()
	{
		breathAudioSrc.Play();
	}
	public void stopBreathSound()
	{
		breathAudioSrc.Stop();
	}
	
	public void gotoPlayMode()
	{
		anim.Stop();
		transform.localPosition = Vector3.zero;
		GameStates.currentState = GameState.PLAY;
		breathAudioSrc.Play();
		
		Destroy(introDecor, 2f);
	}
	
	void Update () {
		
		if(ambientAudioSrc.isPlaying)
		{
			ambientAudioSrc.volume = Mathf.Lerp(ambientAudioSrc.volume, 1f, 6f*Time.deltaTime);
		}
		else
		{
			ambientAudioSrc.volume = 0f;
		}
		
		if(GameStates.currentState==GameState.INTRO)
		{
			if(isShow == true)
			{
				color.a = Mathf.Lerp(color.a, 1f, 8f*Time.deltaTime);
				mat.SetColor("_Color", color);
			}
			else
			{
				color.a = Mathf.Lerp(color.a, 0f, 8f*Time.deltaTime);
				mat.SetColor("_Color", color);
			}
		}
	}
}
