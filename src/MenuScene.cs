/*
 * Runs the main menu canvas. Start looks up the main, settings, rating and quit canvases by name,
 * initializes and hides each popup, and passes the rating canvas and its component to
 * SettingScene. The heart label is rewritten every frame from GameDataManager, so rewards granted
 * in popups show at once. Escape and OnClick open or close popups and load other scenes.
 */
using UnityEngine;

public class MenuScene : MonoBehaviour {
		#region privateProperty
		private GameObject go_Quit;
		private GameObject go_Setting;
		private GameObject go_Rating;
		private GameObject go_Main;
		private SettingScene SettingScene;
		private QuitScene QuitScene;
		private RatingScene RatingScene;
		private UnityEngine.UI.Text lb_heart;
		#endregion

		#region MonoBehavior
		private void Start () {
				#region go_Main
				go_Main = GameObject.Find ("cvs_Main");
				lb_heart = go_Main.transform.Find ("im_bg/im_hearts_box/lb_amount").GetComponent<UnityEngine.UI.Text> ();
				lb_heart.text = GameDataManager.GameData.TotalHeartCount.ToString ();
				#endregion
				#region go_Setting
				go_Setting = GameObject.Find ("cvs_Setting");
				SettingScene = go_Setting.GetComponent<SettingScene> ();
				SettingScene.Init ();
				go_Setting.SetActive (false);
				// Reopens settings when VB.Init still flags it as a popped scene.
				if (VB.Init.IsPopScene[SceneCategory.SettingScene]) {
						OnClick (3);
				}
				#endregion
				#region go_Rating
				go_Rating = GameObject.Find ("cvs_Rating");
				RatingScene = go_Rating.GetComponent<RatingScene> ();
				RatingScene.Init ();
				SettingScene.go_Rating = go_Rating;
				SettingScene.RatingScene = RatingScene;
				go_Rating.SetActive (false);
				#endregion
				#region go_Quit
				go_Quit = GameObject.Find ("cvs_Quit");
				QuitScene = go_Quit.GetComponent<QuitScene> ();
				QuitScene.Init ();
				go_Quit.SetActive (false);
				#endregion
				// Rating prompt when LaunchCount is a multiple of 3 (0, 3, 6 and so on) and the
				// game is not rated yet. IsShowRate is set first, so the prompt is not requested
				// again while that flag stays set.
				if ((GameDataManager.GameData.LaunchCount % 3)== 0 && !GameDataManager.GameData.IsRateUs && !VB.Init.IsShowRate) {
						VB.Init.IsShowRate = true;
						SettingScene.OnClick (9);
				}
		}

		private void Update () {
				lb_heart.text = GameDataManager.GameData.TotalHeartCount.ToString ();
				// Escape closes the topmost popup in this order: rating, settings, mission, shop,
				// quit. Mission and shop are looked up by canvas name, and nothing happens if that
				// canvas is missing. With no popup open, Escape opens quit.
				if (Input.GetKeyUp (KeyCode.Escape)) {
						if (go_Rating.activeSelf) {
								RatingScene.OnClick ((int)MenuCategory.CLOSE);
						}
						else if (go_Setting.activeSelf) {
								SettingScene.OnClick ((int)MenuCategory.CLOSE);
						}
						else if (VB.Init.IsPopScene[SceneCategory.MissionScene]) {
								GameObject go = GameObject.Find ("cvs_Mission");
								if (go != null) {
										go.GetComponent<MissionScene> ().OnClick ((int)MenuCategory.CLOSE);
								}
						}
						else if (VB.Init.IsPopScene[SceneCategory.ShopScene]) {
								GameObject go = GameObject.Find ("cvs_Shop");
								if (go != null) {
										go.GetComponent<ShopScene> ().OnClick ((int)MenuCategory.CLOSE);
								}
						}
						else if (go_Quit.activeSelf) {
								QuitScene.OnClick ((int)MenuCategory.CLOSE);
						}
						else {
								OnClick (0);
						}
				}
		}
		#endregion

		#region public Method
		/// <summary>
		/// Every value plays the click sound. 1 and 2 load the shop and mission scenes additively
		/// over this menu, while 4 replaces the scene. Unknown values do nothing else.
		/// </summary>
		public void OnClick (int i) {
				AudioManager.Init.PlayBtnClick ();
				switch (i) {
				case 0:
						QuitScene.Refresh ();
						go_Quit.SetActive (true);
						break;
				case 1:
						Application.LoadLevelAdditive ("ShopScene");
						break;
				case 2:
						Application.LoadLevelAdditive ("MissionScene");
						break;
				case 3:
						SettingScene.Toggle ();
						go_Setting.SetActive (true);
						break;
				case 4:
						Application.LoadLevel ("LevelScene");
						break;
				default:
						break;
				}
		}
		#endregion


}
