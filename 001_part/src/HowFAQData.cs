/*
 * Plain holder for one FAQ entry: an ID with its question and answer text, read and written
 * through properties.
 */
using UnityEngine;

public class HowFAQData  {

    private int id;
    private string question;
    private string answer;

    public HowFAQData() { }

    public int ID
    {
        get { return id;}
        set { id = value; }
    }

    public string Question
    {
        get { return question; }
        set { question = value; }
    }

    public string Answer
    {
        get { return answer; }
        set { answer = value; }
    }

}
