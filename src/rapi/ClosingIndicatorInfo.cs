using System.Text;
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// This event indicates that a close price has been received from the exchange for Currency and commodity products.
	/// </summary>
	public class ClosingIndicatorInfo
	{
		#region Private Attributes

		private string PRI_sExchange;
		private string PRI_sSymbol;
		private double PRI_dPrice;
		private CallbackType PRI_eCallbackType;
		private int PRI_iSsboe;
		private int PRI_iUsecs;
		private object PRI_oUserCtx;
		#endregion

		#region Public Functions

		/// <summary>
		/// This value indicates whether the message is synthetic. 
		/// A synthetic message is one in which the R | API engine creates manufactures itself as opposed to being received from the exchange. 
		/// The synthetic callback type could be used, for example, to fetch book data.
		/// </summary>
		public CallbackType CallbackType
		{
			set { PRI_eCallbackType = value; }
			get { return PRI_eCallbackType; }
		}

		/// <summary>
		/// Exchange identifier for the closing indicator price 
		/// </summary>
		public string Exchange { set { PRI_sExchange = value; } get { return PRI_sExchange; } }

		/// <summary>
		/// Symbol that is sponsored by the exchange for the closing indicator price.
		/// </summary>
		public string Symbol { set { PRI_sSymbol = value; } get { return PRI_sSymbol; } }

		/// <summary>
		/// The current closing indicator price.
		/// </summary>
		public double Price { set { PRI_dPrice = value; } get { return PRI_dPrice; } }
				
		/// <summary>
		/// SSBOE (Seconds Since Beginning Of Epoch). The second choice for a "time start" date/time if the user did not request the Millisecs bars or required time_start fields are undefined.
		/// </summary>
		public int Ssboe { set { PRI_iSsboe = value; } get { return PRI_iSsboe; } }

		/// <summary>
		/// Microseconds fraction of the SSBOE time of when the exchange received the message.
		/// </summary>
		public int Usecs { set { PRI_iUsecs = value; } get { return PRI_iUsecs; } }
		
		/// <summary>
		/// Returns the callback context that was defined in
		/// ClosingIndicatorInfoSubscription associated with this event.
		/// </summary>
		public object Context { set { PRI_oUserCtx = value; } get { return PRI_oUserCtx; } }
		#endregion

		#region Public Functions
		public ClosingIndicatorInfo()
		{
		}

		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" ClosingIndicatorInfo : \n");
			sb.AppendFormat("               symbol : {0}\n", PRI_sSymbol);
			sb.AppendFormat("             exchange : {0}\n", PRI_sExchange);
			sb.AppendFormat("                price : {0}\n", PRI_dPrice);
			sb.AppendFormat("        callback type : {0}\n", PRI_eCallbackType);
			sb.AppendFormat("              context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("            timestamp : {0}.{1:000000}\n", PRI_iSsboe, PRI_iUsecs);
		}
		#endregion

		#region Internal Functions
		/// <summary>
		/// Builds the event straight from a message; it throws as extract does.
		/// </summary>
		internal ClosingIndicatorInfo(OMNM oNM, PriceRefData oPrd)
		{
			extract(oNM, oPrd);
		}

		/// <summary>
		/// The same rules as ClosePriceInfo apply: both arguments are required, FtoqPrice must not
		/// be NaN, and only the source field differs.
		/// </summary>
		internal void extract(OMNM oNM, PriceRefData oPrd)
		{
			if ((null == oNM) || (null == oPrd))
			{
				throw OMErrors.OMcreate(6, this, "extract");
			}

			if (double.IsNaN(oPrd.FtoqPrice)) 
			 { 
				 throw OMErrors.OMcreate(11, this, "extract"); 
			 } 

			PRI_sExchange = oNM.OMgetDataString(10101, 0);
			PRI_sSymbol = oNM.OMgetDataString(10100, 0);
			double dPrice;
			//Tag 54064-> closing indicator
			Utils.extractDouble(oNM, 54064, 0, out dPrice);
			// A NaN raw value stays NaN, and any other value is scaled by FtoqPrice into the
			// reported price.
			if (false == double.IsNaN(dPrice)) 
			{
				PRI_dPrice = dPrice * oPrd.FtoqPrice; 
			}
			else
			{
				PRI_dPrice = double.NaN;
			}
			Utils.extractInt32(oNM, 50100, 0, 0, out PRI_iSsboe);
			Utils.extractInt32(oNM, 50101, 0, 0, out PRI_iUsecs);
		}


		/// <summary>
		/// A message counts as a closing indicator only when field 54064 is present; a message
		/// carrying both 21 and 54064 matches both event types.
		/// </summary>
		internal static bool isMatch(OMNM oNM)
		{

			int count = oNM.OMgetFieldCount(54064); // tagID = 54064 :closing indicator price
			if (count <= 0) 
			{
				return false;
			}

			return true;
		}
		#endregion
	}
}
