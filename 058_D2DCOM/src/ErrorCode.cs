/*
 * Numeric error codes: target-named values sit at 16 to 20, item and operation values at 32 to 35,
 * success at 0.
 */
namespace D2DCOM
{
	public enum ErrorCode
	{
		ERRCODE_SUCCESS = 0,
		ERRCODE_TARGET_NOT_ACCESSIBLE = 16,
		ERRCODE_TARGET_PATH_NOT_EXIST = 17,
		ERRCODE_TARGET_NOT_AVAILABLE = 18,
		ERRCODE_TARGET_FULL = 19,
		ERRCODE_TARGET_ALREADY_FULL = 20,
		ERRCODE_ITEM_DAMAGED = 32,
		ERRCODE_CANCELLED = 33,
		ERRCODE_FAILED = 34,
		ERRCODE_READ_ERROR = 35,
		ERRCODE_UNSPECIFIED = 4096
	}
}
