/*
 * Starts empty, with no account, zero bounds and a zero reply code. The fills list is reached only
 * through the Fills wrapper, and Dump prints the header fields before each fill's own dump.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace com.prideren.rapi
{
	/// <summary>
	/// Result of an executions replay for one account: the time range asked for, the fills in
	/// it, the reply code and the caller's context.
	/// </summary>
	public class ExecutionReplayInfo
	{
		public ExecutionReplayInfo()
		{
			// The list is created only here, so Fills and Dump always find one, even when there
			// are no fills.
			PRI_oFills = new List<OrderFillReport>();
			PRI_oAccount = null;
			PRI_iStartSsboe = 0;
			PRI_iEndSsboe = 0;
			PRI_iRpCode = 0;
			PRI_oUserCtx = null;
		}

		public void Dump(StringBuilder sb)
		{
			// The header count is the number of fills; three fills give (3 total).
			sb.AppendFormat(" ExecutionReplayInfo : ({0} total)\n", PRI_oFills.Count);
			sb.AppendFormat("              Fcm ID : {0}\n", PRI_oAccount.FcmId);
			sb.AppendFormat("               IB ID : {0}\n", PRI_oAccount.IbId);
			sb.AppendFormat("          Account ID : {0}\n", PRI_oAccount.AccountId);
			sb.AppendFormat("         Start Ssboe : {0}\n", PRI_iStartSsboe);
			sb.AppendFormat("           End Ssboe : {0}\n", PRI_iEndSsboe);
			sb.AppendFormat("             Context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("             Rp Code : {0}\n", PRI_iRpCode);
			// Each fill is preceded by a separator line and then written by OrderFillReport.Dump
			// into the same builder.
			foreach (OrderFillReport oFill in PRI_oFills)
			{
				sb.AppendFormat("\n ExecutionReplayInfo next fill : \n");
				oFill.Dump(sb);
			}
		}

		private AccountInfo PRI_oAccount;
		private int PRI_iStartSsboe;
		private int PRI_iEndSsboe;
		private int PRI_iRpCode;
		private object PRI_oUserCtx;
		private List<OrderFillReport> PRI_oFills;

		public AccountInfo Account
		{
			get { return PRI_oAccount; }
			set { PRI_oAccount = value; }
		}

		/// <summary>
		/// StartSsboe and EndSsboe are stored as given; nothing here checks that start is not after
		/// end.
		/// </summary>
		public int StartSsboe
		{
			get { return PRI_iStartSsboe; }
			set { PRI_iStartSsboe = value; }
		}

		public int EndSsboe
		{
			get { return PRI_iEndSsboe; }
			set { PRI_iEndSsboe = value; }
		}

		public Collection<OrderFillReport> Fills
		{
			// Each get wraps the internal list, so items added through it are kept.
			get { return new Collection<OrderFillReport>(PRI_oFills); }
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
