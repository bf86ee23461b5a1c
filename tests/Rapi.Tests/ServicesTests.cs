/*
 * Checks the trading system connection's other services: the route list and route status
 * subscriptions, the exchange list and product RMS settings, password changes and reference data
 * loading. Each test logs in on ts, calls one engine method and waits on the Recorder for its
 * callback. It compares the result with the server's loaded data (s.Server.Data) or with a change
 * made by a server command. Where a callback must not arrive, ListRoutes acts as a barrier: its
 * reply comes after every earlier ts message, so a callback still missing once it arrives was
 * never sent.
 */
using System.Collections.Generic;
using com.prideren.rapi;
using com.prideren.zenberix.om;
using TradingServer;
using Xunit;
using static Rapi.Tests.StandIn;

namespace Rapi.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// Joins a route's fields into one string such as "FCM1 IB1 EXA direct DOWN", so lists
        /// compare as plain strings.
        /// </summary>
        private static string Text(TradeRouteInfo o)
        {
            return string.Join(" ", o.FcmId, o.IbId, o.Exchange, o.TradeRoute, o.Status);
        }

        [Fact]
        public void RouteListMatchesTheDataFile()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "ts");
                TradeRouteListInfo oList = ListRoutes(oEngine, oRec, "routes");
                Assert.Equal(0, oList.RpCode);
                Assert.Equal("routes", oList.Context);
                // Data-file routes are joined the same way, with their Name in the TradeRoute
                // position. The comparison also checks that the order matches.
                Assert.Equal(s.Server.Data.Routes.ConvertAll(o => string.Join(" ", o.FcmId, o.IbId, o.Exchange, o.Name, o.Status)),
                             new List<TradeRouteInfo>(oList.TradeRoutes).ConvertAll(Text));
                Assert.All(oList.TradeRoutes, o => Assert.Equal("routes", o.Context));
            }
        }

        [Fact]
        public void TypedRouteStatusReachesTheSubscriberUntilUnsubscribed()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "ts");
                // The account list is awaited before subscribing, so the engine knows the accounts
                // of the FCM1/IB1 pair the subscription is for.
                oRec.WaitFor<AccountListInfo>();
                oEngine.subscribeTradeRoute("FCM1", "IB1", "watch");
                // A second subscription for the same pair is refused, and the expected error
                // number is 8.
                Assert.Equal(8, Assert.ThrowsAny<OMException>(() => oEngine.subscribeTradeRoute("FCM1", "IB1", null)).OMgetLastError());
                // The route list is a barrier here: once its reply arrives, the subscription has
                // reached the server before the route command runs.
                ListRoutes(oEngine, oRec);

                s.Command("route FCM1 IB1 EXA direct DOWN");
                TradeRouteInfo oRoute = oRec.WaitFor<TradeRouteInfo>();
                Assert.Equal("FCM1 IB1 EXA direct DOWN", Text(oRoute));
                // The update carries the context given when subscribing, not the list's context.
                Assert.Equal("watch", oRoute.Context);
                // The list shows the new status too.
                Assert.Contains("FCM1 IB1 EXA direct DOWN", new List<TradeRouteInfo>(ListRoutes(oEngine, oRec).TradeRoutes).ConvertAll(Text));

                oEngine.unsubscribeTradeRoute("FCM1", "IB1");
                s.Command("route FCM1 IB1 EXA direct UP");
                // The update would come before the list's reply.
                ListRoutes(oEngine, oRec);
                // Only the earlier DOWN update was recorded; the UP update after unsubscribing
                // never arrived.
                Assert.Single(oRec.All<TradeRouteInfo>());
            }
        }

        [Fact]
        public void RemovingTheLastAccountOfThePairEndsItsRouteSubscription()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "bob", "bob-pw", true, "ts");
                oRec.WaitFor<AccountListInfo>();
                // A null context is accepted for a subscription.
                oEngine.subscribeTradeRoute("FCM1", "IB1", null);
                ListRoutes(oEngine, oRec);

                // B100 is bob's account; removing it leaves the FCM1/IB1 pair with no account for
                // him.
                s.Command("remove bob B100");
                s.Command("route FCM1 IB1 EXB backup UP");
                // The removal and the update would both come before the list's reply.
                ListRoutes(oEngine, oRec);
                // The backup route update did not reach him after the removal.
                Assert.Empty(oRec.All<TradeRouteInfo>());
                // Subscribing again is now refused with error 6, as the pair has no account left.
                Assert.Equal(6, Assert.ThrowsAny<OMException>(() => oEngine.subscribeTradeRoute("FCM1", "IB1", null)).OMgetLastError());
            }
        }

        [Fact]
        public void ExchangeListAndProductRmsSettingsComeBackForTheAccount()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "ts");
                // A100 is taken from the engine's own account list, so the RMS reply can be
                // checked to hold that same object.
                AccountInfo oAccount = new List<AccountInfo>(oRec.WaitFor<AccountListInfo>().Accounts).Find(o => o.AccountId == "A100");

                oEngine.listExchanges("exch");
                ExchangeListInfo oExchanges = oRec.WaitFor<ExchangeListInfo>();
                Assert.Equal(0, oExchanges.RpCode);
                Assert.Equal("exch", oExchanges.Context);
                // The exchanges are those of alice's permission rows, in the data file's order.
                Assert.Equal(s.Server.Data.Permissions.FindAll(o => o.User == "alice").ConvertAll(o => o.Exchange), oExchanges.Exchanges);

                oEngine.getProductRmsInfo(oAccount, "rms");
                ProductRmsListInfo oRms = oRec.WaitFor<ProductRmsListInfo>();
                Assert.Equal(0, oRms.RpCode);
                Assert.Equal("rms", oRms.Context);
                Assert.Same(oAccount, oRms.Account);
                // Each product is joined as exchange, product code, buy limit, sell limit and
                // maximum order quantity.
                Assert.Equal(new[] { "EXA IDX 20 20 5", "EXB OIL 10 10 2" }, new List<ProductRmsInfo>(oRms.Products).ConvertAll(
                    o => string.Join(" ", o.Exchange, o.ProductCode, o.BuyLimit, o.SellLimit, o.MaxOrderQty)));
            }
        }

        [Fact]
        public void PasswordChangeNeedsTheOldPasswordAndTakesEffectForTheNextLogin()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "ts");

                oEngine.changePassword("not-alice-pw", "new-pw");
                // A wrong old password is refused with code 13, and the password stays unchanged.
                Assert.Equal(13, oRec.WaitFor<PasswordChangeInfo>().RpCode);
                oEngine.changePassword("alice-pw", "new-pw");
                Assert.Equal(0, oRec.WaitFor<PasswordChangeInfo>().RpCode);

                // Login with waiting fails after 10 s unless LoginComplete arrives, so this proves
                // the new password works.
                s.Login(new Recorder(), "alice", "new-pw", true, "ts");
                Recorder oOld = new Recorder();
                // No wait is requested because no LoginComplete will come; instead the LoginFailed
                // alert carries the same code 13.
                s.Login(oOld, "alice", "alice-pw", false, "ts");
                Assert.Equal(13, oOld.WaitFor<AlertInfo>(o => o.AlertType == AlertType.LoginFailed).RpCode);
            }
        }

        [Fact]
        public void LoadRefDataReachesTheTradingSystem()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "ts");
                oEngine.loadRefData("EXB", "OILF6");
                // The server prints a line once the reference data is loaded. WaitForLine fails if
                // it does not appear within 10 s.
                s.WaitForLine("refdata EXB OILF6 loaded");
            }
        }
    }
}
