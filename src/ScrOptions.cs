/*
 * Runs the options screen. Sliders for music, sound and computer skill write straight to
 * AudioManager and gameManager, and each value is shown as a label riding on its slider thumb.
 * Show(ScrBack) records which screen opened options, so Back returns there with the same rotation.
 * Opening and closing both work while the game is paused, because the animation is timed in real
 * time.
 */
using UnityEngine;
using System.Collections;

public class ScrOptions : LorraTix
{
    public UISlider sliderMusic;
    public UISlider sliderSound;
    public UISlider sliderAI;
    public UILabel music_val_Label;
    public UILabel sound_val_Label;
    public UILabel CPU_val_Label;
    public AudioClip audioCheck;

    private AudioSource audioSource;

    /// <summary>
    /// Screens that can open options; the value stored in scr decides where Back goes.
    /// </summary>
    public enum ScrBack { home, tutorial, practice, pause, td }
	ScrBack scr;
	             
	public override void Awake()
    {
		scrOptions = this;
        base.Awake();
    }
    public void Show(ScrBack scr)
    {
		this.scr = scr;
        Show();
    }

    enum Buttons { Back, About, Return, Finish, Help, }
    
    public void OnBack()
    {
        StartCoroutine(OptionsOff(Buttons.Back));
    }
    public void OnAbout()
    {
        StartCoroutine(OptionsOff(Buttons.About));
    }
    public void OnHelp()
    {
        StartCoroutine(OptionsOff(Buttons.Help));
    }
	public void OnFinish()
	{
		// timeScale is restored before leaving, so the game is running again once the finish path
		// runs.
		Time.timeScale = 1;
		StartCoroutine(OptionsOff(Buttons.Finish));
    }

    IEnumerator OptionsOff(Buttons button)
    {
        // With timeScale 0, AnimationExtras.PlayOnce is used instead of animation.Play. The wait
        // below uses real time because scaled time does not advance while paused.
        if (Time.timeScale == 0)
        {
            GetComponent<AnimationExtras>().PlayOnce(animation["OptionsOff"]);
        }
        else
        {
            animation.Play("OptionsOff");
        }
        float pauseEndTime = Time.realtimeSinceStartup + animation["OptionsOff"].length;
        while ( Time.realtimeSinceStartup < pauseEndTime)
        {            
            yield return 0;
        }

        Hide();
        switch (button)
        {
            case Buttons.Back:
				// Each return target copies this screen's rotation so it faces the same player.
				switch (scr)
				{
					case ScrOptions.ScrBack.home:
						scrHome.transform.rotation = transform.rotation;
						scrHome.Show();
						break;
					case ScrOptions.ScrBack.pause:						
						// The pause scoreboard is brought back through Pause rather than Show.
						scrScoreBoardPause.Pause();
						scrScoreBoardPause.transform.rotation = transform.rotation;
						break;
					case ScrOptions.ScrBack.practice:
						scrScoreBoardPractise.Show();
						scrScoreBoardPractise.transform.rotation = transform.rotation;
						break;
					case ScrOptions.ScrBack.tutorial:
						scrTutorial.transform.rotation = transform.rotation;
						scrTutorial.Show();
						break;
					case ScrOptions.ScrBack.td:
						scrScoreBoardTD.transform.rotation = transform.rotation;
						scrScoreBoardTD.Retrieve();
						break;
				}
                break;
            case Buttons.About:
                scrAbout.Show();
				scrAbout.transform.rotation = transform.rotation;
                break;
            case Buttons.Help:
                tdScrHelp.Show();
                break;
            case Buttons.Finish:
				// If a tower defence scoreboard exists, the game returns home through
				// TowerDefense; otherwise the game manager finishes the run.
				if(scrScoreBoardTD)
				{
					TowerDefense.ReturnHome();
				}
				else
				{
                    gameManager.FinishProceed();
				}
                break;
            default:
                break;           
        }
    }

    public void SetSliders()
    {
        sliderMusic.sliderValue = AudioManager.MusicVolume;
        sliderSound.sliderValue = AudioManager.SoundVolume;
        sliderAI.sliderValue = gameManager.valAI;

        SetMusicLabelToSlider();
        SetSoundLabelToSlider();
        SetCPULabelToSlider();
    }

    public void SetMusicLabelToSlider()
    {
        // Slider values from 0 to 1 show as tenths, e.g. 0.5 shows as 5. The label follows the
        // thumb, 3 units nearer in z.
        music_val_Label.text = (sliderMusic.sliderValue * 10).ToString();
        music_val_Label.transform.localPosition = new Vector3(sliderMusic.thumb.localPosition.x, sliderMusic.thumb.localPosition.y, sliderMusic.thumb.localPosition.z - 3);

    }

    public void SetSoundLabelToSlider()
    {
        sound_val_Label.text = (sliderSound.sliderValue * 10).ToString();
        sound_val_Label.transform.localPosition = new Vector3(sliderSound.thumb.localPosition.x, sliderSound.thumb.localPosition.y, sliderSound.thumb.localPosition.z - 3);

    }

    public void SetCPULabelToSlider()
    {
        CPU_val_Label.text = (sliderAI.sliderValue * 10).ToString();
        CPU_val_Label.transform.localPosition = new Vector3(sliderAI.thumb.localPosition.x, sliderAI.thumb.localPosition.y, sliderAI.thumb.localPosition.z - 3);
    }

    public override void Show()
    {
        base.Show();
		
		TorrovanButton[] buttons = GetComponentsInChildren<TorrovanButton>();
		foreach(TorrovanButton button in buttons)
		{
            // Outside tower defence the Help button is hidden and Back is centred at y = -485.
            if (GameManager.IsTowerDefenceOn() == false)
			{			
				if(button.Type == ButtonType.Help)
				{
                    button.gameObject.SetActive(false);
				}
				else if(button.Type == ButtonType.Back)
				{
					button.transform.localPosition = new Vector3(0, -485, 0);
				}
			}
		}
        
        sliderMusic.gameObject.SetActive(true);
        sliderSound.gameObject.SetActive(true);
		sliderAI.gameObject.SetActive(true);

        // The opening clip uses the same paused-time handling as OptionsOff.
        if (Time.timeScale == 0)
        {
            GetComponent<AnimationExtras>().PlayOnce(animation["OptionsOn"]);
        }
        else
        {
            animation.Play("OptionsOn");
        }
        SetSliders();
        GetComponent<TorrovanRotation>().Reset();
    }

    private void OnMusicSliderChange(float val)
    {
        // Each slider handler reads the slider itself, stores the value, then moves the value
        // label to the new thumb position.
        AudioManager.MusicVolume = sliderMusic.sliderValue;
        SetMusicLabelToSlider();
    }

    private void OnSoundSliderChange(float val)
    {
        AudioManager.SoundVolume = sliderSound.sliderValue;
        SetSoundLabelToSlider();
    }

    private void OnCPUSliderChange(float val)
    {
        gameManager.valAI = sliderAI.sliderValue;
        SetCPULabelToSlider();
    }

}
