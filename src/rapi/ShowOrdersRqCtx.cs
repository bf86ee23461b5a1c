namespace com.prideren.rapi
{
	/// <summary>
	/// Context of an order replay (open or all orders in a time range, or one date's summary):
	/// the replay being built and whether completed orders belong in it.
	/// </summary>
	class ShowOrdersRqCtx : BasePrdRqCtx
	{
		#region Protected Attributes
		protected internal bool PRO_bAll;
		protected internal OrderReplayInfo PRO_oInfo;
		#endregion

		#region Protected Functions
		/// <summary>
		/// One date's order history summary: every order of that date.
		/// </summary>
		protected internal ShowOrdersRqCtx(BaseConn oConn, AccountInfo oAccount, string sDate,
			object oContext)
			: this(oConn, oAccount, 0, 0, true, oContext)
		{
			PRO_oInfo.Date = sDate;
		}

		/// <summary>
		/// The orders of a time range; with bAll false only those not yet complete.
		/// </summary>
		protected internal ShowOrdersRqCtx(BaseConn oConn, AccountInfo oAccount, int iStartSsboe,
			int iEndSsboe, bool bAll, object oContext)
		{
			PRO_bAll = bAll;
			PRO_oInfo = new OrderReplayInfo();
			PRO_oInfo.Account = oAccount;
			PRO_oInfo.Context = oContext;
		}
		#endregion
	}
}
