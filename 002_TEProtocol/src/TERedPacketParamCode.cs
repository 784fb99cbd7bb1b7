/*
 * Three fields at 15 to 17, then RedPacket_ actions 18 to 21.
 */
namespace TEProtocol
{
	public enum TERedPacketParamCode
	{
		RedPacketType = 15,
		RedPacketNum,
		RedPacketDataNum,
		RedPacket_All,
		RedPacket_New,
		RedPacket_GMNew,
		RedPacket_Get
	}
}
