/*
 * Carries a short error code and a debug string, where code 1 means success. It converts to bool
 * (true only for code 1), to int (the code), and from short (through Fail, with the number as its
 * text). A default instance has code 0 and so converts to false.
 */
namespace TEProtocol
{
	public struct TEMethodReturnValue
	{
		public static TEMethodReturnValue Ok
		{
			get
			{
				return TEMethodReturnValue.success;
			}
		}

		public string Debug
		{
			get
			{
				return this.debugMessage;
			}
			set
			{
				this.debugMessage = value;
			}
		}

		public short Error
		{
			get
			{
				return this.errorCode;
			}
			set
			{
				this.errorCode = value;
			}
		}

		public static implicit operator bool(TEMethodReturnValue value)
		{
			return value.Error == 1;
		}

		/// <summary>
		/// Goes through Fail even for 1, so (short)1 becomes a value that is true as a bool.
		/// (short)5 gives Error 5 and Debug "5".
		/// </summary>
		public static implicit operator TEMethodReturnValue(short value)
		{
			return TEMethodReturnValue.Fail(value, value.ToString());
		}

		public static implicit operator int(TEMethodReturnValue value)
		{
			return value.Error;
		}

		public static TEMethodReturnValue Fail(short errorCode, string debug)
		{
			return new TEMethodReturnValue
			{
				Error = errorCode,
				Debug = debug
			};
		}

		internal const string DebugMessageOk = "Ok";

		internal const short ErrorCodeOk = 1;

		/// <summary>
		/// Uses literals rather than the constants above, so editing ErrorCodeOk or DebugMessageOk
		/// leaves Ok unchanged.
		/// </summary>
		private static readonly TEMethodReturnValue success = new TEMethodReturnValue
		{
			Error = 1,
			Debug = "Ok"
		};

		private string debugMessage;

		private short errorCode;
	}
}
