/// <summary>
/// This file contains the different enums used throughout the GA SDK
/// </summary>
namespace GameAnalyticsSDK
{
	/// <summary>
	/// Each enum lists Undefined first, so its default value 0 means unset.
	/// </summary>
	public enum GAErrorSeverity
	{
		Undefined,
		Debug,
		Info,
		Warning,
		Error,
		Critical
	}

	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}

	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	}

	public enum GAGender
	{
		Undefined,
		male,
		female
	}
}
