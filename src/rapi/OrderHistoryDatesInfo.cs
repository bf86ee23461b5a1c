using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace com.prideren.rapi
{
	/// <summary>
	/// The dates for which order history is kept, as the server gives them, with the reply code
	/// and the caller's context.
	/// </summary>
	public class OrderHistoryDatesInfo
	{
		public OrderHistoryDatesInfo()
		{
			PRI_oDates = new List<string>();
			PRI_iRpCode = 0;
			PRI_oUserCtx = null;
		}

		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" OrderHistoryDatesInfo : ({0} total)\n", PRI_oDates.Count);
			foreach (string sDate in PRI_oDates)
			{
				sb.AppendFormat("                  Date : {0}\n", sDate);
			}
			sb.AppendFormat("               Context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("               Rp Code : {0}\n", PRI_iRpCode);
		}

		private List<string> PRI_oDates;
		private int PRI_iRpCode;
		private object PRI_oUserCtx;

		public Collection<string> Dates
		{
			// Each get wraps the internal list, so items added through it are kept.
			get { return new Collection<string>(PRI_oDates); }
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
