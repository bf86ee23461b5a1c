using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace com.prideren.rapi
{
	/// <summary>
	/// The exchanges the user is permitted on, with the reply code and the caller's context.
	/// </summary>
	public class ExchangeListInfo
	{
		public ExchangeListInfo()
		{
			PRI_oExchanges = new List<string>();
			PRI_iRpCode = 0;
			PRI_oUserCtx = null;
		}

		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" ExchangeListInfo : ({0} total)\n", PRI_oExchanges.Count);
			foreach (string sExchange in PRI_oExchanges)
			{
				sb.AppendFormat("         Exchange : {0}\n", sExchange);
			}
			sb.AppendFormat("          Context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("          Rp Code : {0}\n", PRI_iRpCode);
		}

		private List<string> PRI_oExchanges;
		private int PRI_iRpCode;
		private object PRI_oUserCtx;

		public Collection<string> Exchanges
		{
			// Each get wraps the internal list, so items added through it are kept.
			get { return new Collection<string>(PRI_oExchanges); }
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
