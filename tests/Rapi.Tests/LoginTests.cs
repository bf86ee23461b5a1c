using com.prideren.rapi;
using Xunit;

namespace Rapi.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginGivesLoginCompleteAndTheAccounts()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                s.Login(oRec, "alice", "alice-pw", true, "ts");
                AccountListInfo oList = oRec.WaitFor<AccountListInfo>();
                Assert.Equal(new[] { "A100", "A200" }, new System.Collections.Generic.List<AccountInfo>(oList.Accounts).ConvertAll(o => o.AccountId));
            }
        }
    }
}
