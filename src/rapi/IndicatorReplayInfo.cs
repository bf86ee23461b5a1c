/*
 * Plain holder filled through its properties. The constructor sets nothing, so strings start null
 * and numbers start at zero, and Dump writes each field on its own line into a StringBuilder.
 */
using System.Text;

namespace com.prideren.rapi
{
	/// <summary>
	/// End of an indicator history request: what was asked for, the reply code and the caller's
	/// context. The history rows themselves arrive before it, one IndicatorInfo each.
	/// </summary>
	public class IndicatorReplayInfo
	{
		private string PRI_sSource;
		private string PRI_sIndicator;
		private string PRI_sSymbol;
		/// <summary>
		/// The range bounds are kept as whole seconds, with no microsecond part, unlike the per-row
		/// timestamps of IndicatorInfo.
		/// </summary>
		private int PRI_iStartSsboe;
		private int PRI_iEndSsboe;
		private int PRI_iRpCode;
		private object PRI_oUserCtx;

		public string Source { get { return PRI_sSource; } set { PRI_sSource = value; } }
		public string Indicator { get { return PRI_sIndicator; } set { PRI_sIndicator = value; } }
		public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
		public int StartSsboe { get { return PRI_iStartSsboe; } set { PRI_iStartSsboe = value; } }
		public int EndSsboe { get { return PRI_iEndSsboe; } set { PRI_iEndSsboe = value; } }
		/// <summary>
		/// RpCode stays 0 until it is set.
		/// </summary>
		public int RpCode { get { return PRI_iRpCode; } set { PRI_iRpCode = value; } }
		public object Context { get { return PRI_oUserCtx; } set { PRI_oUserCtx = value; } }

		public IndicatorReplayInfo() { }

		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" IndicatorReplayInfo : \n");
			sb.AppendFormat("              source : {0}\n", PRI_sSource);
			sb.AppendFormat("           indicator : {0}\n", PRI_sIndicator);
			sb.AppendFormat("              symbol : {0}\n", PRI_sSymbol);
			sb.AppendFormat("         start ssboe : {0}\n", PRI_iStartSsboe);
			sb.AppendFormat("           end ssboe : {0}\n", PRI_iEndSsboe);
			sb.AppendFormat("             context : {0}\n", PRI_oUserCtx);
			// Context is printed through its own ToString, and an unset context prints as an empty
			// value.
			sb.AppendFormat("             rp code : {0}\n", PRI_iRpCode);
		}
	}
}
