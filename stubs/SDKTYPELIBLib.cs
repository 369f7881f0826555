// Stand-in for the control-system SDK's COM type library SDKTYPELIBLib: only the enums that the
// library's code uses.
namespace SDKTYPELIBLib
{
	public enum enumSDKAccessType
	{
		enSDKREGISTER_G_ACCESS
	}

	public enum enumSDKStdAttributeObserver
	{
		enSTDSDK_A_VALUE,
		enSTDSDK_A_VALID,
		enSTDSDK_A_LABEL
	}

	public enum enumSDKConnectionState
	{
		CS_OFF,
		CS_ON
	}
}
