/*
 * Runs the end-of-round result panel. Init caches child widgets by path and must run before
 * SetProperty. Each round, SetProperty stores the new best score and level in
 * GameDataManager.GameData, grants coins, resets the labels, may open the gift popup, and saves.
 * Update then steps FinishState one frame at a time from StageShow through ScoreShow, BonusShow,
 * ScoreAdd and BestShow to HighScore or None, pausing while the gift popup is up. Alongside that,
 * Update handles restart requests from VB.Init.RestartType by flying a shine along a Bezier curve,
 * and regrows energy on a timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class FinishScene : MonoBehaviour {

	public AudioClip au_newrecord;

	private Text lb_energy;
	private Text lb_energy_time;
	private Text lb_heart;
	private Text lb_coin;

	private SpriteBase lb_stage;
	private SpriteBase lb_score;
	private SpriteBase lb_bonus;
	private SpriteBase lb_shine;
	private SpriteBase lb_best;

	private Transform trans_coin;

	private Image im_newrecord;

	/// <summary>
	/// Current step of the result animation; Update advances it, and after the new-record badge
	/// ChangeState advances it.
	/// </summary>
	private FinishState FinishState;
	
	private int ScoreValue;

	private bool IsNewHighestScore;

	private float DelayTimeForAddScore;

	private bool IsCheckUnlock;

	/// <summary>
	/// Four Bezier control points for the shine: 0 is its start, 3 is set in Init, and 1 and 2 are
	/// picked at random on each restart.
	/// </summary>
	private Vector2[] lb_shine_pos;

	private BezierCurves EnergyShineMove;
	/// <summary>
	/// Unscaled seconds since the shine finished fading in. It is added to the curve parameter
	/// every frame, so the flight speeds up.
	/// </summary>
	private float WaitingTime;
	private bool IsEnergyShineMove;

	/// <summary>
	/// Set when button 3 is pressed mid-flight; Update then cancels the flight and refunds one
	/// energy.
	/// </summary>
	private bool IsUndoPlay;
	
	// Use this for initialization
	void Start () {}

	/// <summary>
	/// Must run before SetProperty and Update, since every widget field stays null until these Find
	/// calls run.
	/// </summary>
	public void Init () {
		im_newrecord = transform.Find ("im_mask/im_bg/im_newrecord").GetComponent<Image> ();
		im_newrecord.gameObject.SetActive (false);
		lb_heart = transform.Find("im_mask/im_bg/lb_heart").GetComponent<Text>();
		lb_stage = transform.Find("im_mask/im_bg/lb_stage").GetComponent<SpriteBase>();
		lb_score = transform.Find("im_mask/im_bg/lb_score").GetComponent<SpriteBase>();
		lb_bonus = transform.Find("im_mask/im_bg/lb_bonus").GetComponent<SpriteBase>();
		lb_best = transform.Find("im_mask/im_bg/lb_best").GetComponent<SpriteBase>();
		lb_energy = transform.Find("im_mask/im_energy_box/lb_value").GetComponent<Text>();
		lb_energy_time = transform.Find ("im_mask/im_energy_box/lb_time").GetComponent<Text>();
		lb_shine = transform.Find ("im_mask/lb_shine").GetComponent<SpriteBase>();
		trans_coin = transform.Find ("im_mask/im_bg/im_coin");
		lb_coin = trans_coin.Find("lb_coin").GetComponent<Text>();
		trans_coin.gameObject.SetActive (false);
		lb_shine_pos = new Vector2[4];
		Vector2 v = transform.Find ("im_mask/im_bg/btn_restart").GetComponent<RectTransform> ().anchoredPosition;
		lb_shine_pos [0] = lb_shine.Position;
		// End point of the flight: half of Config.ScreenWidthR and ScreenHeightR toward the lower
		// left, lifted by the restart button's y.
		lb_shine_pos [3] = new Vector2 (-Config.ScreenWidthR / 2f, -Config.ScreenHeightR / 2f + v.y);
	}

	public void SetProperty () {
		VB.Init.ChangePopScene(SceneCategory.FinishScene,true);
		im_newrecord.gameObject.SetActive (false);
		DelayTimeForAddScore = 0f;
		IsCheckUnlock = false;
		FinishState = FinishState.StageShow;
		// The record check uses score plus bonus at once, before the bonus is counted into the
		// score label; a tie is not a new record.
		ScoreValue = VB.Init.TotalScorePerRound + VB.Init.TotalScoreBonusPerRound;
		int highestscore = GameDataManager.GameData.TheHighestScore[VB.Init.CityIndex];
		IsNewHighestScore = highestscore < ScoreValue;
		if(IsNewHighestScore)
			GameDataManager.GameData.TheHighestScore[VB.Init.CityIndex] = ScoreValue;
		// The best level is raised on its own, even when the score is not a record.
		if(GameDataManager.GameData.TheHighestLevel[VB.Init.CityIndex] < VB.Init.TotalStagePerRound)
			GameDataManager.GameData.TheHighestLevel[VB.Init.CityIndex] = VB.Init.TotalStagePerRound;
		//保存数据到服务器
		GameServicesManager.Init.SubmitScore (VB.Init.CityIndex, ScoreValue);

		lb_heart.text = GameDataManager.GameData.TotalHeartCount.ToString();
		
		// Each label starts hidden, transparent and at four times its size; Update fades and
		// shrinks it in.
		lb_stage.Text.text = VB.Init.TotalStagePerRound.ToString();
		lb_stage.Opacity = 0f;
		lb_stage.Scale = 4f;
		lb_stage.Visible = false;

		lb_score.Text.text = VB.Init.TotalScorePerRound.ToString();
		lb_score.Opacity = 0f;
		lb_score.Scale = 4f;
		lb_score.Visible = false;
		
		lb_bonus.Text.text = VB.Init.TotalScoreBonusPerRound.ToString();
		lb_bonus.Opacity = 0f;
		lb_bonus.Scale = 4f;
		lb_bonus.Visible = false;
		
		lb_best.Text.text = GameDataManager.GameData.TheHighestScore[VB.Init.CityIndex].ToString();
		lb_best.Opacity = 0f;
		lb_best.Scale = 4f;
		lb_best.Visible = false;

		// Energy below max starts regrowth; the timer's start time is left as saved.
		if (GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount) {
			GameDataManager.GameData.IsGrowingEnergy = true;
		}
		lb_energy.text = string.Format ("{0}/{1}", GameDataManager.GameData.TotalEnergyCount.ToString (), GameDataManager.GameData.MaxEnergyCount
		                                .ToString ());
		lb_energy_time.text = System.DateTime.Now.ToString("mm:ss");
		// Hidden until Update has a countdown to show.
		lb_energy_time.gameObject.SetActive (false);

		lb_shine.Position = lb_shine_pos[0];
		lb_shine.Visible = false;

		trans_coin.gameObject.SetActive (false);
		// Coins are the stages beyond Config.BonusCoinStageIndex. If that index were 10, ending on
		// stage 12 would add 2 coins.
		int rewardcoin = VB.Init.TotalStagePerRound - Config.BonusCoinStageIndex;
		if (rewardcoin > 0) {
			trans_coin.gameObject.SetActive (true);
			lb_coin.text = rewardcoin.ToString ();
			GameDataManager.GameData.TotalCoinCount += rewardcoin;
		}
		
		bool ispoup = false;
		// Random.Range with ints returns 0 to 99, so PopupAdGiftPby works as a percent. The gift
		// popup shows at most once, since IsPopupAdGift is saved; otherwise a full-screen ad is
		// refreshed.
		if (!GameDataManager.GameData.IsPopupAdGift && Random.Range(0, 100) < Config.PopupAdGiftPby) {
			Application.LoadLevelAdditive(SceneCategory.GiftScene.ToString());
			GameDataManager.GameData.IsPopupAdGift = true;
			ispoup = true;
		}
		if(!ispoup)
		{
			ADController.Init.RefreshFullAd(1);
		}
		// Saves after the record, level, coin and popup changes above.
		GameDataManager.Init.SaveData();
	}

	//参数i表示按钮的编号
	public void OnClick (int i) {
		// While the shine flies, buttons 0 to 2 are ignored; button 3 still works so the restart
		// can be undone.
		if(i <= 2 && IsEnergyShineMove)
			return;

		AudioManager.Init.PlayBtnClick ();
		switch (i) {
		case 0:
			VB.Init.CartCategory = GoodCategory.Energy;
			Application.LoadLevelAdditive (SceneCategory.CartScene.ToString ());
			break;
		case 1:
			GameHelper.Init.CheckRestartState(false);
			break;
		case 2:
			GameServicesManager.Init.ShowBoardUI(VB.Init.CityIndex);
			break;
		case 3:
			if(IsEnergyShineMove)
				IsUndoPlay = true;
			else
			{
				// An undo still pending at this point gets its energy refund before the level
				// scene loads.
				if(IsUndoPlay && GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount)
				{
					GameDataManager.GameData.TotalEnergyCount ++;
				}
				VB.Init.ChangePopScene(SceneCategory.FinishScene, false);
				Application.LoadLevel (SceneCategory.LevelScene.ToString ());
			}
			break;
		default:
			break;
		}
	}

	void Update () {
		// The gift popup pauses the result animation; the restart and energy handling below still
		// run.
		if (!VB.Init.IsPopScene[SceneCategory.GiftScene]) {
			switch (FinishState) {
			case FinishState.StageShow:
				// Trace: opacity 0 and scale 4 step to 0.2/3.2, 0.4/2.4, 0.6/1.6, then 0.8/0.8. On
				// the fifth frame scale is no longer above 1, so both snap to 1 and the next state
				// starts.
				if(lb_stage.Opacity < 1f && lb_stage.Scale > 1f)
				{
					lb_stage.Visible = true;
					lb_stage.Opacity += 0.2f;
					lb_stage.Scale -= 0.8f;
				}
				else
				{
					lb_stage.Opacity = 1f;
					lb_stage.Scale = 1f;
					FinishState = FinishState.ScoreShow;
				}
				break;
			case FinishState.ScoreShow:
				if(lb_score.Opacity < 1f && lb_score.Scale > 1f)
				{
					lb_score.Visible = true;
					lb_score.Opacity += 0.2f;
					lb_score.Scale -= 0.8f;
				}
				else
				{
					lb_score.Opacity = 1f;
					lb_score.Scale = 1f;
					FinishState = FinishState.BonusShow;
				}
				break;
			case FinishState.BonusShow:
				if(lb_bonus.Opacity < 1f && lb_bonus.Scale > 1f)
				{
					lb_bonus.Visible = true;
					lb_bonus.Opacity += 0.2f;
					lb_bonus.Scale -= 0.8f;
				}
				else
				{
					lb_bonus.Opacity = 1f;
					lb_bonus.Scale = 1f;
					FinishState = FinishState.ScoreAdd;
				}
				break;
			case FinishState.ScoreAdd:
				// This check moves on when the bonus is already 0, but the rest of the case still
				// runs this frame.
				if(lb_bonus.Text.text == "0")
				{
					FinishState = FinishState.BestShow;
				}
				DelayTimeForAddScore += Time.deltaTime;
				// The delay is never reset within a round, so after the first half second one
				// chunk moves every frame.
				if(DelayTimeForAddScore >= 0.5f)
				{
					int bonusscore = 0;
					if(int.TryParse(lb_bonus.Text.text, out bonusscore))
					{
						// Chunks shrink with the remaining bonus: 1200 moves 500 once to reach
						// 700, then 50 twelve times to reach 100, then 5 twenty times to reach 0.
						if(bonusscore > 10000)
						{
							bonusscore -= 5000;
							lb_bonus.Text.text = bonusscore.ToString();
							int scorescore = 0;
							int.TryParse(lb_score.Text.text, out scorescore);
							scorescore += 5000;
							lb_score.Text.text = scorescore.ToString();
						}
						else if(bonusscore > 1000)
						{
							bonusscore -= 500;
							lb_bonus.Text.text = bonusscore.ToString();
							int scorescore = 0;
							int.TryParse(lb_score.Text.text, out scorescore);
							scorescore += 500;
							lb_score.Text.text = scorescore.ToString();
						}
						else if(bonusscore > 100)
						{
							bonusscore -= 50;
							lb_bonus.Text.text = bonusscore.ToString();
							int scorescore = 0;
							int.TryParse(lb_score.Text.text, out scorescore);
							scorescore += 50;
							lb_score.Text.text = scorescore.ToString();
						}
						else if(bonusscore > 0)
						{
							bonusscore -= 5;
							lb_bonus.Text.text = bonusscore.ToString();
							int scorescore = 0;
							int.TryParse(lb_score.Text.text, out scorescore);
							scorescore += 5;
							lb_score.Text.text = scorescore.ToString();
						}
						else
						{
							FinishState = FinishState.BestShow;
						}
					}
				}
				break;
			case FinishState.BestShow:
				if(lb_best.Opacity < 1f && lb_best.Scale > 1f)
				{
					lb_best.Visible = true;
					lb_best.Opacity += 0.2f;
					lb_best.Scale -= 0.8f;
				}
				else
				{
					lb_best.Opacity = 1f;
					lb_best.Scale = 1f;
					// The new-record badge step is skipped when no record was set.
					FinishState = (IsNewHighestScore ? FinishState.HighScore : FinishState.None);
				}
				break;
			case FinishState.HighScore:
				// The badge's active state stops the sound and coroutine from repeating;
				// ChangeState moves to None after half a second.
				if(!im_newrecord.gameObject.activeSelf)
				{
					AudioManager.Init.PlayOneShot(au_newrecord);
					im_newrecord.gameObject.SetActive (true);
					StartCoroutine(ChangeState(0.5f, FinishState.None));
				}
				break;
			case FinishState.None:
				// Runs once per SetProperty. It opens the unlock scene only if the next city
				// exists, is unlocked and has not been announced; it marks the city announced and
				// saves first.
				if(!IsCheckUnlock)
				{
					IsCheckUnlock = true;
					if(VB.Init.CityIndex < GameDataManager.GameData.UnLockLevel.Length - 1)
					{
						if(!GameDataManager.GameData.IsCheckUnlockLevel[VB.Init.CityIndex + 1])
						{	
							if(GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex + 1])
							{
								GameDataManager.GameData.IsCheckUnlockLevel[VB.Init.CityIndex + 1] = true;
								GameDataManager.Init.SaveData();
								VB.Init.UnlcokCategory = SceneCategory.FinishScene;
								Application.LoadLevelAdditive(SceneCategory.UnlockScene.ToString());	
							}
						}
					}
				}
				break;
			default:
				break;
			}
		}
		
		// Each request is reset to None after handling, so it acts on one frame only.
		switch (VB.Init.RestartType) {
		case RestartType.None:
			break;
		case RestartType.CanRestart:
			lb_shine.Visible = true;
			lb_shine.Opacity = 0f;
			lb_shine.Position = lb_shine_pos[0];
			EnergyShineMove = new BezierCurves();
			EnergyShineMove.AddSpeed = 0.1f;
			if(RandomHelper.Init.RdmBoolean())
			{
				lb_shine_pos[1] = new Vector2(-410f, -160f);
				lb_shine_pos[2] = new Vector2(-490f, -350f);
			}
			else
			{
				lb_shine_pos[1] = new Vector2(-20f, -240f);
				lb_shine_pos[2] = new Vector2(0f, -480f);
			}
			// The four points are copied into a new list for the curve.
			EnergyShineMove.Vector2s = ExtensionHelper.Init.ToList<Vector2>(lb_shine_pos);
			WaitingTime = 0f;
			IsEnergyShineMove = true;
			VB.Init.RestartType = RestartType.None;
			break;
		case RestartType.NeedEnergy:
			VB.Init.CartCategory = GoodCategory.Energy;
			Application.LoadLevelAdditive(SceneCategory.CartScene.ToString());
			VB.Init.RestartType = RestartType.None;
			break;
		default:
			break;
		}
		// Undo puts the shine back, stops the flight and refunds one energy, capped at max.
		if(IsUndoPlay)
		{
			lb_shine.Visible = false;
			lb_shine.Opacity = 0f;
			lb_shine.Position = lb_shine_pos[0];
			IsEnergyShineMove = false;
			if(GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount)
			{
				GameDataManager.GameData.TotalEnergyCount ++;
			}
			IsUndoPlay = false;
		}
		if (IsEnergyShineMove) {
			// The shine first fades in by 0.1 per frame. Once opaque, its position is the sum of
			// each control point weighted by Bernstein for the current t.
			if(lb_shine.Opacity >= 0.98f)
			{
				WaitingTime += Time.unscaledDeltaTime;
				lb_shine.Position = Vector2.zero;
				for(int i = 0; i < EnergyShineMove.Vector2s.Count; i ++)
				{
					lb_shine.Position += EnergyShineMove.Bernstein(i, EnergyShineMove.Vector2s.Count - 1, EnergyShineMove.t) * EnergyShineMove.Vector2s[i];
				}
				EnergyShineMove.t += WaitingTime * EnergyShineMove.AddSpeed;
				// t runs past 1 to 1.1 before the restart flag is set and the panel hides itself.
				if(EnergyShineMove.t >= 1.1f)
				{
					VB.Init.Restart = true;
					VB.Init.ChangePopScene(SceneCategory.FinishScene, false);
					IsEnergyShineMove = false;
					gameObject.SetActive(false);
				}
			}
			else
			{
				lb_shine.Opacity += 0.1f;
			}
		}
		if (GameDataManager.GameData.IsGrowingEnergy) {
			if (GameDataManager.GameData.TotalEnergyCount >= GameDataManager.GameData.MaxEnergyCount) {
				GameDataManager.GameData.IsGrowingEnergy = false;
				lb_energy_time.gameObject.SetActive (false);
				// Returning here skips the energy label update at the end of Update for this
				// frame.
				return;
			} else {
				if((System.DateTime.Now - GameDataManager.GameData.BeginGrowingEnergyTime).TotalMinutes <= Config.EnergyGrowingTime)
				{
					lb_energy_time.gameObject.SetActive(true);
					// The countdown is the time left until one period after
					// BeginGrowingEnergyTime, shown as minutes and seconds.
					System.TimeSpan time = GameDataManager.GameData.BeginGrowingEnergyTime.AddMinutes(Config.EnergyGrowingTime) - System.DateTime.Now;
					lb_energy_time.text = string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);

				}
				else
				{
					// All whole two-minute periods that passed, for example while the app was
					// away, are granted at once, capped at the room left. The start time moves
					// forward two minutes for each point granted.
					int GrowEnergyCount = (int)((System.DateTime.Now - GameDataManager.GameData.BeginGrowingEnergyTime).TotalMinutes / Config.EnergyGrowingTime);
					// Example: with max 5, total 3 and 7 periods passed, GrowEnergyCount is capped
					// to 2, so energy reaches max and the timer stops.
					int ResidueEnergyCount = GameDataManager.GameData.MaxEnergyCount - GameDataManager.GameData.TotalEnergyCount;
					if(GrowEnergyCount > ResidueEnergyCount)
					{
						GrowEnergyCount = ResidueEnergyCount;
					}

					GameDataManager.GameData.TotalEnergyCount += GrowEnergyCount;
					if (GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount) {
						// Moving the start by whole periods only keeps the partial period already
						// waited.
						GameDataManager.GameData.BeginGrowingEnergyTime = GameDataManager.GameData.BeginGrowingEnergyTime.AddMinutes (GrowEnergyCount * Config.EnergyGrowingTime);
					} else {
						lb_energy_time.gameObject.SetActive (false);
						GameDataManager.GameData.IsGrowingEnergy = false;
					}
				}
				
			}
		}
		lb_energy.text = string.Format ("{0}/{1}", GameDataManager.GameData.TotalEnergyCount.ToString (), GameDataManager.GameData.MaxEnergyCount
		                                .ToString ());
	}

	/// <summary>
	/// Sets FinishState after the given delay in scaled seconds.
	/// </summary>
	private IEnumerator ChangeState(float time, FinishState finishState)
	{
		yield return new WaitForSeconds(time);
		FinishState = finishState;
	}
}
