/*
 * Tests an indicator session against a StandIn server: listing a source's indicators, replaying
 * history, live subscriptions, a rejected login and a logout forced by the server. Every test
 * builds an IndRecorder, whose callbacks all feed one Recorder, then opens the session with Open
 * or LogIn. It then sends requests on the connection and blocks on the Recorder until a callback
 * of the wanted type arrives. Open only starts the login, while LogIn also waits for the indicator
 * connection's LoginComplete alert, so requests sent after LogIn meet an open session. Later
 * asserts use All<T> to scan callbacks that arrived before a wait returned.
 */
using System.Collections.Generic;
using com.prideren.rapi;
using com.prideren.zenberix.om;
using TradingServer;
using Xunit;

namespace Rapi.Tests
{
    public class IndicatorTests
    {
        /// <summary>Hands every indicator session callback to a Recorder.</summary>
        private class IndRecorder : RIndicatorCallbacks
        {
            public readonly Recorder Rec = new Recorder();

            public override void Alert(AlertInfo o) { Rec.add(o); }
            public override void Indicator(IndicatorInfo o) { Rec.add(o); }
            public override void IndicatorReplay(IndicatorReplayInfo o) { Rec.add(o); }
            public override void IndicatorList(IndicatorListInfo o) { Rec.add(o); }
        }

        /// <summary>An indicator session of source SRC1 on the stand-in, its login started.</summary>
        private static RIndicatorConn Open(StandIn s, IndRecorder oInd, string sPassword, REngine oEngine = null)
        {
            // The engine is created here unless the caller passes one; a test that must later wait
            // on the engine's loop passes its own so it keeps the reference.
            RIndicatorConn oConn = new RIndicatorConn(oEngine ?? new REngine("rapi-tests", "1.0", s.CertFile, null));
            // The test never sees the login finish inside this call; success or failure arrives
            // later as an AlertInfo through oInd.
            oConn.login(s.Point("ind"), "SRC1", "alice", sPassword, oInd);
            return oConn;
        }

        private static RIndicatorConn LogIn(StandIn s, IndRecorder oInd, REngine oEngine = null)
        {
            RIndicatorConn oConn = Open(s, oInd, "alice-pw", oEngine);
            // Filtering on ConnectionId.Indicator keeps an alert from another connection of the
            // same engine from passing as this login's completion.
            oInd.Rec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.LoginComplete && o.ConnectionId == ConnectionId.Indicator);
            return oConn;
        }

        [Fact]
        public void ListMatchesTheDataFileAndAnUnknownSourceGivesItsCode()
        {
            using (StandIn s = new StandIn())
            {
                IndRecorder oInd = new IndRecorder();
                RIndicatorConn oConn = LogIn(s, oInd);
                // The expected names and descriptions come straight from the server's data for
                // SRC1, in that data's order, so the test follows the data rather than fixed
                // values.
                List<Data.Indicator> oData = s.Server.Data.Indicators.FindAll(o => o.Source == "SRC1");

                oConn.listIndicators("SRC1", "ctx1");
                IndicatorListInfo oList = oInd.Rec.WaitFor<IndicatorListInfo>();
                Assert.Equal(0, oList.RpCode);
                Assert.Equal("SRC1", oList.Source);
                Assert.Equal("ctx1", oList.Context);
                Assert.Equal(oData.ConvertAll(o => o.Name), oList.Indicators);
                Assert.Equal(oData.ConvertAll(o => o.Description), oList.Descriptions);

                // A second reply set starts from empty lists and carries the final's code.
                oConn.listIndicators("NOSRC", "ctx2");
                oList = oInd.Rec.WaitFor<IndicatorListInfo>();
                Assert.Equal(7, oList.RpCode);
                // The context is the one given to this call, not ctx1, so each reply set is
                // matched to its own request.
                Assert.Equal("ctx2", oList.Context);
                Assert.Empty(oList.Indicators);
                Assert.Empty(oList.Descriptions);
                oConn.logout();
            }
        }

        [Fact]
        public void HistoryGivesItsRowsThenTheReplayResultAndHonoursTheStart()
        {
            using (StandIn s = new StandIn())
            {
                IndRecorder oInd = new IndRecorder();
                RIndicatorConn oConn = LogIn(s, oInd);

                // Zero start and zero end ask for the whole history; the context "all" comes back
                // on the replay result and on every row.
                oConn.getIndicator("SRC1", "RSI", "IDXZ5", 0, 0, "all");
                // The replay result comes after its rows, so once it has arrived
                // All<IndicatorInfo> already holds every history row.
                IndicatorReplayInfo oReplay = oInd.Rec.WaitFor<IndicatorReplayInfo>();
                Assert.Equal(0, oReplay.RpCode);
                Assert.Equal("all", oReplay.Context);
                Assert.Equal(new object[] { "SRC1", "RSI", "IDXZ5", 0, 0 },
                             new object[] { oReplay.Source, oReplay.Indicator, oReplay.Symbol, oReplay.StartSsboe, oReplay.EndSsboe });
                List<IndicatorInfo> oRows = oInd.Rec.All<IndicatorInfo>();
                Assert.Equal(new[] { 48.5, 52.1 }, oRows.ConvertAll(o => o.Value));
                // The two rows are 3600 apart in Ssboe, which the start filter below splits.
                Assert.Equal(new[] { 1767225600, 1767229200 }, oRows.ConvertAll(o => o.Ssboe));
                Assert.All(oRows, o => Assert.True(o.CallbackType == CallbackType.History && o.Context as string == "all"
                                                   && o.Source == "SRC1" && o.Indicator == "RSI" && o.Symbol == "IDXZ5"));

                // A start time leaves out the older row; the zero end stays open.
                oConn.getIndicator("SRC1", "RSI", "IDXZ5", 1767229200, 0, "late");
                oReplay = oInd.Rec.WaitFor<IndicatorReplayInfo>();
                Assert.Equal(1767229200, oReplay.StartSsboe);
                // The filter on context "late" is needed because All still returns the first
                // replay's rows; with start 1767229200 the row at exactly that value is kept, so
                // the start is inclusive.
                Assert.Equal(new[] { 52.1 }, oInd.Rec.All<IndicatorInfo>().FindAll(o => o.Context as string == "late").ConvertAll(o => o.Value));
                oConn.logout();
            }
        }

