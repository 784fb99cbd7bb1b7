/*
 * Drives a help window with four collapsible tabs named T1 to T4 that show the mission, strong,
 * present and question sections, plus a second layer that hosts a web view of guide pages. A tab
 * click flips its arrow sprite, shows at most one section, and slides the tabs below it down or
 * back up. The question tab and the search button fill one label with FAQ entries from DataHow.
 * Goto buttons close this window and open another window if a named building exists; otherwise
 * they show a message. The web view, the tab lists and some child widgets are looked up lazily and
 * cached in fields.
 */
using UnityEngine;
using System.Collections.Generic;
using EldaTix;
using TEProtocol;
using KGFExtensions;

public class UIHowToPlay : JalralinUICtrl 
{	
    public UIPanel _movePanel;
    public Transform _moveSprite;

    public GameObject Layer2;
    public GameObject _mission, _strong, _present, _question, _moren_T2;

    private TEWebView _LayerWebView;
    public override void Start()
    {
        base.Start();
        // Children of _present from index 17 on are found by names equal to their index (for
        // example "17" to "19" when there are 20 children) and are shown only when the language is
        // English.
        for (int i = 17; i < _present.transform.childCount; i++) {
            Transform trans = _present.transform.Find(i + string.Empty);
            trans.gameObject.SetActive(TKConfigurationRoot.Language == GLanguage.EN);
        }
    }

