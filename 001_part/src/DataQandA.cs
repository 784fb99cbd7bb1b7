/*
 * Holds one quiz question: its id, display type, category (Class), question text, the answer
 * options, the number of the correct option and a reward list. The nested Answer class is one
 * option with a kind code, an id string, display text and a status that the UI uses to mark it
 * right or wrong.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataQandA
{
    public int id;
    public int type;
    public int Class;
    private string issue;
    private List<Answer> answers = new List<Answer>();
    /// <summary>
    /// 1-based position of the correct option in Answers; the UI reads Answers[ans - 1] to mark it,
    /// so it must lie between 1 and Answers.Count.
    /// </summary>
    public int ans;
    /// <summary>
    /// ReadQuestionData's loader never adds to this list, so the questions it builds carry an empty
    /// reward list.
    /// </summary>
    private List<GoodsInfo> reward = new List<GoodsInfo>();

    public class Answer
    {
        public int type;
        private string id;
        private string text;
        /// <summary>
        /// 0 means unmarked; the UI sets 1 on the correct option and -1 on a wrongly picked one,
        /// and shows a result sprite for any non-zero value.
        /// </summary>
        public int status;

        /// <summary>
        /// Copies all four fields, so a status set on the copy does not change the source option.
        /// </summary>
        public Answer(DataQandA.Answer answer)
        {
            this.type = answer.type;
            this.id = answer.ID;
            this.text = answer.Text;
            this.status = answer.status;
        }

        public Answer()
        {
            this.type = 0;
            this.id = string.Empty;
            this.text = string.Empty;
            this.status = 0;
        }

        public string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        } 

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
    }

    public DataQandA(DataQandA data)
    {
        this.id = data.id;
        this.type = data.type;
        this.Class = data.Class;
        this.issue = data.Issue;
        this.answers = new List<DataQandA.Answer>();
        this.answers.Clear();
        // Only the list is new: it holds the same Answer objects as data, so a status change
        // through either question shows in both. Callers that need independent options copy each
        // Answer first.
        this.answers.AddRange(data.Answers);
        this.ans = data.ans;
        this.reward = new List<GoodsInfo>();
        this.reward.Clear();
        // The reward list is copied the same way, sharing its GoodsInfo objects with data.
        this.reward.AddRange(data.Reward);
    }

    public DataQandA()
    {
        this.id = 0;
        this.type = 0;
        this.Class = 0;
        this.issue = string.Empty;
        this.answers = new List<DataQandA.Answer>();
        this.ans = 0;
        this.reward = new List<GoodsInfo>();
    }

    public string Issue
    {
        get
        {
            return this.issue;
        }
        set
        {
            this.issue = value;
        }
    }

    public List<DataQandA.Answer> Answers
    {
        get
        {
            return this.answers;
        }
        set
        {
            this.answers = value;
        }
    }

    public List<GoodsInfo> Reward
    {
        get
        {
            return this.reward;
        }
        set
        {
            this.reward = value;
        }
    }
}
