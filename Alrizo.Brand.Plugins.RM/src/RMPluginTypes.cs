/*
 * Declares the enums and the result struct the plugin passes around for link operations, sync
 * kinds and sync outcomes.
 */
namespace Alrizo.Brand.Plugins
{
	/// <summary>
	/// Members count up from 0, so POSLINKOP_QUERY_ROOM is 28; POSLINKOP_ALRIZO_OPERATION is set
	/// explicitly to 0x63, which leaves a gap after it.
	/// </summary>
	public enum PoslinkOpEnum
	{
		POSLINKOP_NONE,
		POSLINKOP_OPEN,
		POSLINKOP_UPDATE_TOTAL,
		POSLINKOP_SEND,
		POSLINKOP_PRINT_CHECK,
		POSLINKOP_CHECK_DISCOUNT,
		POSLINKOP_LINE_ITEM_DISCOUNT,
		POSLINKOP_VIEW_CHECK,
		POSLINKOP_FLASH_REPORT,
		POSLINKOP_SETTLE_TO_CASH,
		POSLINKOP_ADD_PAYMENT,
		POSLINKOP_CC_SUBMIT,
		POSLINKOP_CC_TAB,
		POSLINKOP_MODIFY_PAYMENT,
		POSLINKOP_DELETE_PAYMENT,
		POSLINKOP_FINALIZE_CHECK,
		POSLINKOP_VOID_CC,
		POSLINKOP_SPLIT_CHECK,
		POSLINKOP_UNSPLIT_CHECK,
		POSLINKOP_ADD_SPLIT_SEAT,
		POSLINKOP_REMOVE_SPLIT_SEAT,
		POSLINKOP_REPRINT_CC_AUTH,
		POSLINKOP_QUERY_CURRENT_CHECK,
		POSLINKOP_VOID_CHECK,
		POSLINKOP_UPDATE_EVENT_INFO,
		POSLINKOP_PRE_COMPUTE_TAX,
		POSLINKOP_REPRINT_ORDER,
		POSLINKOP_REFERENCE,
		POSLINKOP_QUERY_ROOM,
		POSLINKOP_ALRIZO_OPERATION = 0x63
	}
	
	public enum SyncSuccess
	{
		NotCompletedYet,
		Success,
		PartiallySuccessful,
		Failed
	}

	public enum SYNC_TYPE
	{
		stUnknown,
		stMenu,
		stTransactional,
		stEverything,
		stSpecificOrder,
		stSpecificTimecard,
		stSpecificItem
	}
	public enum SyncRes
	{
		NotCompleted,
		InProgress,
		Complete
	}
	/// <summary>
	/// LHSYNC's SYNC_ACT. None and Default are the plain upsert-and-delete sync; INVALID is what
	/// RMHelpers.IntToSyncAction gives for a number with no member.
	/// </summary>
	public enum SyncAct
	{
		UpsertAndDelete,
		Upsert,
		Delete,
		RangeDelete,
		/// <summary>
		/// None and Default share the value 0 with UpsertAndDelete, so the three compare equal and
		/// cannot be told apart at run time.
		/// </summary>
		None = UpsertAndDelete,
		Default = UpsertAndDelete,
		INVALID = -1
	}

	/// <summary>
	/// A default instance has syncSuccess NotCompletedYet, the member with value 0, and a null
	/// Note.
	/// </summary>
	public struct SYNC_PROCESS_RESULTS
	{
		public SyncSuccess syncSuccess;
		public string Note;
	}

}
