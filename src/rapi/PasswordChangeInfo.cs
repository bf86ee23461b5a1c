using System.Text;

namespace com.prideren.rapi
{
	/// <summary>
	/// Outcome of a password change: reply code 0 when the new password is in force.
	/// </summary>
	public class PasswordChangeInfo
	{
		private int PRI_iRpCode;

		public PasswordChangeInfo()
		{
			PRI_iRpCode = 0;
		}

		public int RpCode
		{
			get { return PRI_iRpCode; }
			set { PRI_iRpCode = value; }
		}

		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" PasswordChangeInfo : \n");
			sb.AppendFormat("            Rp Code : {0}\n", PRI_iRpCode);
		}
	}
}
