/*
 * Runs the ending as a phase machine selected by currentPhase. In phase 0 the endingImages are
 * shown one after another: each advances on Attack after its minimum time, or on its own after its
 * maximum, and can schedule one BGM fade-out and one fade-in. In phase 1 Credit1 waits, then
 * scrolls upward, then Credit2 scrolls. When Credit2 has scrolled its full height, UILoading is
 * asked to load TitleMenu and the phase becomes 2, in which nothing further happens here.
 * Separately, Update restarts BgmPlayer with a 3-second fade-in once bgmTimerOffset seconds have
 * passed, and calls UpdateMovie every frame after the phase step.
 */
using UnityEngine;

public partial class EndingController : MonoBehaviour {
	
	/// <summary>
	/// Settings for one ending image; every time in it is in seconds from the moment the image
	/// became current, as counted by pastTimeInCurrentImage.
	/// </summary>
	[System.Serializable]
	public class EndingImage {
		/////// world状態のキーを書くのが面倒なのでエンディング絵を表示後
		/////// キーを押す？BGMはendingで管理

		public GameObject image;
		public bool allowInputToNext = true;
		public float fadeinTime = 0.5f;

		/// <summary>
		/// Attack is ignored until minTimeToAllowInput has passed, while maxTimeToShow advances the
		/// image even when allowInputToNext is false.
		/// </summary>
		public float minTimeToAllowInput = 1.0f;
		public float maxTimeToShow       = 5.0f;
		public bool  doFadeoutBgm        = false;
		/// <summary>
		/// beginTime is the offset into the image's display at which the fade starts, and spanTime
		/// is the fade length sent to BgmPlayer; alreadyFade latches so the fade is sent once, and
		/// being internal it is not set from the Inspector.
		/// </summary>
		[System.Serializable]
		public class FadeInformation
		{
			public float beginTime;
			public float spanTime;
			internal bool alreadyFade = false;
		}
		public FadeInformation fadeoutBgmInfo = new FadeInformation();
		public bool  doFadeinNewBgm      = false;
		public AudioClip fadeinBgm;
		/// <summary>
		/// Multiplied by the current SE volume to give the new clip's maximum volume, e.g. SE 0.8 ×
		/// 0.5 = 0.4.
		/// </summary>
		public float fadeinBgmVolume     = 1.0f;
		public FadeInformation fadeinInfo = new FadeInformation();
	}
	
	[System.Serializable]
	public class CreditInformation
	{
		public GameObject endCreditObject;
		public float fadeTimeToEndCredit = 2.0f;
		public float delayTimeToStartCreditMovie = 2.0f;
		public float timeToReturnToTitleAfterFinish = 3.0f;
		/// <summary>
		/// Negative means the credits have not yet been seen as finished; it is set on the first
		/// finished frame.
		/// </summary>
		internal float endTime = -1.0f;
		internal MovieTexture endCredit = null;
	}
	public CreditInformation creditInformation = new CreditInformation();
	/// <summary>
	/// Seconds after Start before BgmPlayer is stopped and faded back in.
	/// </summary>
	public float bgmTimerOffset = 4.5f;
	/// <summary>
	/// Seconds Credit1 stays still after it is found before it starts scrolling and EndCredit is
	/// destroyed.
	/// </summary>
	public float waitTimeForCredit1 = 8.5f;
	/// <summary>
	/// Upward scroll rate of both credits in local units per second, also the divisor for their
	/// scroll durations.
	/// </summary>
	public float speed = 100.0f;

	float timer = 0.0f;

	/// <summary>
	/// Advances only while UpdatePhase1 runs, so phase 1 timings start when phase 1 begins.
	/// </summary>
	float pastTimeInPhase1 = 0.0f; // ビデオ終了後。
	float timerForBgm = 0.0f;
	GameObject bgmPlayer;
	
	// Use this for initialization
	void Start () {
		creditInformation.endCredit = null;
		timerForBgm = 0.0f;
		GameObject bgmPlayer = GameObject.Find("BgmPlayer");
		bgmPlayer.audio.Stop();
		StartMovie();
	}

