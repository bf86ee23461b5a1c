/*
 * Covers the trading-system session of an REngine: a good and a bad login, accounts changed by the
 * server, a server logout, a dropped connection followed by reconnect, the meters' reset and the
 * connection state table. Tests log in through s.Login with a Recorder and wait for typed
 * callbacks or alerts. Where a state change runs on the engine's loop after the alert, the test
 * calls StandIn.WaitForLoop before reading SessionState, since reading it straight after the alert
 * could still see the old state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using com.prideren.rapi;
using com.prideren.zenberix.om;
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
                // The order of the ids is asserted too, not only which ones are present.
                Assert.Equal(new[] { "A100", "A200" }, new List<AccountInfo>(oList.Accounts).ConvertAll(o => o.AccountId));
            }
        }

        [Fact]
        public void WrongPasswordGivesLoginFailedWithItsCode()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "wrong", false, "ts");
                // Waiting for either alert makes a login that wrongly completed fail the next
                // assert at once instead of timing out.
                AlertInfo oAlert = oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.LoginFailed || o.AlertType == AlertType.LoginComplete);
                Assert.Equal(AlertType.LoginFailed, oAlert.AlertType);
                Assert.Equal(13, oAlert.RpCode);
                // The logout runs on the loop right after the alert: a job posted now runs once it is over.
                StandIn.WaitForLoop(oEngine);
                Assert.Equal(SessionState.NotLoggedIn, oEngine.SessionState);
            }
        }

        [Fact]
        public void AssignThenRemoveOnTheServerChangeTheAccounts()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "ts");
                oRec.WaitFor<AccountListInfo>();
                // Each change is published before the route list's reply, so it has been handled when the list comes.
                s.Command("assign alice B100");
                StandIn.ListRoutes(oEngine, oRec);
                Assert.Contains("B100", StandIn.AccountIds(oEngine));
                s.Command("remove alice A100");
                StandIn.ListRoutes(oEngine, oRec);
                Assert.DoesNotContain("A100", StandIn.AccountIds(oEngine));
                // After the removal the list holds the original A200 followed by the assigned
                // B100.
                Assert.Equal(new[] { "A200", "B100" }, StandIn.AccountIds(oEngine));
            }
        }

        [Fact]
        public void LogoutFromTheServerGivesForcedLogoutAndEndsTheSession()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "ts");
                s.Command("logout alice");
                // WaitForLine returns the server's own line for the command, and the whole line is
                // checked.
                Assert.Equal("logout alice sent to 1", s.WaitForLine("logout alice"));
                oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ForcedLogout && o.ConnectionId == ConnectionId.TradingSystem);
                StandIn.WaitForLoop(oEngine);
                Assert.Equal(SessionState.NotLoggedIn, oEngine.SessionState);
                // the server has no event for a closed connection: poll its client list
                Assert.True(SpinWait.SpinUntil(() => s.Server.clients("ts").Count == 0, Recorder.WAIT_MS));
            }
        }

        [Fact]
        public void DropGivesConnectionBrokenThenReconnectAndLoginAgain()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                s.Login(oRec, "alice", "alice-pw", true, "ts");
                // The server cuts the trading connection; the three waits then see the engine
                // report it broken, open a new connection and log in again.
                s.Command("drop ts");
                oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ConnectionBroken && o.ConnectionId == ConnectionId.TradingSystem);
                oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ConnectionOpened && o.ConnectionId == ConnectionId.TradingSystem);
                oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.LoginComplete && o.ConnectionId == ConnectionId.TradingSystem);
            }
        }

        [Fact]
        public void MetersResetZeroesEveryCounter()
        {
            REngineMeters oMeters = new REngineMeters();
            // Reflection picks every private instance int field, so any counter of that type is
            // covered without naming it here.
            FieldInfo[] aoCounters = Array.FindAll(typeof(REngineMeters).GetFields(BindingFlags.Instance | BindingFlags.NonPublic),
                                                   oField => oField.FieldType == typeof(int));
            // Each counter is set to 1 first, so reset must write every one of them for the check
            // below to pass.
            Array.ForEach(aoCounters, oField => oField.SetValue(oMeters, 1));
            oMeters.reset();
            Assert.All(aoCounters, oField => Assert.Equal(0, oField.GetValue(oMeters)));
        }

        [Fact]
        public void StateTableRefusesLoginWhileLoggedIn()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "ts");
                // A second login on a connection already LoggedIn throws at once with last error 8
                // and leaves the state as it was.
                OMException oEx = Assert.Throws<OMException>(() => oEngine.TsConn.login("alice", "alice-pw", s.Point("ts"), null, 1, true, 0));
                Assert.Equal(8, oEx.OMgetLastError());
                Assert.Equal(ConnState.LoggedIn, oEngine.TsConn.ConnState);
            }
        }
    }
}
