/*
 * Carries one indicator value read from a message. The internal constructor runs extract, which
 * copies source, indicator name, symbol, value and timestamp; the caller fills in callback type
 * and context. The value is kept exactly as read, with no price factor applied as HighPriceInfo
 * does.
 */
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// One value of an indicator for a symbol, from a source, with its timestamp: a history row
	/// or a live update.
	/// </summary>
	public class IndicatorInfo
	{
		#region Members
		private string PRI_sSource;
		private string PRI_sIndicator;
		private string PRI_sSymbol;
		private double PRI_dValue;
		private CallbackType PRI_eCallbackType;
		private int PRI_iSsboe;
		private int PRI_iUsecs;
		private object PRI_oUserCtx;

		public CallbackType CallbackType { get { return PRI_eCallbackType; } set { PRI_eCallbackType = value; } }
		public string Source { get { return PRI_sSource; } set { PRI_sSource = value; } }
		public string Indicator { get { return PRI_sIndicator; } set { PRI_sIndicator = value; } }
		public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
		/// <summary>
		/// The indicator's value; NaN when the message carries none.
		/// </summary>
		public double Value { get { return PRI_dValue; } set { PRI_dValue = value; } }
		public int Ssboe { get { return PRI_iSsboe; } set { PRI_iSsboe = value; } }
		public int Usecs { get { return PRI_iUsecs; } set { PRI_iUsecs = value; } }
		public object Context { get { return PRI_oUserCtx; } set { PRI_oUserCtx = value; } }
		#endregion

		#region Construction
		public IndicatorInfo() { }

		/// <summary>
		/// Builds the object from a message in one step, whereas the public constructor leaves
		/// every field at its default for the caller to fill.
		/// </summary>
		internal IndicatorInfo(OMNM oNM)
		{
			extract(oNM);
		}
		#endregion

		#region Members
		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" IndicatorInfo : \n");
			sb.AppendFormat("        source : {0}\n", PRI_sSource);
			sb.AppendFormat("     indicator : {0}\n", PRI_sIndicator);
			sb.AppendFormat("        symbol : {0}\n", PRI_sSymbol);
			sb.AppendFormat("         value : {0}\n", PRI_dValue);
			sb.AppendFormat(" callback type : {0}\n", PRI_eCallbackType);
			sb.AppendFormat("       context : {0}\n", PRI_oUserCtx);
			// Microseconds are zero-padded to six places, so Ssboe 7 with Usecs 5 prints as
			// 7.000005.
			sb.AppendFormat("     timestamp : {0}.{1:000000}\n", PRI_iSsboe, PRI_iUsecs);
		}

		internal void extract(OMNM oNM)
		{
			// A null message is refused with error 6 before any field changes.
			if (oNM == null)
			{
				throw OMErrors.OMcreate(6, this, "extract");
			}
			// Each field is read at index 0, so only the first occurrence of a repeated field is
			// kept.
			PRI_sSource = oNM.OMgetDataString(10999, 0);
			PRI_sIndicator = oNM.OMgetDataString(57703, 0);
			PRI_sSymbol = oNM.OMgetDataString(10100, 0);
			Utils.extractDouble(oNM, 65014, 0, out PRI_dValue);
			Utils.extractInt32(oNM, 50100, 0, 0, out PRI_iSsboe);
			Utils.extractInt32(oNM, 50101, 0, 0, out PRI_iUsecs);
		}
		#endregion
	}
}
