/*
 * Turns a message that carries the end-of-quote field into a marker holding exchange, symbol and
 * timestamp. isMatch picks such messages, and extract, also run by the internal constructor,
 * copies the fields.
 */
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// End of a batch of quote updates for one symbol: the quotes received before it form one
	/// consistent view of the book.
	/// </summary>
	public class EndQuoteInfo
	{
		#region Members
		private string PRI_sExchange;
		private string PRI_sSymbol;
		private CallbackType PRI_eCallbackType;
		private int PRI_iSsboe;
		private int PRI_iUsecs;
		private object PRI_oUserCtx;

		public CallbackType CallbackType { get { return PRI_eCallbackType; } set { PRI_eCallbackType = value; } }
		public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
		public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
		public int Ssboe { get { return PRI_iSsboe; } set { PRI_iSsboe = value; } }
		public int Usecs { get { return PRI_iUsecs; } set { PRI_iUsecs = value; } }
		public object Context { get { return PRI_oUserCtx; } set { PRI_oUserCtx = value; } }
		#endregion

		#region Construction
		public EndQuoteInfo() { }
		#endregion

		#region Members
		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat("  EndQuoteInfo : \n");
			sb.AppendFormat("        symbol : {0}\n", PRI_sSymbol);
			sb.AppendFormat("      exchange : {0}\n", PRI_sExchange);
			sb.AppendFormat(" callback type : {0}\n", PRI_eCallbackType);
			sb.AppendFormat("       context : {0}\n", PRI_oUserCtx);
			// The timestamp prints as Ssboe, a dot, and Usecs padded to six digits: 7 and 42 give
			// 7.000042.
			sb.AppendFormat("     timestamp : {0}.{1:000000}\n", PRI_iSsboe, PRI_iUsecs);
		}
		#endregion

		#region Members
		internal EndQuoteInfo(OMNM oNM)
		{
			extract(oNM);
		}

		internal void extract(OMNM oNM)
		{
			// A null message throws error 6 before any field changes, so the values from an
			// earlier extract stay intact.
			if (oNM == null)
			{
				throw OMErrors.OMcreate(6, this, "extract");
			}
			// Exchange and symbol come from ids 10101 and 10100, the same ones BidInfo reads, so a
			// marker shares them with the quotes it ends.
			PRI_sExchange = oNM.OMgetDataString(10101, 0);
			PRI_sSymbol = oNM.OMgetDataString(10100, 0);
			// CallbackType and Context are not read from the message and keep whatever was set
			// through their properties.
			Utils.extractInt32(oNM, 50100, 0, 0, out PRI_iSsboe);
			Utils.extractInt32(oNM, 50101, 0, 0, out PRI_iUsecs);
		}

		/// <summary>
		/// A message qualifies when it carries the end-of-quote field 65005, with or without a
		/// value.
		/// </summary>
		internal static bool isMatch(OMNM oNM)
		{
			int iCount;

			iCount = oNM.OMgetFieldCount(65005);
			if (iCount <= 0)
			{
				return false;
			}

			return true;
		}
		#endregion
	}
}
