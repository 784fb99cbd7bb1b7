/// <summary>
/// Holds protocol enums; eHeroShader names hero shader states, numbered from 0.
/// </summary>
public static class PROTO_ENUM
{
	public static class Public
	{
		public enum eHeroShader
		{
			ENUM_Hblack_state,
			ENUM_Hbule_state,
			ENUM_Hred_state,
			ENUM_Hhit_state,
			ENUM_Hinvisible_state,
			ENUM_Hpoison_state,
			ENUM_Hburn_state
		}
	}
}
