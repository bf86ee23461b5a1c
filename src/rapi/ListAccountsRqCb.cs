using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
	/// <summary>
	/// Collects one AccountInfo per handle message into the request context, then on the final
	/// response syncs the engine's accounts and fires the account list callback.
	/// </summary>
	internal class ListAccountsRqCb : DontStoreRqCb
	{
		#region Construction
		public ListAccountsRqCb(BaseConn oConn) : base(oConn) { }
		#endregion

		#region Members
		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
			// Test for bogus context
			if (oContext == null)
			{
				return;
			}

			ListAccountsRqCtx oRqCtx = (ListAccountsRqCtx)oContext;

			AccountInfo oAccount = null;
			AccountInfo oDummyAccount = null;

			RmsInfo oPreviousRmsInfo = null;

			// -------------------------------------------------
			// Extract account... store response service error.
			// -------------------------------------------------
			oAccount = new AccountInfo();
			// Extraction precedes the lock so the shared account table is held only for the lookup
			// and insert.
			oAccount.extract(oNM);

			// --------------------------------
			// Extract previous RMS info field.
			// --------------------------------
			oPreviousRmsInfo = new RmsInfo();
			oPreviousRmsInfo.extract(oNM);				
			oAccount.RmsInfo = oPreviousRmsInfo;

			// ----------------------------------
			// Update cash of stored account.
			// Only update if stored account exists.
			// In other words ignore response for not stored account.
			// Should never ever happen anyway.
			// ----------------------------------
			lock (PRO_oEngine.INT_oAccounts)
			{
				// An unknown account gets a placeholder built from only its Fcm, Ib and account
				// ids, so a later account assignment finds an entry instead of replacing Fcm/Ib
				// data already held.
				if (!PRO_oEngine.INT_oAccounts.ContainsKey(oAccount.getHash()))
				{
					// This may happen if the user didn't assign all pertinent accounts
					//  on this login.  They could assign another one after login, and
					//  then we really would want to use whatever data we got here for that account.
					//  But until we receive that account watch for that account data is insufficient.
					//  Creating this bogus account insures we don't overwrite the Fcm/Ib that we have.
					oDummyAccount = new AccountInfo(oAccount.FcmId, oAccount.IbId, oAccount.AccountId);
					PRO_oEngine.INT_oAccounts.Add(oDummyAccount.getHash(),
						oDummyAccount);
				}

				// After the insert above this check always passes, so every extracted account
				// reaches the context.
				if (PRO_oEngine.INT_oAccounts.ContainsKey(oAccount.getHash()))
				{
					oRqCtx.add(oAccount);
				}
			}
		}

		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			if (oContext == null)
			{
				return;
			}

			ListAccountsRqCtx oRqCtx = (ListAccountsRqCtx)oContext;
			switch (iRpCode)
			{
				// We got new data or not found we still need to handle new data.
				case 0:
				// Codes 0 and 7 both fall through to the sync below without recording a service
				// error.
				case 7:
					break;

				// We did not get new data.
				default:
					processServiceError(oRq, iRpCode);
					// Any other code is stored on the list info so the user callback can see the
					// failure.
					oRqCtx.AccountListInfo.RpCode = iRpCode;
					break;
			}

			// Sync runs before the callback so the user sees the updated account table; the
			// request is removed last, on every code.
			PRO_oEngine.syncAccounts(oRqCtx.AccountListInfo);
			PRO_oEngine.syncFcmIbToAccounts();
			PRO_oEngine.invokeAccountListCb(oRqCtx.AccountListInfo);

			// Request processed now remove request.
			removeRq(oRq);
		}
		#endregion
	}
}