        [Fact]
        public void SubscriptionGetsTypedUpdatesUntilUnsubscribed()
        {
            using (StandIn s = new StandIn())
            {
                IndRecorder oInd = new IndRecorder();
                RIndicatorConn oConn = LogIn(s, oInd);

                oConn.subscribeIndicator("SRC1", "RSI", "IDXZ5", "rsi");
                // A reply on the same connection: the subscription has reached the server.
                oConn.listIndicators("SRC1", null);
                oInd.Rec.WaitFor<IndicatorListInfo>();
                // The server publishes a value for SRC1 RSI IDXZ5; it reaches this session only
                // because the subscription was registered first.
                s.Command("indicator SRC1 RSI IDXZ5 61.25");
                IndicatorInfo oInfo = oInd.Rec.WaitFor<IndicatorInfo>();
                Assert.Equal(CallbackType.Update, oInfo.CallbackType);
                Assert.Equal("rsi", oInfo.Context);
                Assert.Equal(new object[] { "SRC1", "RSI", "IDXZ5", 61.25 },
                             new object[] { oInfo.Source, oInfo.Indicator, oInfo.Symbol, oInfo.Value });
                // The command sets no time, so only a positive Ssboe is checked.
                Assert.True(oInfo.Ssboe > 0);

                oConn.unsubscribeIndicator("SRC1", "RSI", "IDXZ5");
                oConn.subscribeIndicator("SRC1", "MOM", "IDXZ5", "mom");
                // The unsubscribe and the MOM subscribe go out before this list request, so its
                // reply shows both have reached the server.
                oConn.listIndicators("SRC1", null);
                oInd.Rec.WaitFor<IndicatorListInfo>();
                s.Command("indicator SRC1 RSI IDXZ5 62");
                s.Command("indicator SRC1 MOM IDXZ5 -1.5");
                // The RSI update would come before the MOM one.
                Assert.Equal("mom", oInd.Rec.WaitFor<IndicatorInfo>().Context);
                // Only the first RSI update, 61.25, is recorded; the 62 sent after the unsubscribe
                // never arrived.
                Assert.Single(oInd.Rec.All<IndicatorInfo>().FindAll(o => o.Indicator == "RSI"));
                oConn.logout();
            }
        }

        [Fact]
        public void WrongPasswordFailsWithItsAlertAndLeavesTheSessionClosed()
        {
            using (StandIn s = new StandIn())
            {
                IndRecorder oInd = new IndRecorder();
                // Open, not LogIn, since LogIn would wait for a LoginComplete that never comes.
                RIndicatorConn oConn = Open(s, oInd, "wrong");
                AlertInfo oAlert = oInd.Rec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.LoginFailed);
                Assert.Equal(ConnectionId.Indicator, oAlert.ConnectionId);
                Assert.Equal(13, oAlert.RpCode);
                // With the login failed, the request throws in the call itself rather than
                // reporting through a callback.
                OMException oEx = Assert.ThrowsAny<OMException>(() => oConn.listIndicators("SRC1", null));
                Assert.Equal(11, oEx.OMgetLastError());
            }
        }

        [Fact]
        public void ServerLogoutOfTheSourceEndsTheSession()
        {
            using (StandIn s = new StandIn())
            {
                IndRecorder oInd = new IndRecorder();
                // The engine is built here so it can be handed to WaitForLoop below.
                REngine oEngine = new REngine("rapi-tests", "1.0", s.CertFile, null);
                RIndicatorConn oConn = LogIn(s, oInd, oEngine);
                // The server logs out user alice; the indicator session, logged in as alice, is
                // ended with a ForcedLogout alert.
                s.Command("logout alice");
                oInd.Rec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ForcedLogout && o.ConnectionId == ConnectionId.Indicator);
                // The logout runs on the loop right after the alert: a job posted now runs once it is over.
                StandIn.WaitForLoop(oEngine);
                // Once the loop has run the logout, requests fail with the same error as after a
                // failed login.
                OMException oEx = Assert.ThrowsAny<OMException>(() => oConn.listIndicators("SRC1", null));
                Assert.Equal(11, oEx.OMgetLastError());
            }
        }
    }
}
