//玩家经验变化的事件数据(数值从JalralinAccount读取)
public class ExpEvent : EventBase
{
}
