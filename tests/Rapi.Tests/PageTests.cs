using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using com.prideren.rapi;
using Xunit;

namespace Rapi.Tests
{
    /// <summary>
    /// The engine's admin and client pages, sent by the stand-in's page command to a logged-in
    /// REngine's trading system connection.
    /// </summary>
    public class PageTests
    {
        /// <summary>
        /// A key=value page parameter that names the trading system engine by
        /// Constants.TS_OSE_NAME.
        /// </summary>
        private const string TS = "23001=" + Constants.TS_OSE_NAME;

        /// <summary>Keeps the messages written to it.</summary>
        private class LogListener : TraceListener
        {
            /// <summary>
            /// A BlockingCollection lets StandIn.Take wait for a line that is logged only after the
            /// page has run.
            /// </summary>
            public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();

            /// <summary>
            /// Write and WriteLine each add one entry, so a message written in pieces shows up as
            /// separate entries.
            /// </summary>
            public override void Write(string sMsg)
            {
                Lines.Add(sMsg);
            }

            public override void WriteLine(string sMsg)
            {
                Lines.Add(sMsg);
            }
        }

        /// <summary>
        /// Runs "page ts PAGE [PARAMS]" and returns the reply's code; the watch dumps it printed
        /// are added to oWatches.
        /// </summary>
        private static string page(StandIn s, string sPageAndParams, List<string> oWatches = null)
        {
            // The end marker uses only the page name. For example, "display_watch_info 23001=..."
            // gives "page display_watch_info code ", and whatever follows the marker on that line
            // is the code.
            string sEnd = "page " + sPageAndParams.Split(' ')[0] + " code ";
            s.Command("page ts " + sPageAndParams);
            while (true)
            {
                // Lines that are neither watch dumps nor the end marker are read and dropped.
                string sLine = s.WaitForLine("");
                if (sLine.StartsWith("Watch #"))
                {
                    // The null-conditional call lets callers that need no dumps leave oWatches
                    // out.
                    oWatches?.Add(sLine);
                }
                else if (sLine.StartsWith(sEnd))
                {
                    return sLine.Substring(sEnd.Length);
                }
            }
        }

        [Fact]
        public void DisplayWatchInfoListsTheLoginWatchAndAnUnknownEngineGetsAnError()
        {
            using (StandIn s = new StandIn())
            {
                s.Login(new Recorder(), "alice", "alice-pw", true, "ts");

                List<string> oWatches = new List<string>();
                // The listing of every watch must include the login request keyed by the logged-in
                // user.
                Assert.Equal("0", page(s, "display_watch_info " + TS + " 20001=all", oWatches));
                Assert.Contains(oWatches, o => o.Contains("Keys : [31003=alice,") && o.Contains("Request : welteno_login"));

                // An engine name that does not exist gets code 7.
                Assert.Equal("7", page(s, "display_watch_info 23001=NoSuchEngine"));
            }
        }

        [Fact]
        public void DisableWatchKeepsAnUpdateFromTheWatchUntilEnableWatch()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "bob", "bob-pw", true, "ts");
                oRec.WaitFor<AccountListInfo>();
                List<string> oWatches = new List<string>();
                page(s, "display_watch_info " + TS, oWatches);
                // The watch picked is the one whose dump has "54288=". Its number is the text
                // after "Watch #" up to the first space.
                string sWatch = oWatches.Single(o => o.Contains("54288=")).Substring("Watch #".Length).Split(' ')[0];

                Assert.Equal("0", page(s, "disable_watch " + TS + " 53005=" + sWatch));
                // This assignment happens while the watch is disabled; the A200 assignment comes
                // after it is enabled again.
                s.Command("assign bob A100");
                Assert.Equal("0", page(s, "enable_watch " + TS + " 53005=" + sWatch));
                s.Command("assign bob A200");
                // a page sent after the update runs after it on the engine's loop: its reply
                // marks the update as handled
                page(s, "display_watch_meters " + TS);

                // A100 is missing from the result, so the update made while the watch was disabled
                // did not reach the engine's accounts, while the later one did.
                Assert.Equal(new[] { "A200", "B100" }, StandIn.AccountIds(oEngine));
            }
        }

        [Fact]
        public void QuietModePagesSetTheEngineQuietModeAndTellItsListener()
        {
            LogListener oLog = new LogListener();
            List<(TraceSource, SourceLevels)> oSources = new List<(TraceSource, SourceLevels)>();
            // For the library's trace source only, the handler records the source with its level,
            // raises the level to Information and adds the listener.
            EventHandler<InitializingTraceSourceEventArgs> oInit = (o, e) =>
            {
                if (e.TraceSource.Name == "com.prideren.rapi")
                {
                    oSources.Add((e.TraceSource, e.TraceSource.Switch.Level));
                    e.TraceSource.Switch.Level = SourceLevels.Information;
                    e.TraceSource.Listeners.Add(oLog);
                }
            };
            TraceSource.Initializing += oInit;
            try
            {
                // Trace.Refresh re-initializes existing sources, so the handler also reaches a
                // source that was created before this test.
                Trace.Refresh();
                using (StandIn s = new StandIn())
                {
                    REngine oEngine = s.Login(new Recorder(), "alice", "alice-pw", true, "ts");

                    Assert.Equal("0", page(s, "enable_quiet_mode"));
                    // The flag is read straight from the trading system connection, and the log
                    // must also report the change.
                    Assert.True(oEngine.TsConn.Ose.inQuietMode());
                    StandIn.Take(oLog.Lines, sLine => sLine.Contains("quiet mode enabled (TradingSystem)"), "log " + "quiet mode enabled (TradingSystem)");

                    Assert.Equal("0", page(s, "disable_quiet_mode"));
                    Assert.False(oEngine.TsConn.Ose.inQuietMode());
                    StandIn.Take(oLog.Lines, sLine => sLine.Contains("quiet mode disabled (TradingSystem)"), "log " + "quiet mode disabled (TradingSystem)");
                }
            }
            finally
            {
                TraceSource.Initializing -= oInit;
                // The saved levels are restored and the listener removed, so later tests do not
                // log into it.
                oSources.ForEach(o => { o.Item1.Listeners.Remove(oLog); o.Item1.Switch.Level = o.Item2; });
            }
        }
    }
}
