using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace com.prideren.rapi
{
	/// <summary>
	/// The trade routes the user may send orders on, with the reply code and the caller's
	/// context.
	/// </summary>
	public class TradeRouteListInfo
	{
		public TradeRouteListInfo()
		{
			PRI_oRoutes = new List<TradeRouteInfo>();
			PRI_iRpCode = 0;
			PRI_oUserCtx = null;
		}

		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" TradeRouteListInfo : ({0} total)\n", PRI_oRoutes.Count);
			sb.AppendFormat("            Context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("            Rp Code : {0}\n", PRI_iRpCode);
			foreach (TradeRouteInfo oRoute in PRI_oRoutes)
			{
				oRoute.Dump(sb);
			}
		}

		private List<TradeRouteInfo> PRI_oRoutes;
		private int PRI_iRpCode;
		private object PRI_oUserCtx;

		public Collection<TradeRouteInfo> TradeRoutes
		{
			// Each get wraps the internal list, so items added through it are kept.
			get { return new Collection<TradeRouteInfo>(PRI_oRoutes); }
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
