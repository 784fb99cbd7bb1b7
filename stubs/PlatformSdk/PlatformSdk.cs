// Stands in for the platform SDK that the client reaches through TESDKManager: store payment, the device's network
// name, the exit hook and the SDK's event log. Nothing leaves the machine; every call is recorded in Records.
// A payment answers unpaid unless Paid is set, which only a test's own call may do.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace PlatformSdk
{
	public static class Sdk
	{
		// the store channel the SDK pays through
		public const string Channel = "googlePay";

		public static bool Paid { get; set; }

		public static readonly List<string> Records = new List<string>();

		static void Record(params object[] call)
		{
			lock (Records) Records.Add(string.Join(" ", call));
		}

		// asks the store to charge price for the goods; done(paid, order number, message)
		public static void Pay(string goodName, string goodDesc, string payload, double price, Action<bool, string, string> done)
		{
			Record("Pay", goodName, goodDesc, payload, price);
			if (Paid)
			{
				done(true, Guid.NewGuid().ToString("N"), "成功");
			}
			else
			{
				done(false, string.Empty, "payment not completed");
			}
		}

		// done(code, "network/operator"): code 1 when the device has a network
		public static void NetName(Action<int, string> done)
		{
			bool up = NetworkInterface.GetIsNetworkAvailable();
			Record("NetName");
			done(up ? 1 : 0, (up ? "wifi" : "none") + "/unknown");
		}

		public static void Exit()
		{
			Record("Exit");
		}

		public static void LogEvent(string eventName, string eventValue)
		{
			Record("LogEvent", eventName, eventValue);
		}
	}
}
