using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace com.prideren.rapi
{
	/// <summary>
	/// Result of a quote replay for one account: the account, a response code, the caller's
	/// context and the account's quotes.
	/// </summary>
	public class QuoteReplayInfo
	{
		public QuoteReplayInfo()
		{
			PRI_oAccount = null;
			PRI_iRpCode = 0;
			PRI_oUserCtx = null;
			PRI_oList = new List<QuoteReport>();
		}

		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" QuoteReplayInfo : ({0} total)\n", PRI_oList.Count);
			if (PRI_oAccount != null)
			{
				sb.AppendFormat("          Fcm ID : {0}\n", PRI_oAccount.FcmId);
				sb.AppendFormat("           IB ID : {0}\n", PRI_oAccount.IbId);
				sb.AppendFormat("      Account ID : {0}\n", PRI_oAccount.AccountId);
			}
			sb.AppendFormat("         Context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("         Rp Code : {0}\n", PRI_iRpCode);
			foreach (QuoteReport oQuote in PRI_oList)
			{
				sb.AppendFormat("\n QuoteReplayInfo next quote : \n");
				oQuote.Dump(sb);
			}
		}

		private AccountInfo PRI_oAccount;
		private int PRI_iRpCode;
		private object PRI_oUserCtx;
		private List<QuoteReport> PRI_oList;

		public AccountInfo Account
		{
			get { return PRI_oAccount; }
			set { PRI_oAccount = value; }
		}

		/// <summary>
		/// Each get returns a new wrapper around the internal list.
		/// </summary>
		public Collection<QuoteReport> Quotes
		{
			get { return new Collection<QuoteReport>(PRI_oList); }
		}

		public int RpCode
		{
			get { return PRI_iRpCode; }
			set { PRI_iRpCode = value; }
		}

		public object Context
		{
			get { return PRI_oUserCtx; }
			set { PRI_oUserCtx = value; }
		}
	}
}
