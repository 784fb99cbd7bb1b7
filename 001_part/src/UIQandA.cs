/*
 * Runs the timed ten-question quiz window: a start panel, an in-progress panel with the current
 * question, countdown and reward preview, an end panel and a gift panel. Session progress is read
 * from and written into ActivityManger.Instance().AnswerQuestionList, while the ten questions for
 * this opening come from ReadQuestionData.ExtractionQuestionList in InstanceSelf. cherkQAQMessage
 * checks the session against today's time windows, and UpdateSelf and OnClickStart pick panels
 * from its result. Each option click marks the answers, reports the result, and schedules the
 * parameterless UpdateIssue three seconds later to show the next question or the finish panel,
 * while DwonTime updates the countdown every second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIQandA : JalralinUICtrl
{
    public Transform tranStart;
    public Transform tranInProgress;
    public Transform tranEnd;
    /// <summary>
    /// Every BoxCollider under the window. They are disabled while an answer result is shown, which
    /// blocks further clicks until the delayed UpdateIssue turns them back on.
    /// </summary>
    private List<BoxCollider> allCollider = new List<BoxCollider>();
    public UILabel labelTime;
    public UILabel labelIssue;
    public Transform onlyText;
    public Transform hasPic;
    public Transform tranFinish;
    public Transform tranReward;
    public UILabel correctRate;
    public Transform panelReward;
    /// <summary>
    /// 0-based index into dataList of the question being shown or answered next; values above 9
    /// mean all ten are done.
    /// </summary>
    private int lastIndex;
    private bool isStart;
    /// <summary>
    /// Timestamp when the session ends, set to the session start plus 1800 seconds by
    /// cherkQAQMessage.
    /// </summary>
    private int EndTime;
    /// <summary>
    /// Number of correct answers, taken from AnswerQuestionList[1] and incremented locally on each
    /// correct click.
    /// </summary>
    private int correctnNum;

    private List<DataQandA> dataList = new List<DataQandA>();
    /// <summary>
    /// The question currently displayed; it is one of the dataList entries, so statuses set through
    /// it stay on that entry.
    /// </summary>
    private DataQandA question = new DataQandA();

    public override void SynInspector()
    {
        base.SynInspector();
        this.tranStart = this.transform.Find("Camera/Start");
        this.tranInProgress = this.transform.Find("Camera/InProgress");
        this.tranEnd = this.transform.Find("Camera/End");
        // Each child lookup depends on its parent transform, so tranInProgress must be found
        // before these lines, and tranReward before correctRate.
        this.labelTime = this.tranInProgress.Find("LabelTime").GetComponent<UILabel>();
        this.labelIssue = this.tranInProgress.Find("LabelIssue").GetComponent<UILabel>();
        this.onlyText = this.tranInProgress.Find("OnlyText");
        this.hasPic = this.tranInProgress.Find("HasPic");
        this.tranFinish = this.tranInProgress.Find("Finish");
        this.tranReward = this.tranInProgress.Find("Reward");
        this.correctRate = this.tranReward.Find("LabelCorrectRate").GetComponent<UILabel>();
        this.panelReward = this.transform.Find("Camera/PanelReward");
    }

    public override void InstanceSelf()
    {
        dataList.Clear();
        // Draws a new set of ten questions each time the window is set up; stored progress indexes
        // into this draw.
        dataList = ReadQuestionData.GetInstance().ExtractionQuestionList();
        // Passing true also collects colliders on inactive children, so options in panels that are
        // hidden now are included.
        foreach (BoxCollider boxC in transform.GetComponentsInChildren<BoxCollider>(true))
        {
            boxC.enabled = true;
            allCollider.Add(boxC);
        }
        this.isStart = false;
        this.UpdateSelf();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void UpdateSelf()
    {
        int EndAnswerTime = 0;
        // Must run before AnswerQuestionList is indexed below, because it fills an empty list with
        // five "0" entries and resets stale ones.
        int num = this.cherkQAQMessage(ref EndAnswerTime);
        if (num == -1)
        {
            this.isStart = false;
        }
        else
        {
            this.isStart = true;
        }
        this.panelReward.gameObject.SetActive(false);
        this.tranStart.gameObject.SetActive(!this.isStart);
        this.tranInProgress.gameObject.SetActive(this.isStart);
        this.tranFinish.gameObject.SetActive(false);
        this.tranEnd.gameObject.SetActive(false);
        List<string> list = ActivityManger.Instance().AnswerQuestionList;
        // Progress layout as used here: [0] session start time, [1] correct count, [2] questions
        // answered so far, [3] read as lastIndex with 0 meaning the quiz has not been entered, [4]
        // 0 while the gift has not been claimed.
        correctnNum = int.Parse(list[1]);
        this.labelTime.gameObject.SetActive(false);
        if (this.isStart)
        {
            if (num == 1)
            {
                // A zero in slot 3 means the session window is open but the quiz has not been
                // entered, so the start panel stays up.
                this.lastIndex = int.Parse(list[3]);
                if (this.lastIndex == 0)
                {
                    this.tranStart.gameObject.SetActive(true);
                    this.tranInProgress.gameObject.SetActive(false);
                    this.tranFinish.gameObject.SetActive(false);
                    this.tranEnd.gameObject.SetActive(false);
                }
                else
                {
                    this.labelTime.gameObject.SetActive(true);
                    this.EndTime = EndAnswerTime;
                    base.CancelInvoke("DwonTime");
                    // Restarts the one-second countdown; cancelling first keeps two repeating
                    // calls from running at once.
                    base.InvokeRepeating("DwonTime", 0f, 1f);
                    // The question to resume at is the answered count in slot 2, not slot 3.
                    this.lastIndex = int.Parse(list[2]);
                    this.UpdateIssue(this.lastIndex, false);
                }
            }
            else if (num == -2)
            {
                this.tranStart.gameObject.SetActive(false);
                this.tranInProgress.gameObject.SetActive(true);
                this.tranFinish.gameObject.SetActive(true);
                // Result 1800 seconds after the session start: the finish panel shows the score
                // out of ten.
                this.correctRate.text = string.Format(TELocalization.Localize("UIQandA", "6"), correctnNum, 10);
                this.tranFinish.Find("LabelExplain").GetComponent<UILabel>().text = TELocalization.Localize("UIQandA", "19");
            }
            else if (num == -3)
            {
                this.tranStart.gameObject.SetActive(false);
                this.tranInProgress.gameObject.SetActive(true);
                this.tranFinish.gameObject.SetActive(true);
                this.correctRate.text = string.Format(TELocalization.Localize("UIQandA", "6"), correctnNum, 10);
                // Only a full ten out of ten shows message 15.
                if (correctnNum > 9)
                {
                    this.tranFinish.Find("LabelExplain").GetComponent<UILabel>().text = TELocalization.Localize("UIQandA", "15");                    
                }
                else
                {
                    this.tranFinish.Find("LabelExplain").GetComponent<UILabel>().text = TELocalization.Localize("UIQandA", "16");
                }
            }
        }
        else if (int.Parse(list[2]) >= 10)
        {
            this.tranStart.gameObject.SetActive(false);
            this.tranEnd.gameObject.SetActive(true);
            this.tranEnd.Find("LabelExplain").GetComponent<UILabel>().text = string.Format(TELocalization.Localize("UIQandA", "10"), new object[] { "12:00", "13:00", "18:00", "19:00" });
            this.tranInProgress.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the question at index with its options, result marks, score and reward preview. The
    /// isServer path looks the question up by id, numbers it from slot 2 and resumes from that
    /// slot; the default path takes dataList[index] and numbers it index + 1.
    /// </summary>
    private void UpdateIssue(int index, bool isServer = false)
    {
        DataQandA dataQandA = null;
        if (isServer)
        {
            dataQandA = ReadQuestionData.GetInstance().GetDataById(index);
            this.labelIssue.text = string.Format("{0}.{1}", int.Parse(ActivityManger.Instance().AnswerQuestionList[2]) + 1, dataQandA.Issue);
            index = int.Parse(ActivityManger.Instance().AnswerQuestionList[2]);
        }
        else
        {
            dataQandA = dataList[index];
            this.labelIssue.text = string.Format("{0}.{1}",index + 1, dataQandA.Issue);
        }
        if (dataQandA == null)
        {
            return;
        }
        question = dataQandA;
        this.labelIssue.gameObject.SetActive(true);
        // Type 1 questions use the picture layout and all others use the text-only layout. Option
        // children are named "1", "2" and so on, matching the 1-based loop counter.
        this.hasPic.gameObject.SetActive(dataQandA.type == 1);
        this.onlyText.gameObject.SetActive(!(dataQandA.type == 1));
        for (int i = 1; i <= dataQandA.Answers.Count; i++)
        {
            DataQandA.Answer answer = dataQandA.Answers[i - 1];
            if (dataQandA.type != 1)
            {
                UISprite component = onlyText.Find(i + "/Result").GetComponent<UISprite>();
                component.gameObject.SetActive(answer.status != 0);
                if (answer.status > 0)
                {
                    component.spriteName = "MainUI (21)";
                }
                else if (answer.status < 0)
                {
                    component.spriteName = "Friend_40";
                }
                onlyText.Find(i + "/Label").GetComponent<UILabel>().text = answer.Text;
            }
            else
            {
                UISprite component = hasPic.Find(i + "/Result").GetComponent<UISprite>();
                component.gameObject.SetActive(answer.status != 0);
                // Kind 8 shows the Hero child and kind 9 shows neither child; every other kind
                // shows Article.
                hasPic.Find(i + "/Article").gameObject.SetActive(answer.type != 8 && answer.type != 9);
                hasPic.Find(i + "/Hero").gameObject.SetActive(answer.type == 8);
                UILabel label = hasPic.Find(i + "/Label").GetComponent<UILabel>();                
                if (answer.status > 0)
                {
                    component.spriteName = "MainUI (21)";
                }
                else if (answer.status < 0)
                {
                    component.spriteName = "Friend_40";
                }
                if (answer.type != 8 && answer.type != 9)
                {
                    UISprite iconSprite = hasPic.Find(i + "/Article/icon").GetComponent<UISprite>();
                    UISprite pzSprite = hasPic.Find(i + "/Article/Pz").GetComponent<UISprite>();
                    string ico = string.Empty;
                    int quality = 0;
                    string name = string.Empty;
                    // Kind 7 ids "1" to "5" map to fixed icons and names with quality 2. Any other
                    // id is looked up as a goods item.
                    if (answer.type == 7)
                    {
                        quality = 2;
                        if (answer.ID == "1")
                        {
                            ico = "12";
                            name = TELocalization.Localize("UIPublic", "3");
                        }
                        else if (answer.ID == "2")
                        {
                            ico = "11";
                            name = TELocalization.Localize("UIPublic", "79");
                        }
                        else if (answer.ID == "3")
                        {
                            ico = "10";
                            name = TELocalization.Localize("UIPublic", "10");
                        }
                        else if (answer.ID == "4")
                        {
                            ico = "13";
                            name = TELocalization.Localize("UIPublic", "80");
                        }
                        else if (answer.ID == "5")
                        {
                            ico = "15";
                            name = TELocalization.Localize("UIPublic", "81");
                        }
                        else
                        {
                            GoodsInfo goodsInfo = Local_Goods_Info.Manager().GetObj(int.Parse(answer.ID));
                            ico = goodsInfo.Icon; quality = goodsInfo.PZ;
                            // Goods icons 9101 to 9105 become soul icons whose quality is the last
                            // digit, e.g. icon "9103" gives "soul_3" and quality 3.
                            if (int.Parse(goodsInfo.Icon) >= 9101 && int.Parse(goodsInfo.Icon) <= 9105)
                            {
                                ico = string.Format("soul_{0}",goodsInfo.Icon.Replace("910",string.Empty));
                                quality = int.Parse(goodsInfo.Icon) - 9100 ;
                            }
                            name = goodsInfo.Name;
                        }
                    }
                    else if (answer.type == 11)
                    {
                        MagicSparParam magicSparParam = MagicSparManger.getInstance().GetSparParam(int.Parse(answer.ID));
                        ico = magicSparParam.icon.ToString();
                        // Spar quality is shifted up by one before it is turned into a colour,
                        // unlike potion quality.
                        quality = magicSparParam.quality + 1;
                        name = magicSparParam.name; 
                    }
                    else if (answer.type == 12)
                    {
                        MagicPotionParam magicPotionParam = MagicPotionManger.getInstance().GetPotionParam(int.Parse(answer.ID));
                        ico = magicPotionParam.icon.ToString();
                        quality = magicPotionParam.quality;
                        name = magicPotionParam.name;
                    }
                    else if (answer.type == 13)
                    {
                        GoodsInfo goodsInfo = Local_Goods_Info.Manager().GetObj(int.Parse(answer.ID));
                        ico = goodsInfo.Icon.ToString();
                        quality = goodsInfo.PZ;
                        name = goodsInfo.Name;
                    }
                    iconSprite.spriteName = ico;
                    pzSprite.color = HeroInfoMan.GetPZColorByIndex(quality);
                    label.text = name;
                }
                else if (answer.type == 8)
                {
                    // The first character of a kind 8 id is passed to getHeroID with the number
                    // that follows it, e.g. "a12" gives "a" and 12. The icon path uses the whole
                    // id.
                    string str = answer.ID.Substring(0, 1);
                    int id = TEStaticDataManger.getInstance().getHeroID(str, int.Parse(answer.ID.Replace(str, string.Empty)));
                    HeroHearParam sdl = HeroHearInfo.Instance().GetHeroHearParam(id);
                    MiniIconManager.Manager().LoadSpriteByName(string.Format("icon/Ico_hm_{0}_5.png", answer.ID), hasPic.Find(i + "/Hero/Sprite").GetComponent<UISprite>().gameObject, true);
                    label.text = sdl.name;
                }
            }
        }
        this.correctRate.text = string.Format(TELocalization.Localize("UIQandA", "6"), correctnNum, 10);

        // Reward preview scales with player level and slot 1 plus one. For level 10 and
        // questionNum 1, the first amount is ceil((339.9 + 2360 - 2000) * 3 * 0.037 / 1.65) = 48
        // and the second is ceil((27.9 + 1500 + 4500) * 3 * 0.037 / 1.65) = 406.
        int questionNum = int.Parse(ActivityManger.Instance().AnswerQuestionList[1]) + 1;
        int level = JalralinAccount.Manager().MyInfo.Level;

        int dataNum1 = (int)Math.Ceiling((2.7f * Math.Pow(level, 2.1f) + 236 * level - 2000) * 3 * (0.01f * Math.Pow(questionNum, 1.35f) + 0.007f * questionNum + 0.02f) / 1.65f);
        int dataNum2 = (int)Math.Ceiling((1.4f * Math.Pow(level, 1.3f) + 150 * level + 4500) * 3 * (0.01f * Math.Pow(questionNum, 1.35f) + 0.007f * questionNum + 0.02f) / 1.65f);
        tranReward.Find("0/Num").GetComponent<UILabel>().text = "x" + dataNum1.ToString();
        tranReward.Find("1/Num").GetComponent<UILabel>().text = "x" + dataNum2.ToString();

        // In the isServer path index was replaced by slot 2 above, so lastIndex follows the stored
        // progress.
        lastIndex = index;
    }

    public void OnClickStart()
    {
        int EndAnswerTime = 0;
        int num = this.cherkQAQMessage(ref EndAnswerTime);
        if (num == -1)
        {
            this.isStart = false;
            tranInProgress.gameObject.SetActive(false);
            tranEnd.gameObject.SetActive(true);
            // Outside every window, clicking start switches to the end panel instead of starting.
            tranEnd.Find("LabelExplain").GetComponent<UILabel>().text = string.Format(TELocalization.Localize("UIQandA", "10"), new object[] { "12:00", "13:00", "18:00", "19:00" });
            return;
        }
        else
        {
            this.isStart = true;
            this.tranStart.gameObject.SetActive(!this.isStart);
            this.tranInProgress.gameObject.SetActive(this.isStart);
            this.tranEnd.gameObject.SetActive(!this.isStart);
            this.tranEnd.Find("LabelExplain").GetComponent<UILabel>().text = string.Format(TELocalization.Localize("UIQandA", "10"), new object[] { "12:00", "13:00", "18:00", "19:00" });
            this.lastIndex = int.Parse(ActivityManger.Instance().AnswerQuestionList[3]);
            if (this.lastIndex == 0)
            {
                // Only a session that has not been entered sends the enter message, with the id of
                // the first drawn question, and starts at index 0. Otherwise only the panels
                // switch.
                ActivityManger.Instance().sendAnswerQuestionEnterMessage(false, this.dataList[0].id);
                this.tranFinish.gameObject.SetActive(false);
                this.labelIssue.gameObject.SetActive(true);
                this.EndTime = EndAnswerTime;
                base.CancelInvoke("DwonTime");
                base.InvokeRepeating("DwonTime", 0f, 1f);
                this.UpdateIssue(0, false);
                this.labelTime.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Checks the session against today's windows and returns -1 outside all of them, -2 if the
    /// stored session started over 1800 seconds ago, -3 if all ten questions are answered, and 1
    /// otherwise. EndAnswerTime is set only on a result of 1.
    /// </summary>
    private int cherkQAQMessage(ref int EndAnswerTime)
    {
        List<string> list = ActivityManger.Instance().AnswerQuestionList;
        if (list.Count == 0)
        {
            list.Add("0");
            list.Add("0");
            list.Add("0");
            list.Add("0");
            list.Add("0");
        }
        int num = int.Parse(list[0]);
        bool flag = false;
        bool flag2 = false;
        int timestamp = TEServerTimer.Instance().CurrentRecordLocal();
        int todayDawnStamp = TEServerTimer.Instance().TodayRecord;
        // The window array holds pairs of hours from today's dawn timestamp. For example, a pair
        // 12 and 13 gives the seconds from dawn+43200 to dawn+46800, both ends included. Only the
        // first window containing the current time is checked.
        for (int i = 0; i < TEProtocol.BaseArrayDef.AnswerQuestionList.Length; i+=2)
        {
            int num2 =todayDawnStamp + TEProtocol.BaseArrayDef.AnswerQuestionList[i] * 3600;
            int num3 = todayDawnStamp + TEProtocol.BaseArrayDef.AnswerQuestionList[i + 1] * 3600;
            
            if (timestamp >= num2 && timestamp <= num3)
            {
                flag = true;
                if (num >= num2 && num <= num3)
                {
                    flag2 = true;
                }
                break;
            }
        }
        if (!flag)
        {
            return -1;
        }
        // If the stored start time is not inside the current window, a new session starts now and
        // every counter is reset in the list.
        if (!flag2)
        {
            list[0] = timestamp.ToString();
            num = timestamp;
            list[1] = "0";
            list[2] = "0";
            list[3] = "0";
            list[4] = "0";
        }
        else
        {
            // Example: a session stored 1900 seconds ago is over the 1800-second limit and returns
            // -2, even though the window may still be open.
            if (timestamp - num > 1800)
            {
                return -2;
            }
            if (int.Parse(list[2]) >= 10)
            {
                return -3;
            }
        }
        EndAnswerTime = num + 1800;
        return 1;
    }

    public void OnClickWise()
    {
        int num = int.Parse(ActivityManger.Instance().AnswerQuestionList[1]);
        int num2 = int.Parse(ActivityManger.Instance().AnswerQuestionList[2]);
        int num3 = int.Parse(ActivityManger.Instance().AnswerQuestionList[4]);
        // The gift needs all ten answered (slot 2), all ten correct (slot 1) and slot 4 still 0.
        // Each failed check shows its own message, in that order.
        if (num2 < 10)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIQandA", "18"), null, null);
        }
        else if (num < 10)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIQandA", "17"), null, null);
        }
        else if (num3 == 0)
        {
            ActivityManger.Instance().sendAnswerQuestionGiftRewardMessage();
            this.GetWise();
        }
        else
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIQandA", "20"));
        }
    }

    public void OnClickOptions(Transform tran)
    {
        // Blocks further option clicks until the delayed UpdateIssue turns the colliders back on.
        for (int i = 0; i < allCollider.Count; i++)
        {
            allCollider[i].enabled = false;
        }
        // The button's name is the 1-based option number. The correct option is always marked 1,
        // and a different pick is marked -1.
        question.Answers[question.ans - 1].status = 1;
        if (int.Parse(tran.name) != question.ans)
        {
            question.Answers[int.Parse(tran.name) - 1].status = -1;
        }
        else
        {
            correctnNum++;
        }
        // Redraws the current question to show the marks before moving on.
        this.UpdateIssue(lastIndex, false);
        lastIndex++;

        if (lastIndex <= 10)
        {
            int id = question.id;
            // The message carries the id of the next question. After the tenth answer, lastIndex
            // is 10 and the answered question's own id is sent.
            if(lastIndex <= 9)
            {
                id = dataList[lastIndex].id;
            }
            ActivityManger.Instance().sendAnswerQuestionRewardMessage(int.Parse(tran.name) == question.ans, id);
        }
        // Unity's Invoke calls methods with no parameters, so this runs the parameterless
        // UpdateIssue after three seconds.
        base.Invoke("UpdateIssue", 3f);
    }

    public void OnClickClose()
    {
        TEPublicFunc.CloseWindow(base.gameObject);
    }

    public void OnClickReward(GameObject obj)
    {
        obj.SetActive(false);
    }

    private void GetWise()
    {
        // Plays the gift effect; its load callback then waits 1.5 seconds before the reward panel
        // is filled.
        EntranceEffectEvent e = new EntranceEffectEvent(base.transform, Vector3.zero, new Vector3(100f, 100f, 100f), "lihe", "UIEffect/Gift/libao", new EffectLoadCallback(this.EffectLoad));
        ClientEvent.singleton().sendEvent(EventId.PathEffect, e);
    }

    private void EffectLoad(GameObject obj)
    {
        base.Invoke("ShowReward", 1.5f);
    }

    private void ShowReward()
    {
        // Each entry is read as [0] item object, [1] passed on as a string, [2] count and [3]
        // quality index.
        List<List<object>> getQandARewardList = ActivityManger.Instance().GetQandARewardList;
        for (int i = 0; i < getQandARewardList.Count; i++)
        {
            List<object> list = getQandARewardList[i];
            Transform transform = this.panelReward.Find(i.ToString());
            // Missing slots are cloned from slot "0" and placed 130 units apart along x by their
            // index.
            if (transform == null)
            {
                Transform transform2 = this.panelReward.transform.Find("0");
                transform = UnityEngine.Object.Instantiate(transform2.gameObject).transform;
                transform.parent = transform2.parent;
                transform.name = i.ToString();
                transform.localScale = Vector3.one;
                transform.localPosition = new Vector3((float)(130 * i), 0f, 0f);
            }
            GoodsInfo goods = null;
            // Goods info is passed only when the first element's runtime type name is GoodsInfo;
            // otherwise null goes to LoadGoodsByGoodsInfo.
            if (list[0].GetType().ToString().Equals("GoodsInfo"))
            {
                goods = (list[0] as GoodsInfo);
            }
            TEPublicFunc.LoadGoodsByGoodsInfo(transform.Find("Icon"), goods, list[1].ToString(), true);
            UILabel component = transform.Find("Num").GetComponent<UILabel>();
            component.text = "X" + list[2];
            UISprite component2 = transform.Find("pz").GetComponent<UISprite>();
            component2.spriteName = "pz_1";
            component2.color = HeroInfoMan.GetPZColorByIndex((int)list[3]);
            UILabel component3 = transform.Find("Name").GetComponent<UILabel>();
            component3.text = ActivityManger.Instance().getRewardItemName(ref list, true);
            transform.gameObject.SetActive(true);
        }
        this.panelReward.gameObject.SetActive(true);
    }

    private void DwonTime()
    {
        // Runs every second. Both branches require isStart, so after the timeout clears it, later
        // ticks do nothing.
        int num = this.EndTime - TEServerTimer.Instance().CurrentRecordLocal();
        if (num > 0 && this.isStart)
        {
            this.labelTime.text = string.Format(TELocalization.Localize("UIQandA", "5"), JalralinDirector.timeRecentlyToString((long)num, 1));
        }
        else if (num <= 0 && this.isStart)
        {
            this.tranStart.gameObject.SetActive(false);
            this.tranInProgress.gameObject.SetActive(true);
            this.tranEnd.gameObject.SetActive(false);
            this.tranFinish.gameObject.SetActive(true);
            this.hasPic.gameObject.SetActive(false);
            this.onlyText.gameObject.SetActive(false);
            this.tranEnd.Find("LabelExplain").GetComponent<UILabel>().text = string.Format(TELocalization.Localize("UIQandA", "10"), new object[] { "12:00", "13:00", "18:00", "19:00" });
            this.isStart = false;
            // When time runs out, only a full ten out of ten shows message 15; any other score
            // shows the timeout message 19.
            if (correctnNum > 9)
            {
                this.tranFinish.Find("LabelExplain").GetComponent<UILabel>().text = TELocalization.Localize("UIQandA", "15");
            }
            else
            {
                this.tranFinish.Find("LabelExplain").GetComponent<UILabel>().text = TELocalization.Localize("UIQandA", "19");
            }
        }
    }

    /// <summary>
    /// The delayed follow-up to an option click: it re-enables all colliders, then shows the
    /// question at lastIndex, or the finish panel once all ten are done.
    /// </summary>
    private void UpdateIssue()
    {
        for (int i = 0; i < allCollider.Count; i++)
        {
            allCollider[i].enabled = true;
        }
        if (this.lastIndex <= 9)
        {
            this.UpdateIssue(this.lastIndex, false);
        }
        else
        {
            this.isStart = false;
            this.hasPic.gameObject.SetActive(false);
            this.onlyText.gameObject.SetActive(false);
            this.tranFinish.gameObject.SetActive(true);
            this.labelIssue.gameObject.SetActive(false);
            if (correctnNum > 9)
            {
                this.tranFinish.Find("LabelExplain").GetComponent<UILabel>().text = TELocalization.Localize("UIQandA", "15");
            }
            else
            {
                this.tranFinish.Find("LabelExplain").GetComponent<UILabel>().text = TELocalization.Localize("UIQandA", "16");
            }
        }
    }
}
