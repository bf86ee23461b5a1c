using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace com.prideren.rapi
{
	/// <summary>
	/// The per-product risk limits of one account, with the reply code and the caller's context.
	/// </summary>
	public class ProductRmsListInfo
	{
		public ProductRmsListInfo()
		{
			PRI_oProducts = new List<ProductRmsInfo>();
			PRI_oAccount = null;
			PRI_iRpCode = 0;
			PRI_oUserCtx = null;
		}

		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" ProductRmsListInfo : ({0} total)\n", PRI_oProducts.Count);
			sb.AppendFormat("             Fcm ID : {0}\n", PRI_oAccount.FcmId);
			sb.AppendFormat("              IB ID : {0}\n", PRI_oAccount.IbId);
			sb.AppendFormat("         Account ID : {0}\n", PRI_oAccount.AccountId);
			sb.AppendFormat("            Context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("            Rp Code : {0}\n", PRI_iRpCode);
			foreach (ProductRmsInfo oProduct in PRI_oProducts)
			{
				oProduct.Dump(sb);
			}
		}

		private AccountInfo PRI_oAccount;
		private int PRI_iRpCode;
		private object PRI_oUserCtx;
		private List<ProductRmsInfo> PRI_oProducts;

		public AccountInfo Account
		{
			get { return PRI_oAccount; }
			set { PRI_oAccount = value; }
		}

		public Collection<ProductRmsInfo> Products
		{
			// Each get wraps the internal list, so items added through it are kept.
			get { return new Collection<ProductRmsInfo>(PRI_oProducts); }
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
