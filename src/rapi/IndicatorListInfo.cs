using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace com.prideren.rapi
{
	/// <summary>
	/// The indicators of a source and their descriptions, paired by position, with the reply code
	/// and the caller's context.
	/// </summary>
	public class IndicatorListInfo
	{
		public IndicatorListInfo()
		{
			PRI_oIndicators = new List<string>();
			PRI_oDescriptions = new List<string>();
			// clearHandles also empties the lists, so the lists must be created first.
			clearHandles();
		}

		internal void clearHandles()
		{
			PRI_sSource = string.Empty;
			PRI_oUserCtx = null;
			PRI_iRpCode = 0;
			PRI_oIndicators.Clear();
			PRI_oDescriptions.Clear();
		}

		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" IndicatorListInfo : ({0} total)\n", PRI_oIndicators.Count);
			sb.AppendFormat("            Source : {0}\n", PRI_sSource);
			for (int i = 0; i < PRI_oIndicators.Count; i++)
			{
				sb.AppendFormat("         Indicator : {0} : {1}\n", PRI_oIndicators[i],
					(i < PRI_oDescriptions.Count) ? PRI_oDescriptions[i] : string.Empty);
			}
			sb.AppendFormat("           Context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("           Rp Code : {0}\n", PRI_iRpCode);
		}

		private string PRI_sSource;
		private int PRI_iRpCode;
		private object PRI_oUserCtx;
		private List<string> PRI_oIndicators;
		private List<string> PRI_oDescriptions;

		public string Source
		{
			get { return PRI_sSource; }
			set { PRI_sSource = value; }
		}

		public Collection<string> Indicators
		{
			// Each get wraps the internal list, so items added through it are kept.
			get { return new Collection<string>(PRI_oIndicators); }
		}

		public Collection<string> Descriptions
		{
			get { return new Collection<string>(PRI_oDescriptions); }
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
