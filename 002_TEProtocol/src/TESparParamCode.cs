/*
 * ID and UserID alias id, 15, and users, 16; this UserID differs from TEPublicParamCode.UserID,
 * which is 14.
 */
namespace TEProtocol
{
	public enum TESparParamCode
	{
		id = 15,
		users,
		ResloveDoubels,
		Spar_Build,
		Spar_Use,
		Spar_UpLV,
		Spar_Resolve,
		ID = id,
		UserID = users
	}
}
