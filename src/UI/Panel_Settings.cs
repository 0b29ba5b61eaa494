/*
 * Drives the settings panel: when shown it fills its labels from the sound, graphics, social and
 * localization singletons, and each click handler changes one of those singletons and rewrites its
 * own label. OnShowPanel chooses which buttons appear from whether a scenario is running, and
 * pauses the game through TimeManager while in one. OnHidePanel resumes play only if no other
 * panel still needs time stopped. Update keeps the Facebook labels in step with the login state
 * every frame. Language changes and tutorial skips go through a message box, and its callback
 * saves or deletes progress and then quits the game or leaves the scenario.
 */
using Assets.ServiceSocial;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
  /// <summary>
  /// The fields are wired in the Unity inspector. OnShowPanel uses most of them without a null
  /// check, and only go_skip_tutorial is tested for null before use.
  /// </summary>
  public class Panel_Settings : UIPanelBase
  {
    /// <summary>
    /// Opens the language list. Its listener is attached in code on each show, not set in the
    /// inspector.
    /// </summary>
    [SerializeField]
    private Button _btnLanguageSetting;
    [SerializeField]
    private Text text_language;
    public Button ButtonManual;
    public Button IngameGamecenter;
    public GameObject IngameGooglePlay;
    public Button StartMenuGamecenter;
    public GameObject StartMenuGooglePlay;
    public Button ButtonSaveQuit;
    public Button StartMenuFBConnect;
    public Button IngameFBConnect;
    public GameObject QualitySettingObject;
    public Button QualitySetting;
    public GameObject DebugGroup;
    public Button Debug_ForceWin;
    public Button Debug_ForceLose;
    public GameObject go_skip_tutorial;
    public GameObject go_add_money;
    /// <summary>
    /// Language list sub-panel. It is hidden on every show and opened by OnClickBtnLanguage.
    /// </summary>
    public GameObject panel_language;
    public Button btn_lan_back;
    public Button btn_lan_close;
    /// <summary>
    /// Scroll content of the language list. Its vertical position is reset whenever the list opens.
    /// </summary>
    public RectTransform scrollTran;

    public Text txt_bgm;
    public Text txt_sfx;
    public Text txt_quality;
    public Text txt_fb;
    public Text txt_fb_ingame;

    public Text txt_url;
    /// <summary>
    /// Shown in txt_url, and appended to mailTo to build the address that OnClickContactUs opens.
    /// </summary>
    public String url;
    public String mailTo;

    public override UIPanelType GetPanelType() { return UIPanelType.InGame_Settings; }
    /// <summary>
    /// StopGame makes OnShowPanel pause the game inside a scenario, and lets OnHidePanel resume it.
    /// </summary>
    public override UITimeType GetTimeType() { return UITimeType.StopGame; }

    void Awake()
    {
    }

    /// <summary>
    /// Runs every frame while the panel is active, so the Facebook labels follow a login or logout
    /// that finishes after the click that started it.
    /// </summary>
    void Update()
    {
      // Skipped when no Facebook service exists, which leaves the stored flag as it was.
      if (SocialManager.Instance.facebook != null)
      {
        // Copies the live login state into GameSettings, which every Facebook label update in this
        // panel reads.
        GameSettings.Instance.IsFacebookConnected = SocialManager.Instance.facebook.IsLogin;
      }

      txt_fb.text = GameSettings.Instance.IsFacebookConnected ? LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Disconnect") : LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Connect");
      txt_fb_ingame.text = GameSettings.Instance.IsFacebookConnected ? LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Disconnect") : LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Connect");
    }

    #region Override
    /// <summary>
    /// Called each time the panel opens. It rebuilds every label from the current state, so nothing
    /// shown before is cached.
    /// </summary>
    public override void OnShowPanel()
    {
      panel_language.gameObject.SetActive(false);
      txt_bgm.text = SoundManager.Instance.mutedMusic ? LocalizationManager.Instance.GetText("LOC_Switch_Button_General_Off") : LocalizationManager.Instance.GetText("LOC_Switch_Button_General_On");
      txt_sfx.text = SoundManager.Instance.mutedSFX ? LocalizationManager.Instance.GetText("LOC_Switch_Button_General_Off") : LocalizationManager.Instance.GetText("LOC_Switch_Button_General_On");
      txt_fb.text = GameSettings.Instance.IsFacebookConnected ? LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Disconnect") : LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Connect");
      txt_fb_ingame.text = GameSettings.Instance.IsFacebookConnected ? LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Disconnect") : LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Connect");
      txt_quality.text = !GlobalSettings.Instance.IsUseHighQuality ? LocalizationManager.Instance.GetText("LOC_Setting_GraphicLow") : LocalizationManager.Instance.GetText("LOC_Setting_GraphicHigh");
      // Replaces the listener of the last show, so a click opens the language list once.
      _btnLanguageSetting.onClick.RemoveAllListeners();
      _btnLanguageSetting.onClick.AddListener(OnClickBtnLanguage);
      // Any language outside the listed cases keeps whatever text the label already has.
      switch (LocalizationManager.Instance.LocalizationLanguage)
      {
        case LocalizationManager.ELanguage.DEFAULT:
          text_language.text = LocalizationManager.Instance.GetText("LOC_Setting_Language_English");
          break;
        case LocalizationManager.ELanguage.CHINESE_SIMPLIFIED:
          text_language.text = LocalizationManager.Instance.GetText("LOC_Setting_Language_Chinese");
          break;
        case LocalizationManager.ELanguage.FRENCH:
          text_language.text = LocalizationManager.Instance.GetText("LOC_Setting_Language_French");
          break;
        case LocalizationManager.ELanguage.ITALIAN:
          text_language.text = LocalizationManager.Instance.GetText("LOC_Setting_Language_Italian");
          break;
        case LocalizationManager.ELanguage.GERMAN:
          text_language.text = LocalizationManager.Instance.GetText("LOC_Setting_Language_German");
          break;
        case LocalizationManager.ELanguage.SPANISH:
          text_language.text = LocalizationManager.Instance.GetText("LOC_Setting_Language_Spanish");
          break;
        default:
          break;
      }

      // Inside a scenario the panel shows the in-game options: manual, save and quit, and in-game
      // Facebook. Outside one it shows the start-menu options and the quality toggle.
      if (ScenarioManager.Instance.IsInScenario)
      {
        if (TimeManager.Instance != null)
        {
          // GetTimeType returns StopGame here, so only the pause case is reached.
          switch (GetTimeType())
          {
            case UITimeType.StopGame:
              TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
              break;
            case UITimeType.StartGame:
              TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_START);
              break;
            case UITimeType.EndGame:
              TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
              break;
          }
        }
        if (go_skip_tutorial != null)
        {
          go_skip_tutorial.gameObject.SetActive(ScenarioManager.Instance.CurrentScenarioType == EScenarioType.TUTORIAL);
        }
        StartMenuGamecenter.gameObject.SetActive(false);
        StartMenuGooglePlay.SetActive(false);
        StartMenuFBConnect.gameObject.SetActive(false);
        QualitySettingObject.SetActive(false);
        IngameFBConnect.gameObject.SetActive(true);
        IngameGamecenter.gameObject.SetActive(false);
        IngameGooglePlay.SetActive(false);
        IngameGooglePlay.SetActive(true);
        ButtonManual.gameObject.SetActive(true);
        ButtonSaveQuit.gameObject.SetActive(true);
        Debug_ForceLose.gameObject.SetActive(true);
        Debug_ForceWin.gameObject.SetActive(true);
        go_add_money.gameObject.SetActive(true);
      }
      else
      {
        if (go_skip_tutorial != null)
        {
          go_skip_tutorial.gameObject.SetActive(false);
        }
        StartMenuGamecenter.gameObject.SetActive(false);
        StartMenuGooglePlay.SetActive(false);
        StartMenuGooglePlay.SetActive(true);
        StartMenuFBConnect.gameObject.SetActive(true);
        QualitySettingObject.SetActive(true);

        IngameGamecenter.gameObject.SetActive(false);
        IngameGooglePlay.SetActive(false);
        IngameFBConnect.gameObject.SetActive(false);

        ButtonManual.gameObject.SetActive(false);
        ButtonSaveQuit.gameObject.SetActive(false);
        Debug_ForceLose.gameObject.SetActive(false);
        Debug_ForceWin.gameObject.SetActive(false);

        go_add_money.gameObject.SetActive(false);
      }

      // Runs after both branches, so the debug group, the force win and force lose buttons and the
      // money object end up hidden, whatever the branch above set.
      DebugGroup.gameObject.SetActive(false);
      Debug_ForceWin.gameObject.SetActive(false);
      Debug_ForceLose.gameObject.SetActive(false);

      go_add_money.gameObject.SetActive(false);

      // go_skip_tutorial likewise ends up hidden on every show.
      if (go_skip_tutorial != null)
      {
        go_skip_tutorial.gameObject.SetActive(false);
      }

      // The label shows the raw url field, not a localized string.
      txt_url.text = url;
    }

    /// <summary>
    /// Time resumes only in a scenario, where this panel paused it, and only when UIManager reports
    /// that no other open panel needs time stopped.
    /// </summary>
    public override void OnHidePanel()
    {
      if (ScenarioManager.Instance.IsInScenario && GetTimeType() == UITimeType.StopGame && !UIManager.Instance.NeedStopTime())
      {
        TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
      }
    }
    #endregion //Override

    #region Events
    /// <summary>
    /// Closes through UIGeneralManager. OnHidePanel then decides whether time resumes.
    /// </summary>
    public void OnClickClose()
    {
      SoundManager.PlaySFX("ui_close", false);
      UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
    }

    public void OnClickGameCenter()
    {
      SoundManager.PlaySFX("ui_general_click", false);
      // Does nothing when no leaderboard service exists.
      if (SocialManager.Instance.leaderboard != null)
      {
        SocialManager.Instance.leaderboard.ShowLeaderboardUI();
      }
    }

    /// <summary>
    /// Logs in or out based on the stored flag. The labels below show the state right after the
    /// call, and Update corrects them once a login completes.
    /// </summary>
    public void OnClickFBConnect()
    {
      SoundManager.PlaySFX("ui_general_click", false);
      if (!GameSettings.Instance.IsFacebookConnected)
      {
        // Login gets a null callback, so the panel learns the result only when Update polls
        // IsLogin.
        SocialManager.Instance.facebook.Login(null);
      }
      else
      {
        SocialManager.Instance.facebook.Logout();
      }
      txt_fb.text = GameSettings.Instance.IsFacebookConnected ? LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Disconnect") : LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Connect");
      txt_fb_ingame.text = GameSettings.Instance.IsFacebookConnected ? LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Disconnect") : LocalizationManager.Instance.GetText("LOC_Facebook_Btn_Connect");
    }

    public void OnClickBGM()
    {
      SoundManager.PlaySFX("ui_general_click", false);
      SoundManager.MuteMusic();
      // The label is read back from mutedMusic after MuteMusic has run, not tracked here, and the
      // new state is saved at once.
      txt_bgm.text = SoundManager.Instance.mutedMusic ? LocalizationManager.Instance.GetText("LOC_Switch_Button_General_Off") : LocalizationManager.Instance.GetText("LOC_Switch_Button_General_On");
      SaveLoadManager.Instance.Save(true);
    }

    public void OnClickSFX()
    {
      SoundManager.PlaySFX("ui_general_click", false);
      SoundManager.MuteSFX();
      // Same pattern as OnClickBGM: the label is read back from mutedSFX, then the state is saved.
      txt_sfx.text = SoundManager.Instance.mutedSFX ? LocalizationManager.Instance.GetText("LOC_Switch_Button_General_Off") : LocalizationManager.Instance.GetText("LOC_Switch_Button_General_On");
      SaveLoadManager.Instance.Save(true);
    }

    /// <summary>
    /// Flips the high-quality flag, updates the label, reapplies the shader LOD, then logs the
    /// choice under Graphic_Option.
    /// </summary>
    public void OnClickQualitySetting()
    {
      SoundManager.PlaySFX("ui_general_click", false);
      GlobalSettings.Instance.IsUseHighQuality = !GlobalSettings.Instance.IsUseHighQuality;
      txt_quality.text = !GlobalSettings.Instance.IsUseHighQuality ? LocalizationManager.Instance.GetText("LOC_Setting_GraphicLow") : LocalizationManager.Instance.GetText("LOC_Setting_GraphicHigh");
      ApplicationMgr.Instance.RefreshShaderLOD();

      Dictionary<DataTrack.EDataTrackType, object> result = new Dictionary<DataTrack.EDataTrackType, object>();
      // The value is read after the flip, so switching high quality on logs HIGH.
      result.Add(DataTrack.EDataTrackType.Result, !GlobalSettings.Instance.IsUseHighQuality ? "LOW" : "HIGH");

      DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.Graphic_Option, result);
    }

    public void OnClickSaveAndQuiteGame()
    {
      // IsProcessing blocks a second click while a quit is running. The GAME_END check stops a
      // quit that is already under way from running again.
      if (UIManager.Instance.IsProcessing)
      {
        return;
      }

      UIManager.Instance.IsProcessing = true;

      if (TimeManager.Instance.GetGameState() == TimeManager.EGameState.GAME_END)
      {
        return;
      }

      TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);

      SoundManager.PlaySFX("ui_general_click", false);
      if (UIGeneralManager.Instance.needShowSenario)
      {
        UIGeneralManager.Instance.needShowSenario = false;
      }

      // Saves first, then closes this panel and the in-game HUD, billboard and overview panels,
      // then hands control to GameManager.QuitGame.
      SaveLoadManager.Instance.Save();
      UIManager.Instance.ShowPanel(GetPanelType(), false);
      UIManager.Instance.ShowPanel(UIPanelType.InGame_HUD, false);
      UIManager.Instance.ShowPanel(UIPanelType.InGame_SourceBillboard, false);
      UIManager.Instance.ShowPanel(UIPanelType.InGame_Overview, false);
      GameManager.instance.QuitGame();

      UIManager.Instance.IsProcessing = false;
    }

    public void OnClickBtnLanguage()
    {
      SoundManager.PlaySFX("ui_general_click", false);
      // Keeps the horizontal position and puts the list back at a fixed vertical offset, so it
      // opens at the same place each time.
      var vec = new Vector2(scrollTran.anchoredPosition.x, -57.6f);
      scrollTran.anchoredPosition = vec;
      panel_language.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the whole settings panel, not just the list. OnClickBack hides only the list.
    /// </summary>
    public void OnClickCloseLanguage()
    {
      OnClickClose();
    }

    public void OnClickBack()
    {
      SoundManager.PlaySFX("ui_close", false);
      panel_language.gameObject.SetActive(false);
    }

    /// <summary>
    /// index is the integer value of a LocalizationManager.ELanguage. Choosing the current language
    /// only closes the panel.
    /// </summary>
    public void OnClickLanguages(int index)
    {
      SoundManager.PlaySFX("ui_general_click", false);
      if ((int)LocalizationManager.Instance.LocalizationLanguage == index)
      {
        UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
        return;
      }
      // The language changes only inside the message box callback, after the player answers the
      // reset warning.
      UIGeneralManager.MessageBox(LocalizationManager.Instance.GetText("LOC_Setting_ChangeLanguage"), LocalizationManager.Instance.GetText("LOC_Setting_WarningReset"), EMBButton.YES_NO_INPUT).onButtonClick = delegate (Panel_PopUpMessageBox mb, EMBButton btn)
      {
        if (btn == EMBButton.NOW)
        {
          LocalizationManager.ELanguage aa = (LocalizationManager.ELanguage)index;
          SoundManager.PlaySFX("ui_general_click", false);
          LocalizationManager.Instance.OnUpdateLanguageSetting(aa);
          // Inside a scenario, progress is saved, the game state is set to ended and the game
          // quits. Outside one, ExitScenario runs instead.
          if (ScenarioManager.Instance.IsInScenario)
          {
            SaveLoadManager.Instance.Save();
            WorldManager.Instance.PM_GameStateFlag = 3;
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
            if (UIGeneralManager.Instance.needShowSenario)
            {
              UIGeneralManager.Instance.needShowSenario = false;
            }
            GameManager.instance.QuitGame();

          }
          else
          {
            ScenarioManager.Instance.ExitScenario();
          }
        }
        else if (btn == EMBButton.NOTNOW)
        {

          // Declining closes the settings panel and leaves the language unchanged.
          OnClickClose();
        }
      };

    }

    public void OnClickUserManual()
    {
      SoundManager.PlaySFX("ui_general_click", false);
      UIGeneralManager.Instance.ShowPanel(UIPanelType.User_Manual);
    }

    /// <summary>
    /// Only sets a flag on WinLoseManager. This panel does not end the game itself.
    /// </summary>
    public void OnClickForceWin()
    {
      SoundManager.PlaySFX("ui_general_click", false);
      WinLoseManager.Instance.IsDebugForceWin = true;
    }

    public void OnClickForceLose()
    {
      SoundManager.PlaySFX("ui_general_click", false);
      WinLoseManager.Instance.IsDebugForceLose = true;
    }

    /// <summary>
    /// Only plays the click sound.
    /// </summary>
    public void GetCurrency()
    {
      SoundManager.PlaySFX("ui_general_click", false);
    }

    public void OnClickContactUs()
    {
      // mailTo and url are joined with no separator, so any separator must already be part of one
      // of the two fields.
      Application.OpenURL(mailTo+url);
    }

    /// <summary>
    /// On confirmation the save is deleted and the game is ended and quit. The same IsProcessing
    /// and GAME_END guards as in OnClickSaveAndQuiteGame apply.
    /// </summary>
    public void SkipTutorial()
    {
      SoundManager.PlaySFX("ui_general_click", false);
      UIGeneralManager.MessageBox(EMBType.WARNING, LocalizationManager.Instance.GetText("LOC_UI_Tutorial_Skip_Warning"))
          .onButtonClick = (mb, btn) =>
          {
            if (btn == EMBButton.OK)
            {

              if (UIManager.Instance.IsProcessing)
              {
                return;
              }

              UIManager.Instance.IsProcessing = true;

              if (TimeManager.Instance.GetGameState() == TimeManager.EGameState.GAME_END)
              {
                return;
              }

              TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
              // Save and quit stores the save, but this path deletes it.
              SaveLoadManager.Instance.Delete(false);
              GameManager.instance.EndGame();
              GameManager.instance.QuitGame();
              UIManager.Instance.IsProcessing = false;
            }
          };
    }

    /// <summary>
    /// Only in SCENARIO6, this fills the Jeep, Health and eStart resources to full with no change
    /// reason. In every other scenario the click does nothing.
    /// </summary>
    public void OnClickSaveUrSelf()
    {
      if (ScenarioManager.Instance.CurrentScenarioType == EScenarioType.SCENARIO6)
      {
        LogicResManager.Instance.FillCurToFull(new HashSet<ELogicResType> {
                            ELogicResType.Jeep,
                            ELogicResType.Health,
                            ELogicResType.eStart
                        }, EResChangeReason.none);
      }
    }
    #endregion //Events
  }
}
