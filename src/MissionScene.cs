/*
 * Shows missions two at a time on a top and a bottom layer and pages between them. Index 0 shows
 * the first two locked missions, and -2, -4 and so on show unlocked missions two per page,
 * highest-numbered first. For missions waiting in VB.Init.FirstMissionIndex and
 * SecondMissionIndex, it plays a completion sequence. The locked flags in
 * GameDataManager.GameData.UnLockMission are the shared state. Unlocking, rewards and saves go
 * through UnlockMissionItem and GetBonusItem, while the AnimatorChange coroutines order the
 * animations, slot refills and button states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 任务取得业务逻辑
/// </summary>
public class MissionScene : MonoBehaviour {
	#region Const
	//文本最大行数
	private const int LinesCount = 10;
	#endregion

	#region Serialize Property
	/// <summary>
	/// Alert prefab; OnClick(1) clones it under this canvas.
	/// </summary>
	public AlertBase AlertBase;
	#endregion

	#region MonoBehavior
	/// <summary>
	/// 界面初始化
	/// </summary>
	private void Start () {
		Init ();
	}
	#endregion

	#region privateProperty
	#region gameobject
	private Animator am_cvs;
	//层gameobject
	private Animator am_top;
	private Animator am_bottom;
	private Animator am_gou1;
	private Animator am_gou2;
	#endregion

	#region button
	private UnityEngine.UI.Button btn_Left;
	private UnityEngine.UI.Button btn_Right;
	#endregion

	#region Image
	private UnityEngine.UI.Image lb_kuang1;
	private UnityEngine.UI.Image lb_kuang2;
	private UnityEngine.UI.Image lb_gou1;
	private UnityEngine.UI.Image lb_gou2;
	//奖励
	private UnityEngine.UI.Image lb_heart1;
	private UnityEngine.UI.Image lb_heart2;
	private UnityEngine.UI.Image lb_hint1;
	private UnityEngine.UI.Image lb_hint2;
	private UnityEngine.UI.Image lb_magnet1;
	private UnityEngine.UI.Image lb_magnet2;
	private UnityEngine.UI.Image lb_snatch1;
	private UnityEngine.UI.Image lb_snatch2;
	#endregion

	#region Text
	//标题
	private UnityEngine.UI.Text lb_mission1;
	private UnityEngine.UI.Text lb_mission2;
	//描述文本
	private UnityEngine.UI.Text lb_mission1_info1;
	private UnityEngine.UI.Text lb_mission1_info2;
	private UnityEngine.UI.Text lb_mission2_info1;
	private UnityEngine.UI.Text lb_mission2_info2;
	//奖励描述文本
	private UnityEngine.UI.Text lb_bonus1;
	private UnityEngine.UI.Text lb_bonus2;
	private UnityEngine.UI.Text lb_bonus1_info1;
	private UnityEngine.UI.Text lb_bonus1_info2;
	private UnityEngine.UI.Text lb_bonus2_info1;
	private UnityEngine.UI.Text lb_bonus2_info2;
	#endregion
	//文本队列
	private List<UnityEngine.UI.Text> lb_Lines;
	
	//当前索引
	//索引为主索引
	private int Index;
	//已解锁数量
	private int UnlockCount;
	//判断是否正处于切换
	private bool IsChangePage;
	//判断方向
	private bool IsToLeft;
	#region flags
	//刷新前层的任务标识
	private int First;
	//刷新后层的任务标识
	private int Second;
	//解锁前层的任务标识
	private int UnlockFirst;
	//解锁后层的任务标识
	private int UnlockSecond;
	//前层奖励取得
	private bool IsGetFirstBonus;
	//后层奖励取得
	private bool IsGetSecondBonus;
	//前层向后层运动的差值
	private int MoveFirstLayer;
	//后层向下一层任务运动的差值
	private int MoveSecondLayer;
	//是否限定右键
	private bool IsLockRightButton;
	//前层解锁
	private bool IsUnlockFirstMission;
	//后层解锁
	private bool IsUnlockSecondMission;
	//前层处理状态
	private bool IsCheckFirstButton;
	//后层处理状态
	private bool IsCheckSecondButton;
	#endregion
	#region delay
	private float Gou1DelayTime;
	private float Gou2DelayTime;
	private float Gou1CurrentTime;
	private float Gou2CurrentTime;
	#endregion
	#endregion


	#region public Method
	/// <summary>
	/// 任务界面初始化
	/// </summary>
	public void Init () {
		// Registers the mission popup as open in VB.Init; DestoryMe registers it closed again.
		VB.Init.ChangePopScene (SceneCategory.MissionScene, true);
		#region gameobject初始化
		am_cvs = this.transform.GetComponent<Animator> ();
		Transform topLayer = this.transform.Find ("im_bg/go_mask/go_top");
		Transform bottomLayer = this.transform.Find ("im_bg/go_mask/go_bottom");
		//动画播放器
		am_top = topLayer.GetComponent<Animator> ();
		am_bottom = bottomLayer.GetComponent<Animator> ();
		//button初始化
		//上方索引按钮
		btn_Left = this.transform.Find ("im_bg/btn_left").GetComponent<UnityEngine.UI.Button> ();
		//下方索引按钮
		btn_Right = this.transform.Find ("im_bg/btn_right").GetComponent<UnityEngine.UI.Button> ();
		//勾选框
		lb_kuang1 = topLayer.Find ("im_kuang").GetComponent<UnityEngine.UI.Image> ();
		lb_kuang2 = bottomLayer.Find ("im_kuang").GetComponent<UnityEngine.UI.Image> ();
		lb_gou1 = lb_kuang1.transform.Find ("im_gou").GetComponent<UnityEngine.UI.Image> ();
		lb_gou2 = lb_kuang2.transform.Find ("im_gou").GetComponent<UnityEngine.UI.Image> ();
		//勾选框动画播放器
		am_gou1 = lb_gou1.GetComponent<Animator> ();
		am_gou2 = lb_gou2.GetComponent<Animator> ();
		//奖励图标
		lb_heart1 = topLayer.Find ("im_heart").GetComponent<UnityEngine.UI.Image> ();
		lb_heart2 = bottomLayer.Find ("im_heart").GetComponent<UnityEngine.UI.Image> ();
		lb_hint1 = topLayer.Find ("im_hint").GetComponent<UnityEngine.UI.Image> ();
		lb_hint2 = bottomLayer.Find ("im_hint").GetComponent<UnityEngine.UI.Image> ();
		lb_magnet1 = topLayer.Find ("im_magnet").GetComponent<UnityEngine.UI.Image> ();
		lb_magnet2 = bottomLayer.Find ("im_magnet").GetComponent<UnityEngine.UI.Image> ();
		lb_snatch1 = topLayer.Find ("im_snatch").GetComponent<UnityEngine.UI.Image> ();
		lb_snatch2 = bottomLayer.Find ("im_snatch").GetComponent<UnityEngine.UI.Image> ();
		//奖励进度来自遮罩的属性
		//带有进度属性key的为lb_bonus_en或lb_bonus_cn
		//根据显示语言选择实例化
		if (VB.Init.IfZh_CN) {
			lb_bonus1 = topLayer.Find ("lb_bonus_cn").GetComponent<UnityEngine.UI.Text> ();
			lb_bonus2 = bottomLayer.Find ("lb_bonus_cn").GetComponent<UnityEngine.UI.Text> ();
		}
		else {
			lb_bonus1 = topLayer.Find ("lb_bonus_en").GetComponent<UnityEngine.UI.Text> ();
			lb_bonus2 = bottomLayer.Find ("lb_bonus_en").GetComponent<UnityEngine.UI.Text> ();
		}
		//文本队列初始化
		//文本标签来自遮罩的子属性
		lb_Lines = new List<UnityEngine.UI.Text> ();
		lb_Lines.Add (topLayer.Find ("lb_mission").GetComponent<UnityEngine.UI.Text> ());
		lb_Lines.Add (topLayer.Find ("lb_mission_info1").GetComponent<UnityEngine.UI.Text> ());
		lb_Lines.Add (topLayer.Find ("lb_mission_info2").GetComponent<UnityEngine.UI.Text> ());
		lb_Lines.Add (topLayer.Find ("lb_bonus_info1").GetComponent<UnityEngine.UI.Text> ());
		lb_Lines.Add (topLayer.Find ("lb_bonus_info2").GetComponent<UnityEngine.UI.Text> ());
		lb_Lines.Add (bottomLayer.Find ("lb_mission").GetComponent<UnityEngine.UI.Text> ());
		lb_Lines.Add (bottomLayer.Find ("lb_mission_info1").GetComponent<UnityEngine.UI.Text> ());
		lb_Lines.Add (bottomLayer.Find ("lb_mission_info2").GetComponent<UnityEngine.UI.Text> ());
		lb_Lines.Add (bottomLayer.Find ("lb_bonus_info1").GetComponent<UnityEngine.UI.Text> ());
		lb_Lines.Add (bottomLayer.Find ("lb_bonus_info2").GetComponent<UnityEngine.UI.Text> ());
		#endregion

		// UnlockCount is only added to here, so it relies on starting at zero. The coroutines
		// recount it from zero after each unlock.
		foreach (bool item in GameDataManager.GameData.UnLockMission) {
			if (item) {
				UnlockCount += 1;
			}
		}
		Index = 0;
		// With nothing left locked there is no locked page, so ShowUnLockMission(true) moves Index
		// to -2 and shows the two highest-numbered unlocked missions. Otherwise the page at Index
		// 0 lists the first two locked ones.
		if (UnlockCount == GameDataManager.GameData.UnLockMission.Length) {
			if (!GameDataManager.GameData.IsCheckAllMissionUnlock) {
				GameDataManager.GameData.IsCheckAllMissionUnlock = true;
			}
			ShowUnLockMission (true);
		}
		else {
			ShowLockMission ();
		}
		// Sets the button states for the page just shown. If a completion is pending, both buttons
		// are then forced off.
		CheckLeftButton (false, false);
		CheckRightButton (false, false);
		//任务完成时初始化
		if (VB.Init.FirstMissionIndex != -1 || VB.Init.SecondMissionIndex != -1) {
			// A pending completion disables both page buttons so the player cannot page away
			// during the checkmark coroutines. Each coroutine re-enables them by the normal rules
			// when it finishes.
			CheckLeftButton (true, false);
			CheckRightButton (true, false);
			//初始化任务标志并保存
			UnlockFirst = VB.Init.FirstMissionIndex;
			// UnlockFirst and UnlockSecond keep the pending numbers after VB.Init's copies are
			// reset to -1. They tell RefreshLockMission whether a layer needs a new mission.
			UnlockSecond = VB.Init.SecondMissionIndex;
			//分别处理前后层的任务解锁和属性刷新
			bool IsDelaySecondLayer = false;
			// LastLockCount(Second) counts locked missions other than the one on the bottom layer.
			// When more than one remains, the bottom coroutine waits 2.3 s, which is after the top
			// layer is refilled at 1.7 s. Example: locked 3, 7 and 9 with Second 7 gives 2, so the
			// bottom layer waits.
			if (VB.Init.FirstMissionIndex != -1) {
				int count = LastLockCount (Second);
				if (count > 1) {
					IsDelaySecondLayer = true;
				}
				else {
					IsUnlockFirstMission = true;
					IsCheckFirstButton = true;
				}
				//前层图标初值设定
				lb_gou1.gameObject.SetActive (false);
				StartCoroutine (AnimatorChange (0, false));
				Invoke ("ShowGou1", 0.3f);
				MoveFirstLayer = 1;
			}
			// The bottom layer repeats the top layer's steps with its own checkmark and delay. Its
			// unlock and check flags are set only when at most one locked mission other than First
			// remains.
			if (UnlockSecond != -1) {
				int count = LastLockCount (First);
				if (count > 1) {
				}
				else {
					IsUnlockSecondMission = true;
					IsCheckSecondButton = true;
				}
				lb_gou2.gameObject.SetActive (false);
				StartCoroutine (AnimatorChange (1, IsDelaySecondLayer));
				MoveSecondLayer = IsDelaySecondLayer?3:1;
			}
		}
	}

	private void Update () {
	
	}

	/// <summary>
	/// 销毁自身
	/// </summary>
	private void DestoryMe () {
		// Reports the popup closed. If play was in the mission state, it moves PlayScene on to
		// Finish before the canvas is destroyed.
		VB.Init.ChangePopScene (SceneCategory.MissionScene, false);
		if (VB.Init.CurrentState == GameState.Mission) {
			PlayScene.ChangeStateTo (GameState.Finish);
		}
		Destroy (this.gameObject);
	}

	/// <summary>
	/// 响应UI调度
	/// 可以退出任务界面
	/// </summary>
	/// <param name="i">I.</param>
	public void OnClick (int i) {
		// 0 closes, 1 shows an alert, 2 pages left and 3 pages right. Every value plays the click
		// sound, even page clicks that are then ignored.
		AudioManager.Init.PlayBtnClick ();
		switch (i) {
		case 0:
			// Closing mid-sequence settles anything still pending, so a completed mission is still
			// rewarded and unlocked, and the guards in both methods stop a second grant. This only
			// starts the IsDisappear animation; DestoryMe is not called here.
			GetBonusItem ();
			UnlockMissionItem (true, true);
			am_cvs.SetTrigger ("IsDisappear");
			break;
		case 1:
			AlertBase alert = Instantiate (AlertBase);
			alert.transform.SetParent (this.transform);
			alert.Init (GameHelper.Init.GetText (0), GameHelper.Init.GetText (8));
			break;
		case 2:
			// The left page limit matches CheckLeftButton. Example with 5 unlocked: (5 + 1) / 2 =
			// 3, so clicks work at Index 0, -2 and -4 and stop at -6, whose page holds only the
			// fifth mission. IsChangePage blocks clicks until the page coroutine ends.
			if (Index / 2 <= -((UnlockCount + 1) / 2) || IsChangePage) {
				return;
			}
			am_top.SetTrigger ("IsDisappear");
			am_bottom.SetTrigger ("IsDisappear");
			StartCoroutine (AnimatorChange (2, false));
			Index -= 2;
			IsToLeft = true;
			IsChangePage = true;
			break;
		case 3:
			// Right works only from an unlocked page (Index -2 or lower) and steps back toward the
			// locked page at 0.
			if (Index > -2 || IsChangePage) {
				return;
			}
			am_top.SetTrigger ("IsDisappear");
			am_bottom.SetTrigger ("IsDisappear");
			StartCoroutine (AnimatorChange (2, false));
			Index += 2;
			IsToLeft = false;
			IsChangePage = true;
			break;
		default:
			break;
		}
	}
	#endregion

	#region privateMethod
	/// <summary>
	/// 协程，执行动画与属性改变
	/// </summary>
	/// <returns>The change.</returns>
	/// <param name="i">I.</param>
	private IEnumerator AnimatorChange (int i, bool isdelaySec) {
		// Case 0 animates the top slot. The checkmark shows at 0.3 s and the layer hides at 1.0 s.
		// At 1.7 s the reward is granted, the mission is unlocked and saved, and the slot is
		// refilled before it reappears. Buttons are re-checked at 2.4 s. Case 1 does the same for
		// the bottom slot, and case 2 swaps pages.
		if (i == 0) {
			//前层由锁定到解锁
			yield return new WaitForSeconds (0.3f);
			lb_gou1.gameObject.SetActive (true);
			am_gou1.SetTrigger ("IsShow");
			yield return new WaitForSeconds (0.7f);
			am_top.SetTrigger ("IsHide");
			yield return new WaitForSeconds (0.7f);
			lb_gou1.gameObject.SetActive (false);
			//取得前层奖励要在隐藏时处理
			GetBonusItem ();
			//解锁时保存
			UnlockMissionItem (true, false);
			// The GetBonusItem call above can also grant the bottom layer's pending reward, since
			// it checks both indexes. Its flags keep each grant single.
			RefreshLockMission (true, false);
			am_top.SetTrigger ("IsShow");
			yield return new WaitForSeconds (0.7f);
			//计算解锁数量
			UnlockCount = 0;
			foreach (bool item in GameDataManager.GameData.UnLockMission) {
				if (item) {
					UnlockCount += 1;
				}
			}
			//如果无锁定任务 执行锁右
			if (UnlockCount == GameDataManager.GameData.UnLockMission.Length) {
				// When nothing is locked any more, Index 2 and IsLockRightButton make the next
				// left click land on Index 0. ShowUnLockMission(true) turns that into page -2,
				// skipping the two highest-numbered unlocked missions, and the right button is
				// left on once to reach them.
				Index = 2;
				IsLockRightButton = true;
			}
			CheckLeftButton (false, false);
			CheckRightButton (false, false);

		}
		else if (i == 1) {
			//后层由锁定到解锁
			yield return new WaitForSeconds (isdelaySec ? 2.3f : 0.3f);
			// The bottom checkmark waits 2.3 s instead of 0.3 s when Init found more than one
			// other locked mission.
			lb_gou2.gameObject.SetActive (true);
			am_gou2.SetTrigger ("IsShow");
			yield return new WaitForSeconds (0.7f);
			am_bottom.SetTrigger ("IsHide");
			yield return new WaitForSeconds (0.7f);
			am_gou2.gameObject.SetActive (false);
			//取得后层奖励要在隐藏时处理
			GetBonusItem ();
			//解锁后保存
			UnlockMissionItem (false, true);
			RefreshLockMission (false, true);
			am_bottom.SetTrigger ("IsShow");
			yield return new WaitForSeconds (0.7f);
			//计算解锁数量
			UnlockCount = 0;
			foreach (bool item in GameDataManager.GameData.UnLockMission) {
				if (item) {
					UnlockCount += 1;
				}
			}
			//如果无锁定任务 执行锁右
			if (UnlockCount == GameDataManager.GameData.UnLockMission.Length) {
				Index = 2;
				IsLockRightButton = true;
			}
			//响应解锁刷新
			CheckLeftButton (false, false);
			CheckRightButton (false, false);
		}
		else if (i == 2) {
			//整体向下移动
			yield return new WaitForSeconds (0.55f);
			// After the 0.55 s disappear, Index 0 or above shows locked missions, or unlocked ones
			// if none are locked. A negative Index shows its unlocked page. IsChangePage is
			// released 0.55 s after the appear trigger.
			if (Index >= 0) {
				if (UnlockCount == GameDataManager.GameData.UnLockMission.Length) {
					ShowUnLockMission (true);
				}
				else {
					ShowLockMission ();
				}
			}
			else {
				ShowUnLockMission (false);
			}
			CheckLeftButton (false, false);
			CheckRightButton (false, false);
			am_top.SetTrigger ("IsAppear");
			am_bottom.SetTrigger ("IsAppear");
			yield return new WaitForSeconds (0.55f);
			IsChangePage = false;
		}
	}
	//显示未解锁任务
	private void ShowLockMission () {
		// Scans from the lowest number for the first two locked missions. A slot with no mission
		// stays -1, and isreset true makes SetLabelText blank it.
		int firstIndex = -1;
		int secondIndex = -1;
		for (int i=0;i<GameDataManager.GameData.UnLockMission.Length;i++) {
			if (!GameDataManager.GameData.UnLockMission[i]) {
				if (firstIndex == -1) {
					firstIndex = i;
				}
				else if (secondIndex == -1) {
					secondIndex = i;
				}
				if (firstIndex != -1 && secondIndex != -1) {
					break;
				}
			}
		}
		//任务完成时为前后层赋值
		if (VB.Init.FirstMissionIndex != -1 || VB.Init.SecondMissionIndex != -1) {
			// First and Second are recorded only while a completion is pending; RefreshLockMission
			// and LastLockCount read them.
			First = firstIndex;
			Second = secondIndex;
		}
		SetLabelText (firstIndex, secondIndex, false, true);
	}
	//显示解锁任务(全部解锁刷新时，右键限定显示-任务)
	private void ShowUnLockMission (bool isLastMission) {
		//备选起始位置
		int unlockIndex = 0;
		if (!isLastMission) {
			// Both directions give Index + 2. So page -2 skips 0 unlocked missions, -4 skips 2 and
			// -6 skips 4, counting down from the highest number.
			unlockIndex = (IsToLeft) ? Index + 2 : Index + 2;
		}
		else {
			// This is the all-unlocked case. Index is forced to -2, and unlockIndex stays 0 (the
			// highest pair) unless IsLockRightButton makes it 2 after Abs.
			Index = -2;
			if (IsLockRightButton) {
				unlockIndex = Index;
			}
		}
		unlockIndex = Mathf.Abs (unlockIndex);
		int firstIndex = -1;
		int secondIndex = -1;
		int skippedCount = 0;
		// Scans from the highest number, skipping the first unlockIndex unlocked missions; the
		// next two fill the slots. Example: unlocked 1, 4, 6 and 8 with unlockIndex 2 skips 8 and
		// 6 and shows 4 and 1.
		for (int i=GameDataManager.GameData.UnLockMission.Length-1;i>=0;i--) {
			if (GameDataManager.GameData.UnLockMission[i]) {
				if (firstIndex == -1) {
					if (skippedCount < unlockIndex) {
						skippedCount++;
					}
					else {
						firstIndex = i;
					}
				}
				else if (secondIndex == -1) {
					if (skippedCount < unlockIndex) {
						skippedCount++;
					}
					else {
						secondIndex = i;
					}
				}
				if (firstIndex != -1 && secondIndex != -1) {
					break;
				}
			}
		}
		SetLabelText (firstIndex, secondIndex, true, true);
	}
	//刷新未解锁任务(仅有完成任务后进入刷新)
	private void RefreshLockMission (bool firstCheck, bool secondCheck) {
		if (firstCheck) {
			int index = -1;
			// Picks the lowest locked mission not already on the bottom layer and records it in
			// First. With UnlockFirst at -1, the current First is kept instead. Example: locked 5,
			// 7 and 9 with Second 5 gives 7.
			for (int i=0;i<GameDataManager.GameData.UnLockMission.Length;i++) {
				if (!GameDataManager.GameData.UnLockMission[i]) {
					if (index == -1) {
						if (UnlockFirst == -1) {
							index = First;
						}
						else if (i != Second) {
							index = i;
							First = i;
						}
					}
					if (index != -1) {
						break;
					}
				}
			}
			// Passing -1 for the other slot with isreset false leaves that slot untouched, and so
			// does an index that found nothing.
			SetLabelText (index, -1, false, false);
		}
		if (secondCheck) {
			int index = -1;
			// Same search for the bottom slot, avoiding whatever First now holds.
			for (int i=0;i<GameDataManager.GameData.UnLockMission.Length;i++) {
				if (!GameDataManager.GameData.UnLockMission[i]) {
					if (index == -1) {
						if (UnlockSecond == -1) {
							index = Second;
						}
						else if (i != First) {
							index = i;
							Second = i;
						}
					}
					if (index != -1) {
						break;
					}
				}
			}
			SetLabelText (-1, index, false, false);
		}
	}
	//设定文本
	private void SetLabelText (int first, int second, bool isunlock, bool isreset) {
		//前五个文本为前图层的文本
		if (first != -1) {
			// Entries 0 to 4 of lb_Lines belong to the top layer and 5 to 9 to the bottom, in the
			// order added in Init. isunlock shows the checkmark. The box and bonus tip are shown
			// for any filled slot.
			lb_Lines [0].text = VB.Init.MissionDataList.Current.MissionItem[first].Name;
			lb_Lines[1].text = VB.Init.MissionDataList.Current.MissionItem[first].Description1;
			lb_Lines[2].text = VB.Init.MissionDataList.Current.MissionItem[first].Description2;
			lb_Lines[3].text = VB.Init.MissionDataList.Current.MissionItem[first].Bonus1;
			lb_Lines[4].text = VB.Init.MissionDataList.Current.MissionItem[first].Bonus2;
			lb_bonus1.text = VB.Init.MissionDataList.Current.MissionItem[first].BonusTips;
			lb_gou1.gameObject.SetActive (isunlock);
			lb_kuang1.gameObject.SetActive (true);
			lb_bonus1.gameObject.SetActive (true);
			// An asterisk in Bonus1 marks a bonus with an icon. The asterisk is stripped and the
			// one icon for BonusType is shown. Other bonus types leave the icons as they were, and
			// without an asterisk all four icons are hidden.
			if (lb_Lines[3].text.Contains ("*")) {
				lb_Lines[3].text = lb_Lines[3].text.Replace ("*", string.Empty);
				switch (VB.Init.MissionDataList.Current.MissionItem[first].BonusType) {
				case BonusType.Heart:
					lb_heart1.gameObject.SetActive (true);
					lb_hint1.gameObject.SetActive (false);
					lb_magnet1.gameObject.SetActive (false);
					lb_snatch1.gameObject.SetActive (false);
					break;
				case BonusType.Hint:
					lb_hint1.gameObject.SetActive (true);
					lb_heart1.gameObject.SetActive (false);
					lb_magnet1.gameObject.SetActive (false);
					lb_snatch1.gameObject.SetActive (false);
					break;
				case BonusType.Magnet:
					lb_magnet1.gameObject.SetActive (true);
					lb_heart1.gameObject.SetActive (false);
					lb_hint1.gameObject.SetActive (false);
					lb_snatch1.gameObject.SetActive (false);
					break;
				case BonusType.Snatch:
					lb_snatch1.gameObject.SetActive (true);
					lb_heart1.gameObject.SetActive (false);
					lb_hint1.gameObject.SetActive (false);
					lb_magnet1.gameObject.SetActive (false);
					break;
				default:
					break;
				}
			}
			else {
				lb_heart1.gameObject.SetActive (false);
				lb_hint1.gameObject.SetActive (false);
				lb_magnet1.gameObject.SetActive (false);
				lb_snatch1.gameObject.SetActive (false);
			}
		}
		else if (isreset) {
			// An empty slot with isreset gets its text cleared, and its box, checkmark and every
			// icon hidden.
			lb_Lines [0].text = string.Empty;
			lb_Lines[1].text = string.Empty;
			lb_Lines[2].text = string.Empty;
			lb_Lines[3].text = string.Empty;
			lb_Lines[4].text = string.Empty;
			lb_gou1.gameObject.SetActive (false);
			lb_kuang1.gameObject.SetActive (false);
			lb_bonus1.gameObject.SetActive (false);
			lb_heart1.gameObject.SetActive (false);
			lb_hint1.gameObject.SetActive (false);
			lb_magnet1.gameObject.SetActive (false);
			lb_snatch1.gameObject.SetActive (false);
		}
		//后五个文本为后图层的文本
		if (second != -1) {
			lb_Lines [5].text = VB.Init.MissionDataList.Current.MissionItem[second].Name;
			lb_Lines[6].text = VB.Init.MissionDataList.Current.MissionItem[second].Description1;
			lb_Lines[7].text = VB.Init.MissionDataList.Current.MissionItem[second].Description2;
			lb_Lines[8].text = VB.Init.MissionDataList.Current.MissionItem[second].Bonus1;
			lb_Lines[9].text = VB.Init.MissionDataList.Current.MissionItem[second].Bonus2;
			lb_bonus2.text = VB.Init.MissionDataList.Current.MissionItem[second].BonusTips;
			lb_gou2.gameObject.SetActive (isunlock);
			lb_kuang2.gameObject.SetActive (true);
			lb_bonus2.gameObject.SetActive (true);
			if (lb_Lines[8].text.Contains ("*")) {
				lb_Lines[8].text = lb_Lines[8].text.Replace ("*", string.Empty);
				switch (VB.Init.MissionDataList.Current.MissionItem[second].BonusType) {
				case BonusType.Heart:
					lb_heart2.gameObject.SetActive (true);
					lb_hint2.gameObject.SetActive (false);
					lb_magnet2.gameObject.SetActive (false);
					lb_snatch2.gameObject.SetActive (false);
					break;
				case BonusType.Hint:
					lb_hint2.gameObject.SetActive (true);
					lb_heart2.gameObject.SetActive (false);
					lb_magnet2.gameObject.SetActive (false);
					lb_snatch2.gameObject.SetActive (false);
					break;
				case BonusType.Magnet:
					lb_magnet2.gameObject.SetActive (true);
					lb_heart2.gameObject.SetActive (false);
					lb_hint2.gameObject.SetActive (false);
					lb_snatch2.gameObject.SetActive (false);
					break;
				case BonusType.Snatch:
					lb_snatch2.gameObject.SetActive (true);
					lb_heart2.gameObject.SetActive (false);
					lb_hint2.gameObject.SetActive (false);
					lb_magnet2.gameObject.SetActive (false);
					break;
				default:
					break;
				}
			}
			else {
				lb_heart2.gameObject.SetActive (false);
				lb_hint2.gameObject.SetActive (false);
				lb_magnet2.gameObject.SetActive (false);
				lb_snatch2.gameObject.SetActive (false);
			}
		}
		else if (isreset) {
			lb_Lines [5].text = string.Empty;
			lb_Lines[6].text = string.Empty;
			lb_Lines[7].text = string.Empty;
			lb_Lines[8].text = string.Empty;
			lb_Lines[9].text = string.Empty;
			lb_gou2.gameObject.SetActive (false);
			lb_kuang2.gameObject.SetActive (false);
			lb_bonus2.gameObject.SetActive (false);
			lb_heart2.gameObject.SetActive (false);
			lb_hint2.gameObject.SetActive (false);
			lb_magnet2.gameObject.SetActive (false);
			lb_snatch2.gameObject.SetActive (false);
		}
	}
	//检查左索引
	private void CheckLeftButton (bool isFroce, bool isEnable) {
		//强制性判断
		if (isFroce) {
			btn_Left.interactable = isEnable;
		}
		else {
			// Same limit as OnClick(2): left turns off once Index / 2 reaches -((UnlockCount + 1)
			// / 2). That is -3 for 5 or 6 unlocked missions.
			if (Index / 2 <= -((UnlockCount + 1) / 2)) {
				btn_Left.interactable = false;
			}
			else {
				btn_Left.interactable = true;
			}
		}
	}
	//检查右索引
	private void CheckRightButton (bool isFroce, bool isEnable) {
		//强制性判断
		if (isFroce) {
			btn_Right.interactable = isEnable;
		}
		else {
			// Index 0 or above is the locked page, or the 2 set when all are unlocked, with
			// nothing to its right. On an unlocked page right is on. The exception is -2 with
			// nothing locked and IsLockRightButton clear, since page 0 would repeat page -2. The
			// flag is cleared on every negative-index check, so it keeps the button on only once.
			if (Index < 0) {
				//任务完成解锁限定任务
				if (Index == -2 && UnlockCount == GameDataManager.GameData.UnLockMission.Length && !IsLockRightButton) {
					btn_Right.interactable = false;
				}
				else {
					btn_Right.interactable = true;
				}
				IsLockRightButton = false;
			}
			else {
				btn_Right.interactable = false;
			}
		}
	}
	//解锁完成的任务
	private void UnlockMissionItem (bool firstCheck, bool secondCheck) {
		// Marks a pending mission unlocked, saves, and resets its VB.Init index to -1. That -1
		// also tells GetBonusItem and ShowLockMission that the slot has nothing pending.
		if (VB.Init.FirstMissionIndex != -1 && firstCheck) {
			//解锁的数组索引修改
			GameDataManager.GameData.UnLockMission[VB.Init.FirstMissionIndex] = true;
			//刷新解锁标识
			VB.Init.FirstMissionIndex = -1;
			GameDataManager.Init.SaveData ();
		}
		if (VB.Init.SecondMissionIndex != -1 && secondCheck) {
			GameDataManager.GameData.UnLockMission[VB.Init.SecondMissionIndex] = true;
			VB.Init.SecondMissionIndex = -1;
			GameDataManager.Init.SaveData ();
		}
	}

	//获取对应的奖励
	private void GetBonusItem () {
		//判断确保仅进行一次该项操作
		if (VB.Init.FirstMissionIndex != -1 && !IsGetFirstBonus) {
			// IsGetFirstBonus and IsGetSecondBonus make each pending reward count once, even
			// though both coroutines and the close button call this. Data is saved after each
			// grant.
			IsGetFirstBonus = true;
			MissionItem mission = VB.Init.MissionDataList.Current.MissionItem[VB.Init.FirstMissionIndex];
			switch (mission.BonusType) {
			case BonusType.Heart:
				// Hearts are scaled by DoubleHearts: BonusValue 5 with DoubleHearts 2 adds 10.
				GameDataManager.GameData.TotalHeartCount += mission.BonusValue * GameDataManager.GameData.DoubleHearts;
				break;
			case BonusType.Unlock:
				// Here BonusValue is an index into UnLockBonus, not an amount.
				GameDataManager.GameData.UnLockBonus [mission.BonusValue] = true;
				break;
			case BonusType.AddProbability:
				GameDataManager.GameData.DeltaProbability += mission.BonusValue;
				break;
			case BonusType.RefreshProportion:
				// RefreshProportion replaces the stored value rather than adding to it.
				GameDataManager.GameData.RefreshProbability = mission.BonusValue;
				break;
			case BonusType.Hint:
				GameDataManager.GameData.TotalHintCount += mission.BonusValue;
				break;
			case BonusType.Magnet:
				GameDataManager.GameData.TotalMagnetCount += mission.BonusValue;
				break;
			case BonusType.Snatch:
				GameDataManager.GameData.TotalSnatchCount += mission.BonusValue;
				break;
			default:
				break;
			}
			GameDataManager.Init.SaveData ();
		}
		if (VB.Init.SecondMissionIndex != -1 && !IsGetSecondBonus) {
			IsGetSecondBonus = true;
			MissionItem mission = VB.Init.MissionDataList.Current.MissionItem[VB.Init.SecondMissionIndex];
			switch (mission.BonusType) {
			case BonusType.Heart:
				GameDataManager.GameData.TotalHeartCount += mission.BonusValue * GameDataManager.GameData.DoubleHearts;
				break;
			case BonusType.Unlock:
				GameDataManager.GameData.UnLockBonus [mission.BonusValue] = true;
				break;
			case BonusType.AddProbability:
				GameDataManager.GameData.DeltaProbability += mission.BonusValue;
				break;
			case BonusType.RefreshProportion:
				GameDataManager.GameData.RefreshProbability = mission.BonusValue;
				break;
			case BonusType.Hint:
				GameDataManager.GameData.TotalHintCount += mission.BonusValue;
				break;
			case BonusType.Magnet:
				GameDataManager.GameData.TotalMagnetCount += mission.BonusValue;
				break;
			case BonusType.Snatch:
				GameDataManager.GameData.TotalSnatchCount += mission.BonusValue;
				break;
			default:
				break;
			}
			GameDataManager.Init.SaveData ();
		}
	}
	//计算最后的解锁数量
	private int LastLockCount (int other) {
		// Counts locked missions other than the one passed in. Example: locked 2, 4 and 6 with
		// other 4 gives 2.
		int count = 0;
		for (int i=0;i<GameDataManager.GameData.UnLockMission.Length;i++) {
			if (!GameDataManager.GameData.UnLockMission[i] && i != other) {
				count++;
			}
		}
		return count;
	}
	#endregion
}
