/*
 * Response keys that reuse two public parameter codes; atk_bought_times is fixed at 15.
 */
namespace TEProtocol
{
	public enum TEServerResponseKey
	{
		user_data = (int)TEPublicParamCode.ObjectData,
		true_point = (int)TEPublicParamCode.CostFwb,
		atk_bought_times = 15
	}
}
