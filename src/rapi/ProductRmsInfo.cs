using System.Text;
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Risk limits of one product for an account: the most it may be long (buy limit) or short
	/// (sell limit), and the largest quantity one order may have.
	/// </summary>
	public class ProductRmsInfo
	{
		#region Members
		private string PRI_sExchange;
		private string PRI_sProductCode;
		private int PRI_iBuyLimit;
		private int PRI_iSellLimit;
		private int PRI_iMaxOrderQty;

		public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
		public string ProductCode { get { return PRI_sProductCode; } set { PRI_sProductCode = value; } }
		public int BuyLimit { get { return PRI_iBuyLimit; } set { PRI_iBuyLimit = value; } }
		public int SellLimit { get { return PRI_iSellLimit; } set { PRI_iSellLimit = value; } }
		public int MaxOrderQty { get { return PRI_iMaxOrderQty; } set { PRI_iMaxOrderQty = value; } }
		#endregion

		#region Construction
		public ProductRmsInfo() { }
		#endregion

		#region Members
		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" ProductRmsInfo : \n");
			sb.AppendFormat("       exchange : {0}\n", PRI_sExchange);
			sb.AppendFormat("   product code : {0}\n", PRI_sProductCode);
			sb.AppendFormat("      buy limit : {0}\n", PRI_iBuyLimit);
			sb.AppendFormat("     sell limit : {0}\n", PRI_iSellLimit);
			sb.AppendFormat("  max order qty : {0}\n", PRI_iMaxOrderQty);
		}

		/// <summary>
		/// Reads one product row; an absent limit is 0.
		/// </summary>
		internal void extract(OMNM oNM)
		{
			PRI_sExchange = oNM.OMgetDataString(Fields.EXCHANGE, 0);
			PRI_sProductCode = oNM.OMgetDataString(65012, 0);
			Utils.extractInt32(oNM, 63001, 0, 0, out PRI_iBuyLimit);
			Utils.extractInt32(oNM, 63002, 0, 0, out PRI_iSellLimit);
			Utils.extractInt32(oNM, 65013, 0, 0, out PRI_iMaxOrderQty);
		}
		#endregion
	}
}
