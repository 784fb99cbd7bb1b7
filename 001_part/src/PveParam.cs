/*
 * Plain row filled by PveDataInfo; monsterId starts empty and is replaced on load by the split
 * list of strings.
 */
using System.Collections.Generic;

//关卡静态数据
public class PveParam
{
	public int levelId;
	public int sequence;			//关卡序号 1..120
	public int difficulty;			//1 普通 2 困难
	public string name;
	public List<string> monsterId = new List<string>();	//怪物id,位置,怪物id,位置...
	public int strength;
	public int power;
	public int rewardId;
	public int level;
}