	// Update is called once per frame
	void Update () {
		// A negative value turns this block off; it is set to -1 after firing so the BGM restart
		// happens once.
		if (timerForBgm >= 0.0f)
		{
			timerForBgm += Time.deltaTime;
			
			if (timerForBgm >= bgmTimerOffset)
			{
				GameObject bgmPlayer = GameObject.Find ("BgmPlayer");
				bgmPlayer.audio.Stop();
				// The maximum volume is BgmResouce's AudioSource volume times the current SE
				// volume.
				bgmPlayer.SendMessage ("ChangeMaxVolume", GameObject.Find ("BgmResouce").audio.volume*ConfigUnity.getCurrentSEVolume ());
				bgmPlayer.SendMessage ("SetFadeinTime", 3.0f);
				bgmPlayer.SendMessage ("CustomFadeIn");
				
				timerForBgm = -1.0f;
			}
		}
		
		switch (currentPhase)
		{
		case 0:
			UpdatePhase0();
			break;
		case 1:
			UpdatePhase1();
			break;
		default:
			// Update Phase 2, maybe loading now.
			break;
		}
		
		pastTimeTotal += Time.deltaTime;
		UpdateMovie();
	}
	
	///////////////////////////////////////////////////////////
	/// Player up ending
	/// EndingImageの配列の画像を出しながらキー押しを待つ。
	/// 最後の画像を出し終わったらEndCreditVideoを再生する。
	
	public EndingImage[] endingImages;

	/// <summary>
	/// Index into endingImages; it reaches endingImages.Length after the last image has been
	/// passed.
	/// </summary>
	int currentIndex = 0;
	float pastTimeTotal = 0.0f;
	float pastTimeInCurrentImage = 0.0f;
	int currentPhase = 0;
	void UpdatePhase0()
	{
		// With an empty array, or once every image is done, control passes straight to phase 1.
		if (currentIndex >= endingImages.Length){
			// should do Phase1 by Ad hoc
			currentPhase = 1;
			return;
		}
		
		EndingImage current = endingImages[currentIndex];
		bool wantToGoNext = false;
		
		if ((pastTimeInCurrentImage >= current.minTimeToAllowInput) &&
		    (current.allowInputToNext                              ) &&
		    cInput.GetButtonDown("Attack")){
				wantToGoNext = true;
		}
		
		if (pastTimeInCurrentImage >= current.maxTimeToShow) {
			wantToGoNext = true;
		}
		
		// The flag is set even when BgmPlayer is not found, so the fade is not retried on later
		// frames.
		if (current.doFadeoutBgm &&
			!current.fadeoutBgmInfo.alreadyFade &&
			pastTimeInCurrentImage >= current.fadeoutBgmInfo.beginTime
		    ) {
			GameObject bgmPlayer = GameObject.Find("BgmPlayer");
			if (bgmPlayer != null) {
				bgmPlayer.SendMessage("SetFadeoutTime", current.fadeoutBgmInfo.spanTime);
				bgmPlayer.SendMessage("CustomFadeOut");
			}
			current.fadeoutBgmInfo.alreadyFade = true;
		}
		
		if (current.doFadeinNewBgm &&
			current.fadeinBgm != null &&
			!current.fadeinInfo.alreadyFade &&
			pastTimeInCurrentImage >= current.fadeinInfo.beginTime
			) {
			GameObject bgmPlayer = GameObject.Find("BgmPlayer");
			if (bgmPlayer != null) {
				// Looping is turned off before the clip is swapped, so the new clip plays once.
				bgmPlayer.audio.loop = false;
				bgmPlayer.SendMessage("ChangeAudioClip", current.fadeinBgm);
				bgmPlayer.SendMessage("ChangeMaxVolume", ConfigUnity.getCurrentSEVolume() * current.fadeinBgmVolume);
				bgmPlayer.SendMessage("SetFadeinTime", current.fadeinInfo.spanTime);
				bgmPlayer.SendMessage("CustomFadeIn");
			}
			current.fadeinInfo.alreadyFade = true;
		}
		
		if (wantToGoNext)
		{
			// More images remain: the next image is faded to opaque over its own fadeinTime, and
			// the current image is not faded here.
			if (currentIndex + 1 < endingImages.Length)
			{
				EndingImage next = endingImages[currentIndex + 1];
				
				TweenColor.Begin (next.image, next.fadeinTime, new Color(1,1,1,1));
			}
			else
			{
				// Last image: it fades out over fadeTimeToEndCredit, all earlier images are made
				// transparent almost at once, and the credits phase starts.
				TweenColor.Begin(current.image, creditInformation.fadeTimeToEndCredit, new Color(1,1,1,0));
				for (int i = 0; i < endingImages.Length - 1; ++i)
				{
					TweenColor.Begin(endingImages[i].image, 0.0001f, new Color(1,1,1,0));					
				}
				currentPhase = 1;
			}
		
			// Both branches reset the per-image timer and move the index on, so the next image's
			// times start from zero.
			pastTimeInCurrentImage = 0.0f;
			currentIndex++;
		}
		else
		{
			// Time is counted only on frames that do not advance.
			pastTimeInCurrentImage += Time.deltaTime;
		}
	}
	
