using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Collects one product's risk limits per reply row and hands the account's list, with the
	/// reply code, to the application.
	/// </summary>
	class GetProductRmsSettingsRqCb : BaseRqCb
	{
		#region Public Functions
		public GetProductRmsSettingsRqCb(BaseConn oConn) : base(oConn)
		{
		}
		#endregion

		#region Protected Functions
		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
			if (null == oContext)
			{
				return;
			}
			GetProductRmsSettingsRqCtx oCtx = (GetProductRmsSettingsRqCtx)oContext;
			ProductRmsInfo oProduct = new ProductRmsInfo();
			oProduct.extract(oNM);
			oCtx.PRO_oInfo.Products.Add(oProduct);
		}

		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			if (null == oContext)
			{
				return;
			}
			GetProductRmsSettingsRqCtx oCtx = (GetProductRmsSettingsRqCtx)oContext;
			oCtx.PRO_oInfo.RpCode = iRpCode;
			PRO_oEngine.invokeProductRmsListCb(oCtx.PRO_oInfo);
			removeRq(oRq);
		}
		#endregion
	}
}
