/*
 * Finds the stream engine's watches that match a set of subscription messages. Each
 * addSubscription call adds one OMNM message. Under a lock on the engine, findWatches has
 * markWatches raise a counter on each watch that a message matches and lower it for each matching
 * filter. addMarked keeps the watches whose counter equals the number of messages, and clearMarked
 * then resets the counters. With no messages, watches are picked by type and request-info
 * reference instead.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using System.Text;
	using com.prideren.zenberix.om;
	internal class WatchFinder:OMPrimal {
		private int PRI_iType;
		private RqInfo PRI_oInfo;
		private IList PRI_oMsgList;
		private IList PRI_oMarkList;
		private long PRI_lQueries;
		private long PRI_lWatchesFound;

		/// <summary>
		/// Builds a multi-line dump of the type, the request info if set, each subscription
		/// message, and the query and hit totals.
		/// </summary>
		public override String ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("  <WatchFinder> ("+this.GetHashCode()+")\n\n");
			if(PRI_iType==WatchCb.IMAGE_ONLY)
				sb.Append("Type : image\n");
			else if(PRI_iType==WatchCb.UPDATES_ONLY)
				sb.Append("Type : updates\n");
			else if(PRI_iType==WatchCb.IMAGE_AND_UPDATES)
				sb.Append("Type : image and updates\n");
			else 
				sb.Append("Type : unknown\n");
			if(PRI_oInfo!=null)
			{
				sb.Append("\n <Request Info>\n\n");
				PRI_oInfo.OMdump(sb);
			}
			sb.Append("\n <Match Criteria>\n\n");
			for(int i=0, j=PRI_oMsgList.Count;i<j;i++)
				((OMNM)PRI_oMsgList[i]).OMdump(sb);
			sb.Append("\n");
			sb.Append("Queries : "+PRI_lQueries+"\n");
			sb.Append("  Found : "+PRI_lWatchesFound+"\n");
			return sb.ToString();
		}

		protected internal WatchFinder(int iType, RqInfo oInfo):base() {
			PRI_iType = iType;
			PRI_oInfo = oInfo;
			PRI_oMsgList = new ArrayList();
			PRI_oMarkList = new ArrayList();
		}
		
		
		/// <summary>
		/// Null arrays give error 11. Unequal lengths, or any field outside 0 to 0x10000 inclusive
		/// or listed in RqInfo.PRO_aiRsvd, give error 6. All fields are checked before the message
		/// is built.
		/// </summary>
		public void addSubscription(int[] aiFlds, String[] asData)
		{
			if(aiFlds==null || asData==null)
				throw OMErrors.OMcreate(11,this,"addSubscription");
			if(aiFlds.Length!=asData.Length)
				throw OMErrors.OMcreate(6,this,"addSubscription");
			int i, j;

			for(i=0;i<aiFlds.Length;i++)
			{
				if(aiFlds[i]<0 || aiFlds[i]>0x10000)
					throw OMErrors.OMcreate(6,this,"addSubscription");
				if(aiFlds[i]>=RqInfo.MNM_RSVD_MAX && aiFlds[i]<=RqInfo.MNM_RSVD_MAX)
					throw OMErrors.OMcreate(6,this,"addSubscription");
				for(j=0;j<RqInfo.PRO_aiRsvd.Length;j++)
				{
					if(aiFlds[i]==RqInfo.PRO_aiRsvd[j])
						throw OMErrors.OMcreate(6,this,"addSubscription");
				}
			}
			OMNM oNm = new OMNM();
			for(int k=0;k<asData.Length;k++) 
			{
				// A null data entry adds the field without data.
				if(asData[k]!=null)
					oNm.OMaddData(aiFlds[k],asData[k]);
				else 
					oNm.OMaddField(aiFlds[k]);
			}
			PRI_oMsgList.Add(oNm);
		}
		
		public IList findWatches(ZenberixStreamEngine oSe)
		{
			IList result = new ArrayList();

			// The per-watch counters are set back to zero after each search, so each search
			// starts from zero.
			PRI_oMarkList.Clear();
			// The whole mark, collect and clear cycle runs under the engine's lock, because the
			// PRO_iFindMark counters live on the engine's WatchInfo objects.
			lock(oSe) {
				if(PRI_oMsgList.Count>0) 
				{
					try 
					{
						for(int i=0, j=PRI_oMsgList.Count;i<j;i++)
							markWatches(oSe,(OMNM)PRI_oMsgList[i]);
						addMarked(oSe, result);
					} finally {
						// This runs in finally, so the counters return to zero even if matching
						// throws. A watch left with a nonzero mark would skew the next search.
						clearMarked(oSe);
					} 
				}
				else 
				{
					for(int i=0, j=oSe.PRO_oWatches.Count;i<j;i++)
					{
						WatchInfo oInfo = (WatchInfo)oSe.PRO_oWatches[i];
						// A watch qualifies only with this finder's type and the very same RqInfo
						// object, compared by reference.
						if(oInfo.PRO_iType==PRI_iType && oInfo.PRO_oRqInfo==PRI_oInfo) result.Add(oInfo);
					}
				}
			}
			// The totals are updated outside the lock and accumulate over all searches.
			PRI_lQueries++;
			PRI_lWatchesFound+=result.Count;
			return result;
		}
		
		private void markWatches(ZenberixStreamEngine oSe, OMNM oNm)
		{
			
			// Filters are consulted only when the engine has any. Each filter hit lowers the
			// watch's mark, and each subscription hit raises it.
			if(oSe.PRO_oFilters.Count > 0)
			{
				IList oFilterList = oSe.PRO_oFilterSubs.OMmatch(oNm);
				for(int i=0, j=oFilterList.Count; i<j; i++)
				{
					IList oList = (IList)oFilterList[i];
					for(int k=0, l=oList.Count; k<l; k++)
					{
						FilterInfo oFilter = (FilterInfo)oList[k];
						IList oWatchList = oFilter.PRO_oWatchList;
						
						for(int m=0, n=oWatchList.Count; m<n; m++)
						{
							WatchInfo oWatch = (WatchInfo)oWatchList[m];
							oWatch.PRO_iFindMark--;
							// Every watch touched is recorded, so that addMarked and clearMarked
							// can reach it later.
							PRI_oMarkList.Add(oWatch);
						}
					}
				}
			}
			
			IList oWatchLists = oSe.PRO_oSubs.OMmatch(oNm);

			for(int i=0; i<oWatchLists.Count; i++)
			{
				IList oList = (IList)oWatchLists[i];
					
				for(int k=0;k<oList.Count;k++)
				{
					WatchInfo oInfo = (WatchInfo)oList[k];
					oInfo.PRO_iFindMark++;
					PRI_oMarkList.Add(oInfo);
				}
			}
		}
		
		/*
		* <b>Caller is responsible for locking </b> or ensuring THREAD SAFE environment
		* wrt PRI_oMarkList
		*/
		private void addMarked(ZenberixStreamEngine oSe, IList oList)
		{
			// Example: with two messages, a watch matched by both ends at 2 and is kept. If a
			// filter also hit it once, it ends at 1 and is dropped.
			int mark = PRI_oMsgList.Count;
			for(int i=0, j=PRI_oMarkList.Count; i<j; i++)
			{
				 WatchInfo oInfo = (WatchInfo)PRI_oMarkList[i];
				 // A watch is in the mark list once per touch, hence the Contains check against
				 // duplicates.
				 if(oInfo.PRO_iFindMark == mark && !oList.Contains(oInfo))
					oList.Add(oInfo);
			}
		}
		
		
		private void clearMarked(ZenberixStreamEngine oSe)
		{
			for(int i=0, j=PRI_oMarkList.Count; i<j; i++)
				((WatchInfo)PRI_oMarkList[i]).PRO_iFindMark=0;
		}
	}
}