    #region 生命周期
    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Awake()
    {
        base.Awake();
        // Opens the default tab as soon as the window wakes.
        OnCilckTag(_moren_T2);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void InstanceSelf()
    {
        UpdateSelf();
    }

    public override void UpdateSelf()
    {
        // Refreshing the window hides the guide layer and its web view before calling the server
        // API with the user ID and "base0".
        Layer2.gameObject.SetActive(false);

        if (_LayerWebView != null)
        {
            _LayerWebView.ShowWebView(false);
        }

        TEServerAPI.TaskEnterBuildAPI(JalralinAccount.Manager().UserID, "base0", null);
    }
    #endregion

    #region 继承函数
    public void BtnClose()
    {
        TEPublicFunc.CloseWindow(gameObject);
    }


    public void BtnOpenView()
    {
        // The clicked button's name is the guide number; it sets the title for types 0 to 2 and
        // the GuideID in the page request.
        int _type = int.Parse(UIButton.current.gameObject.name);
        Layer2.gameObject.SetActive(true);

        UILabel _title = Layer2.transform.Find("Title").GetComponent<UILabel>();

        if (_type == 0)
        {
            _title.text = TELocalization.Localize("UIMain", "11");
        }
        else if (_type == 1)
        {
            _title.text = TELocalization.Localize("UIMain", "12");
        }
        else if (_type == 2)
        {
            _title.text = TELocalization.Localize("UIMain", "13");
        }


        // The web view component is fetched and shown only on iPhone and Android, so on other
        // platforms no page is loaded unless the component was already cached.
        if (Application.platform == RuntimePlatform.OSXIPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            if (_LayerWebView == null)
            {
                _LayerWebView = Layer2.GetComponent<TEWebView>();
            }
            _LayerWebView.ShowWebView(true);
        }

        if (_LayerWebView != null)
        {
            _LayerWebView.LoadURLForceShow(TEPhotonClient.getPHPHost() + "touch_2013/" + "game_GuideView.php?GuideID=" + _type, true);
        }
    }

    public void BtnCloseView()
    {
        Layer2.gameObject.SetActive(false);

        if (_LayerWebView != null)
        {
            _LayerWebView.ShowWebView(false);
        }
    }

    public override void UINetSmallLineMessage()
    {
        if (_LayerWebView != null)
        {
            _LayerWebView.ShowWebView(false);
        }
    }


    #endregion

    #region
    public void OnCilckTag(GameObject tag)
    {
        // A tag named "T3" gives _tagid 2, and its offset is (int)(2 * 42.6) = 85, which puts the
        // highlight sprite at y -42.4 and the clip region at y -175.
        int _tagid = int.Parse(tag.name.Replace("T", string.Empty)) - 1;

        Transform _tag = tag.transform;
        
        int _height = (int)(_tagid * 42.6f);
        _moveSprite.localPosition = new Vector2(_moveSprite.localPosition.x, 42.6f - _height);
        _movePanel.baseClipRegion = new Vector4(_movePanel.baseClipRegion.x, -90 - _height, _movePanel.baseClipRegion.z, _movePanel.baseClipRegion.w);

        // ChangeTagsStatus reports whether this tab is now open, so clicking an open tab hides
        // every section and the highlight sprite.
        bool _isOpen = ChangeTagsStatus(_tag);
        _mission.SetActive(_tagid == 0 && _isOpen);
        _strong.SetActive(_tagid == 1 && _isOpen);
        _present.SetActive(_tagid == 2 && _isOpen);
        _question.SetActive(_tagid == 3 && _isOpen);

        _moveSprite.gameObject.SetActive(_isOpen);

        if (_tagid == 3) {
            if (questionLabel == null) {
                questionLabel = _question.transform.Find("issue").GetComponent<UILabel>();
            }
            if (questionInput == null) {
                questionInput = _question.transform.Find("Input").GetComponent<UIInput>();
            }
            // Opening the question tab clears the search box and lists every FAQ entry, each
            // formatted with its 1-based number, question and answer.
            questionInput.value = null;
            string label= string.Empty;
            howFAQDataList = DataHow.GetInstance().FindQuestionByKeyword(string.Empty);
            for(int i = 0, cnt = howFAQDataList.Count; i < cnt; i++) {
                HowFAQData data = howFAQDataList[i];
                label += string.Format(TELocalization.Localize("HowUI", "60"), i + 1, data.Question, data.Answer);
            }
            questionLabel.text = label;
        }
        
        // The scroll view is reset after the tabs start moving so the content starts from its top
        // position.
        MoveTags(_tag, _isOpen);

        _movePanel.GetComponent<UIScrollView>().ResetPosition();  
    }

    public void OnClickGoto(GameObject obj)
    {
        // The button's name selects the destination; the window is closed before the check, so it
        // closes even when the building is missing and only a message appears.
        int _val = int.Parse(obj.name);

        OnClickClose();

        TEScene _scene = TESceneMagBase.GetManager().GetCurrentScene();

        switch (_val)
        {
            case 0://神殿
                if (BuildingGM.Manager().GetModeWithName("f2", true))
                {
                    TEWindowManager.OpenWindow(_scene, "ImproveHero/UpHero", TEWindow.WindowLayer.SubWindow, null, WindowModel.ImproveHero_UpHero);
                }
                else
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITask", "15"), null, null);
                }
                break;
            case 1://竞技场
                if (BuildingGM.Manager().GetModeWithName("n4", true) != null)
                {
                    TEWindowManager.OpenWindow(_scene, "Training/TrainingUI", TEWindow.WindowLayer.Window, null, WindowModel.Training);
                }
                else
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITask", "16"), null, null);
                }
                break;
            case 2://锻造屋
                if (BuildingGM.Manager().GetModeWithName("f6", true) != null)
                {
                    TEWindowManager.OpenWindow(_scene, "Smithy/Forge", TEWindow.WindowLayer.SubWindow, null, WindowModel.Smithy_Forge);
                }
                else
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITask", "11"), null, null);
                }
                break;
            case 3://魔力训练
               if (BuildingGM.Manager().GetModeWithName("f3", true))
               {
                    TEWindowManager.OpenWindow(_scene, "MagicTrain/MagicTrainBaseUI", TEWindow.WindowLayer.Window, null, WindowModel.MagicTrainBase);
                }
                else
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITask", "17"), null, null);
                }
                break;
            case 4://魔药店
                if (BuildingGM.Manager().GetModeWithName("f4", true) != null)
                {
                    TEWindowManager.OpenWindow(_scene, "MagicPotion/MagicPotionUI", TEWindow.WindowLayer.Window, null, WindowModel.MagicPotion);
                }
                else
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITask", "12"), null, null);
                }
                break;
            case 5:
                if (BuildingGM.Manager().GetModeWithName("n3", true))
                {
                     // Players with a nonzero FactionGMID go to the faction chat room, and all
                     // other players go to the general faction window.
                     if (JalralinAccount.Manager().MyInfo.FactionGMID != 0) {
                        TEWindowManager.OpenWindow(_scene, "Faction/FChatRoom", TEWindow.WindowLayer.Window, null, WindowModel.Faction_Room);
                     } else {
                        TEWindowManager.OpenWindow(_scene, "Faction/ui", TEWindow.WindowLayer.Window, null, WindowModel.Faction_UI);
                     }
                }
                else
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITask", "21"));
                }
                break;
            case 6://祭坛
                if (BuildingGM.Manager().GetModeWithName("f5", false) != null)
                {
                    TEWindowManager.OpenWindow(_scene, "RunePillar/ui", TEWindow.WindowLayer.Window, null, WindowModel.RunePillar);
                }
                else
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITask", "13"), null, null);
                }
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Searches the FAQ for the text in the input box; empty input lists every entry, as DataHow
    /// treats an empty keyword as match-all.
    /// </summary>
    public void OnClickFind()
    {
        if (questionLabel == null) {
            questionLabel = _question.transform.Find("issue").GetComponent<UILabel>();
        }
        if (questionInput == null) {
            questionInput = _question.transform.Find("Input").GetComponent<UIInput>();
        }

        string label = string.Empty;
        howFAQDataList = DataHow.GetInstance().FindQuestionByKeyword(questionInput.value);
        for (int i = 0, cnt = howFAQDataList.Count; i < cnt; i++)
        {
            HowFAQData data = howFAQDataList[i];
            label += string.Format(TELocalization.Localize("HowUI", "60"), i + 1, data.Question, data.Answer);
        }

        questionLabel.text = label;
    }

    public void OnClickNewFuntion(GameObject obj)
    {
        int _val = int.Parse(obj.name);
    }

    public void OnClickClose()
    {
        TEPublicFunc.CloseWindow(gameObject);
    }

    #endregion

    #region 内置方法    
    /// <summary>
    /// Holds tabs T1 to T4 and is filled on the first call to ChangeTagsStatus.
    /// </summary>
    private List<Transform> tagsList = new List<Transform>();
    /// <summary>
    /// Makes the clicked tab's JT arrow the only flipped one and returns true when the tab is now
    /// open. If the clicked tab was already flipped, its arrow is reset and false is returned,
    /// which closes the tab.
    /// </summary>
    private bool ChangeTagsStatus(Transform btn)
    {
        if(tagsList == null || tagsList.Count < 1)
        {
            tagsList.Clear();
            for (int i = 1; i <= 4; i++)
            {
                Transform temp = btn.parent.Find("T"+ i);
                if (temp != null)
                {
                    tagsList.Add(temp);
                }

                if (temp != btn)
                {
                    temp.Find("JT").GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
                }
                else
                {
                    UISprite sprite = temp.Find("JT").GetComponent<UISprite>();

                    // Returns at once without looking up the remaining tabs in this first pass.
                    if (sprite.flip == UIBasicSprite.Flip.Vertically)
                    {
                        sprite.flip = UIBasicSprite.Flip.Nothing;
                        return false;
                    }
                    else
                    {
                        sprite.flip = UIBasicSprite.Flip.Vertically;
                    }
                }
            }
        }
        else
        {
            for(int i=0, cnt = tagsList.Count; i < cnt; i++)
            {
                if (tagsList[i] != btn)
                {
                    tagsList[i].Find("JT").GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
                }
                else
                {
                    UISprite sprite = tagsList[i].Find("JT").GetComponent<UISprite>();

                    if (sprite.flip == UIBasicSprite.Flip.Vertically)
                    {
                        sprite.flip = UIBasicSprite.Flip.Nothing;
                        return false;
                    }
                    else
                    {
                        sprite.flip = UIBasicSprite.Flip.Vertically;
                    }
                }
            }
        }


        return true;
    }

    /// <summary>
    /// Holds tabs T2 to T4, so entry i belongs to tab i + 2.
    /// </summary>
    private List<Transform> tagsMoveList = new List<Transform>();
    /// <summary>
    /// Slides the tabs below the opened one down by 305 units and slides them back up when a tab
    /// closes, while hiding the Move panel for the 0.2 second tween.
    /// </summary>
    private void MoveTags(Transform btn, bool isOpen)
    {
        int _val = int.Parse(btn.name.Replace("T", string.Empty));

        panelMove = btn.parent.Find("Move").GetComponent<UIPanel>();
        // The Move panel stays invisible until MoveTagsFinished runs after the tween time.
        panelMove.alpha = 0.00000000f;

        if (tagsMoveList == null || tagsMoveList.Count < 1)
        {
            tagsMoveList.Clear();
            for (int i = 2; i <= 4; i++)
            {
                Transform temp = btn.parent.Find("T" + i);
                if (temp != null)
                {
                    tagsMoveList.Add(temp);
                }
            }
        }
        
        for (int i = 0, cnt = tagsMoveList.Count; i < cnt; i++)
        {
            // Since && binds tighter than ||, closing any tab moves every entry to its upper
            // place. Opening T3 (value 3) keeps T2 and T3 up and moves T4 down. Opening T1 moves
            // all three down, since the value is below 2.
            if (_val >= 2 &&  tagsMoveList[_val - 2].Find("JT").GetComponent<UISprite>().flip == UIBasicSprite.Flip.Vertically && (_val - 2) >= i || !isOpen)
            {
                // The threshold 209 - 42.6 * (i + 1) (166.4, 123.8 and 81.2) tells which of the
                // two positions a tab is in, so a tab already in place is not moved twice.
                if (tagsMoveList[i].localPosition.y < 209 - 42.6 *(i + 1))
                {
                    TweenPosition.Begin(tagsMoveList[i].gameObject, 0.2f, new Vector2(0, tagsMoveList[i].localPosition.y + 305));
                }
            }
            else
            {
                if (tagsMoveList[i].localPosition.y >= 209 - 42.6 * (i + 1))
                {
                    TweenPosition.Begin(tagsMoveList[i].gameObject, 0.2f, new Vector2(0, tagsMoveList[i].localPosition.y - 305));
                }
            }
        }

        // The delay matches the 0.2 second tween, and the method is found by name, so renaming
        // MoveTagsFinished needs the string changed too.
        Invoke("MoveTagsFinished", 0.2f);
    }

    private UIPanel panelMove;
    private void MoveTagsFinished()
    {
        panelMove.alpha = 1;
    }

    /// <summary>
    /// These widgets are cached on first use by either OnCilckTag or OnClickFind.
    /// </summary>
    private UIInput questionInput;
    private UILabel questionLabel;
    /// <summary>
    /// Keeps the entries from the last FAQ listing or search.
    /// </summary>
    private List<HowFAQData> howFAQDataList = new List<HowFAQData>();

    #endregion
}
