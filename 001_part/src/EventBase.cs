//客户端事件数据的基类
public class EventBase
{
}
