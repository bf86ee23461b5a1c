/*
 * Prints each library callback as one space-separated console line, and uses the login alerts and
 * the account list to wake a waiting thread. The login count from the constructor drops by one on
 * each LoginComplete alert. Alert and AccountList each re-test LoggedIn after their update, so
 * whichever one completes the condition sets PRO_oReady; a LoginFailed alert sets it at once. The
 * order reports share report, which puts the fields common to all reports first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using com.prideren.rapi;

namespace Example
{
    /// <summary>
    /// Prints every callback it gets, one line each: the kind and the key values. It also tells
    /// the program when it can go on: the logins complete and the accounts come, or a login failed.
    /// </summary>
    internal class PrintingCallbacks : RCallbacks
    {
        /// <summary>Set once every login is complete and the accounts have come, or a login failed.</summary>
        public readonly ManualResetEventSlim PRO_oReady = new ManualResetEventSlim();
        /// <summary>
        /// Last account list received; it is null until AccountList runs and is replaced by each
        /// later list.
        /// </summary>
        public AccountListInfo PRO_oAccounts;
        /// <summary>
        /// Logins still to complete. It may go below zero, which LoggedIn still treats as complete.
        /// </summary>
        private int PRI_iLoginsLeft;

        public PrintingCallbacks(int iConns)
        {
            PRI_iLoginsLeft = iConns;
        }

        /// <summary>Every login is complete and there is at least one account.</summary>
        public bool LoggedIn
        {
            // All three tests must pass. With two connections, one LoginComplete and three
            // accounts give false; a second LoginComplete makes it true. An empty list keeps it
            // false.
            get { return PRI_iLoginsLeft <= 0 && PRO_oAccounts != null && PRO_oAccounts.Accounts.Count > 0; }
        }

        public override void Alert(AlertInfo oInfo)
        {
            print("Alert", oInfo.AlertType, oInfo.ConnectionId, "rp=" + oInfo.RpCode, oInfo.Message);
            if (oInfo.AlertType == AlertType.LoginComplete)
            {
                // Interlocked makes the decrement atomic in case alerts come on more than one
                // thread.
                Interlocked.Decrement(ref PRI_iLoginsLeft);
            }
            // A failed login also sets the event, so a waiter wakes early and must check LoggedIn
            // to tell success from failure.
            if (oInfo.AlertType == AlertType.LoginFailed || LoggedIn)
            {
                PRO_oReady.Set();
            }
        }

        public override void AccountList(AccountListInfo oInfo)
        {
            List<string> oIds = new List<string>();

            foreach (AccountInfo oAccount in oInfo.Accounts)
            {
                // Each account prints as FcmId/IbId/AccountId, for example F1/I1/A1, and the
                // entries are joined with spaces.
                oIds.Add(oAccount.FcmId + "/" + oAccount.IbId + "/" + oAccount.AccountId);
            }
            print("AccountList", "rp=" + oInfo.RpCode, String.Join(" ", oIds));
            // The list is stored before the test below so that LoggedIn sees it; an Alert that
            // finishes the logins later also finds it here.
            PRO_oAccounts = oInfo;
            if (LoggedIn)
            {
                PRO_oReady.Set();
            }
        }

        public override void TradePrint(TradeInfo oInfo)
        {
            print("TradePrint", oInfo.CallbackType, oInfo.Exchange, oInfo.Symbol, oInfo.Price, "x", oInfo.Size);
        }

        public override void BestAskQuote(AskInfo oInfo)
        {
            print("BestAskQuote", oInfo.CallbackType, oInfo.Exchange, oInfo.Symbol, oInfo.Price, "x", oInfo.Size);
        }

        public override void BestBidQuote(BidInfo oInfo)
        {
            print("BestBidQuote", oInfo.CallbackType, oInfo.Exchange, oInfo.Symbol, oInfo.Price, "x", oInfo.Size);
        }

        public override void LineUpdate(LineInfo oInfo)
        {
            print("LineUpdate", oInfo.Account.AccountId, "order=" + oInfo.OrderNum, oInfo.Status, oInfo.BuySellType,
                  oInfo.Exchange, oInfo.Symbol, "filled=" + oInfo.Filled, "unfilled=" + oInfo.Unfilled, oInfo.Text);
        }

        /// <summary>
        /// Only failures add the reply code, and only fills add size and price, printed for example
        /// as 2 @ 101.5.
        /// </summary>
        public override void FailureReport(OrderFailureReport oInfo) { report("FailureReport", oInfo, "rp=" + oInfo.RpCode); }
        public override void StatusReport(OrderStatusReport oInfo) { report("StatusReport", oInfo); }
        public override void CancelReport(OrderCancelReport oInfo) { report("CancelReport", oInfo); }
        public override void FillReport(OrderFillReport oInfo) { report("FillReport", oInfo, oInfo.FillSize, "@", oInfo.FillPrice); }
        public override void ModifyReport(OrderModifyReport oInfo) { report("ModifyReport", oInfo); }
        public override void RejectReport(OrderRejectReport oInfo) { report("RejectReport", oInfo); }
        public override void NotCancelledReport(OrderNotCancelledReport oInfo) { report("NotCancelledReport", oInfo); }
        public override void NotModifiedReport(OrderNotModifiedReport oInfo) { report("NotModifiedReport", oInfo); }
        public override void TriggerReport(OrderTriggerReport oInfo) { report("TriggerReport", oInfo); }
        public override void TriggerPulledReport(OrderTriggerPulledReport oInfo) { report("TriggerPulledReport", oInfo); }
        public override void BustReport(OrderBustReport oInfo) { report("BustReport", oInfo); }
        public override void TradeCorrectReport(OrderTradeCorrectReport oInfo) { report("TradeCorrectReport", oInfo); }
        public override void OtherReport(OrderReport oInfo) { report("OtherReport", oInfo); }

        public override void SodUpdate(SodReport oInfo)
        {
            print("SodUpdate", oInfo.Account.AccountId, oInfo.Exchange, oInfo.Symbol, "position=" + oInfo.Position);
        }

        public override void Quote(QuoteReport oInfo)
        {
            print("Quote", oInfo.Account.AccountId, oInfo.Exchange, oInfo.Symbol, oInfo.Status,
                  oInfo.BidQty, "@", oInfo.BidPrice, "/", oInfo.AskQty, "@", oInfo.AskPrice);
        }

        /// <summary>
        /// Puts the account, order number and other common fields first, then joins the extras into
        /// one last value. With no extras that value is an empty string, which leaves a trailing
        /// space. A report without an account passes null in the account slot.
        /// </summary>
        private static void report(string sKind, OrderReport oInfo, params object[] aExtra)
        {
            print(sKind, oInfo.Account == null ? null : oInfo.Account.AccountId, "order=" + oInfo.OrderNum,
                  oInfo.ReportType, oInfo.BuySellType, oInfo.Exchange, oInfo.Symbol, oInfo.Text, String.Join(" ", aExtra));
        }

        private static void print(string sKind, params object[] aValues)
        {
            // Writes the kind, then each value, with single spaces between them: print("Alert", a,
            // b) writes "Alert a b".
            Console.WriteLine(sKind + " " + String.Join(" ", aValues));
        }
    }
}