	///////////////////////////////////////////////////////////
	/// The End
	/// EndCreditVideoを再生する
	GameObject credit1 = null;
	GameObject credit2 = null;
	void UpdatePhase1()
	{
		// Credit1 is looked up once the delay has passed and only while it is still null, so the
		// setup below runs once.
		if (pastTimeInPhase1 >= creditInformation.delayTimeToStartCreditMovie)
		{
			if (credit1 == null)
			{
				credit1 = GameObject.Find ("Credit1");
				// Scroll time before Credit2 starts, e.g. localScale.y 5200 with speed 100 gives
				// (5200 − 1200) / 100 = 40 seconds.
				timeForCredit1Moving = (credit1.transform.localScale.y - 1200.0f)/speed;
				
				TweenColor.Begin(credit1, 0.5f, new Color(1, 1, 1, 1));
			}
		}

		if (credit1 != null)
		{
			// Counts from the frame Credit1 was found, so waitTimeForCredit1 is measured from
			// there.
			credit1_timer1 += Time.deltaTime;
			
			if (credit1_timer1 >= waitTimeForCredit1)
			{
				// stop object of the end credit
				GameObject endCreditObject = GameObject.Find ("EndCredit");
				if (endCreditObject != null)
				{
					// GameObject.Find returns null once the object is gone, so this destroy
					// happens on one frame.
					Destroy(endCreditObject);
				}

				// move credit
				credit1.transform.localPosition = new Vector3(credit1.transform.localPosition.x, 
			                                             			  credit1.transform.localPosition.y + Time.deltaTime * speed, 
			                                             			  credit1.transform.localPosition.z);
				
				// Credit2 starts once Credit1 has scrolled for timeForCredit1Moving; Credit1 keeps
				// scrolling after that.
				if ((credit1_timer1 - waitTimeForCredit1) >= timeForCredit1Moving)
				{
					if (credit2 == null)
					{
						// start credit 2
						credit2 = GameObject.Find ("Credit2");
						// Credit2 scrolls for its full height, e.g. localScale.y 3000 with speed
						// 100 gives 30 seconds.
						timeForCredit2Moving = credit2.transform.localScale.y/speed;
					}
				}
			}
		}

		if (credit2 != null)
		{
			if (!finished)
			{
				// move credit
				credit2.transform.localPosition = new Vector3(credit2.transform.localPosition.x, 
			                                             			  credit2.transform.localPosition.y + Time.deltaTime * speed, 
			                                             			  credit2.transform.localPosition.z);
				
				credit2_timer1 += Time.deltaTime;
				
				if (credit2_timer1 >= timeForCredit2Moving)
				{
					// end credit
					finished = true;
					// The phase 1 time at which scrolling ended is kept to time the return to the
					// title.
					finished_time = pastTimeInPhase1;
				}
			}
		}

		if (finished)
		{
			bool shouldReturnToTitle = false;
			
			if (creditInformation.endTime < 0.0f)
			{
				creditInformation.endTime = pastTimeInPhase1;
			}
			else
			{
				// e.g. finished at 75 s with timeToReturnToTitleAfterFinish 3 gives a return at 78
				// s or later; this check runs only on frames after endTime was recorded.
				if ((pastTimeInPhase1 - finished_time) >= creditInformation.timeToReturnToTitleAfterFinish)
				shouldReturnToTitle = true;
			}
		
			if (shouldReturnToTitle)
			{
				// Phase 2 stops UpdatePhase1 from running, so the title load is requested once.
				currentPhase = 2;
				GameObject nowLoadingObject = GameObject.Find("UILoading");
				nowLoadingObject.SendMessage ("SetFadeTime", 1.0f);
				nowLoadingObject.SendMessage ("SetAnimationFlag", false);
				nowLoadingObject.SendMessage("NowLoadingStart", "TitleMenu");
			}
		}
		
		pastTimeInPhase1 += Time.deltaTime;
	}

	float waitTime = 1.0f;

	float credit1_timer1 = 0.0f;
	float credit2_timer1 = 0.0f;
	float timeForCredit1Moving = 40.0f;
	float timeForCredit2Moving = 40.0f;
	bool  finished = false;
	float finished_time = 0.0f;
}
