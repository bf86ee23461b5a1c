/*
 * Tests the messaging layer under the client: frames written and read in both encodings,
 * subscription matching, how a request tracks its replies, timed call-outs on a verse's loop, and
 * chained errors. Most tests build messages with LoopbackPeer.Nm, imported statically, and need no
 * server. The call-out test starts its own verse and shuts it down in finally so its loop thread
 * ends with the test.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using com.prideren.zenberix.om;
using Xunit;
using static Rapi.Tests.LoopbackPeer;

namespace Rapi.Tests
{
    public class MessagingCoreTests
    {
        [Fact]
        public void FrameRoundTripInBothEncodings()
        {
            // Adding field 44108 twice gives one field with two items; OMaddField adds 54342 with
            // no data, read back below as one item that is null.
            OMNM oNM = Nm(0, "q", 44108, "\u00e9", 44108, "b");
            oNM.OMaddField(54342);

            byte[] aUtf8 = oNM.OMwriteMsg().OMencode(OMNM.OMgetEncoding(1));
            byte[] aExpected =
            {
                0, 0, 0, 36,
                0, 0, 0, 0, 0, 0, 0, 1, (byte)'q',
                0, 0, 0xAC, 0x4C, 0, 0, 0, 2, 0xC3, 0xA9,
                0, 0, 0xAC, 0x4C, 0, 0, 0, 1, (byte)'b',
                0, 0, 0xD4, 0x46, 0xFF, 0xFF, 0xFF, 0xFF,
            };
            // The whole UTF-8 frame is compared byte by byte, so any change to the layout fails
            // here.
            Assert.Equal(aExpected, aUtf8);

            byte[] aCp1252 = oNM.OMwriteMsg().OMencode(OMNM.OMgetEncoding(2));
            Assert.Equal(39, aCp1252.Length);
            Assert.Equal(0xE9, aCp1252[21]);

            // Each frame is read back with the encoding it was written in; a second read on the
            // same stream returns null at its end.
            foreach ((byte[] aFrame, int iEnc) in new[] { (aUtf8, 1), (aCp1252, 2) })
            {
                MemoryStream oStream = new MemoryStream(aFrame);
                OMNM oRead = OMNM.OMread(oStream, OMNM.OMgetEncoding(iEnc));
                Assert.Equal("q", oRead.OMgetDataString(0, 0));
                Assert.Equal(new[] { "\u00e9", "b" }, oRead.OMgetFieldItems(44108).Cast<string>());
                Assert.Equal(1, oRead.OMgetFieldCount(54342));
                Assert.Null(oRead.OMgetDataString(54342, 0));
                Assert.Null(OMNM.OMread(oStream, OMNM.OMgetEncoding(iEnc)));
            }

            // Only encodings 1 and 2 are used here; asking for 3 throws with last error 6.
            Assert.Equal(6, Assert.Throws<OMException>(() => OMNM.OMgetEncoding(3)).OMgetLastError());
            // A frame cut off after 20 bytes throws IOException, unlike a clean end, which returns
            // null.
            Assert.Throws<IOException>(() => OMNM.OMread(new MemoryStream(aUtf8, 0, 20), OMNM.OMgetEncoding(1)));
        }

        [Fact]
        public void SubscriptionsMatchExactKeysAndWildcards()
        {
            OMSubscriptions oSubs = new OMSubscriptions();
            // A key of several fields matches whatever order the fields come in, as the lookups
            // below show.
            oSubs.OMadd(new[] { new OMField(10100, "ES"), new OMField(10101, "CME") }, "es");
            // A field given with no value matches any value of that field, null included.
            oSubs.OMadd(new[] { new OMField(31003) }, "anyUser");
            // An empty string is an exact value: it matches "" but not null.
            oSubs.OMadd(new[] { new OMField(54342, "") }, "empty");

            Assert.Equal("es", oSubs.OMfind(new[] { new OMField(10101, "CME"), new OMField(10100, "ES") }));
            // OMfind needs the whole key; a part of it finds nothing.
            Assert.Null(oSubs.OMfind(new[] { new OMField(10100, "ES") }));

            Assert.Equal(new[] { "es" }, oSubs.OMmatch(Nm(10101, "CME", 10100, "ES")).Cast<string>());
            Assert.Empty(oSubs.OMmatch(Nm(10100, "ES", 10101, "CBOT")));
            Assert.Empty(oSubs.OMmatch(Nm(10100, "ES")));
            Assert.Equal(new[] { "anyUser" }, oSubs.OMmatch(Nm(31003, null)).Cast<string>());
            // Field 10100 appears twice and one item is ES, so es still matches; sorting by length
            // only fixes the order for the assert.
            Assert.Equal(new[] { "es", "anyUser" },
                         oSubs.OMmatch(Nm(10100, "NQ", 10100, "ES", 10101, "CME", 31003, "u")).Cast<string>().OrderBy(s => s.Length));
            Assert.Empty(oSubs.OMmatch(Nm(54342, null)));
            Assert.Equal(new[] { "empty" }, oSubs.OMmatch(Nm(54342, "")).Cast<string>());

            // Removal finds the key even with its fields in another order.
            oSubs.OMremove(new[] { new OMField(10101, "CME"), new OMField(10100, "ES") });
            Assert.Empty(oSubs.OMmatch(Nm(10100, "ES", 10101, "CME")));
        }

        [Fact]
        public void RequestConsumesRowsAndFinalStoredOrNot()
        {
            OMNM oRqNM = Nm(0, "list_accounts", 31003, "u");
            foreach (bool bStore in new[] { true, false })
            {
                // The id "7_1" is written into the request's own message, while the caller's
                // message is left without field 32760.
                OMRequest oRq = new OMRequest(oRqNM, true, bStore, true, "7_1", "ctx");
                Assert.Equal("7_1", oRq.OMgetRqNM().OMgetDataString(32760, 0));
                Assert.Equal(0, oRqNM.OMgetFieldCount(32760));
                Assert.Equal("list_accounts", oRq.OMgetRequest());

                // Rows carrying the request's id are consumed but give no response until the final
                // one.
                Assert.True(oRq.OMconsume(Nm(32760, "7_1", 54008, "A1")));
                Assert.True(oRq.OMconsume(Nm(32760, "7_1", 54008, "A2")));
                Assert.False(oRq.OMisDone());
                Assert.Equal(0, oRq.OMgetRpCount());

                OMNM oFinal = Nm(32760, "7_1", 32766, "0");
                // The final message ends the request and becomes the response's code message
                // itself, not a copy.
                Assert.True(oRq.OMconsume(oFinal));
                Assert.True(oRq.OMisDone());
                Assert.Equal(1, oRq.OMgetRpCount());
                OMResponse oRp = oRq.OMgetRp(0);
                Assert.Same(oFinal, oRp.OMgetRpCodeMsg());
                // With bStore false the rows are consumed but not kept, so the response holds no
                // messages.
                Assert.Equal(bStore ? new[] { "A1", "A2" } : new string[0],
                             oRp.OMgetRpMsgs().Cast<OMNM>().Select(n => n.OMgetDataString(54008, 0)));

                // OMreset clears the responses so the same request object can run again.
                oRq.OMreset();
                Assert.Equal(0, oRq.OMgetRpCount());
            }
        }

        [Fact]
        public void CallOutFiresOnTheLoopAndNotOnceDeleted()
        {
            ZENBERIXVerse oVerse = ZENBERIXVerseGenerator.create("callout");
            try
            {
                int iLoopThread = 0;
                ManualResetEventSlim oPosted = new ManualResetEventSlim();
                // The posted job records the loop's thread id, to compare against the thread the
                // call-out fires on.
                oVerse.OMpost(() => { iLoopThread = Thread.CurrentThread.ManagedThreadId; oPosted.Set(); });
                Assert.True(oPosted.Wait(Recorder.WAIT_MS));

                OMCallOut oCallOut = oVerse.OMgetCallOut(false);
                Fired oFired = new Fired();
                OMRequest oDeleted = new OMRequest(Nm(0, "a"), true, true, true, "a", null);
                OMRequest oKept = new OMRequest(Nm(0, "b"), true, true, true, "b", null);
                foreach (OMRequest oRq in new[] { oDeleted, oKept })
                {
                    oRq.addObserver(oFired);
                    oRq.OMstartClock();
                }
                // Timeouts of 500 and 700; deleting the first leaves only the second to fire.
                oCallOut.OMinsert(oDeleted, "ctxA", false, 500);
                oCallOut.OMinsert(oKept, "ctxB", false, 700);
                // Inserting a request already present throws with last error 8; deleting one
                // absent throws with 7.
                Assert.Equal(8, Assert.Throws<OMException>(() => oCallOut.OMinsert(oDeleted, "ctxA", false, 500)).OMgetLastError());
                oCallOut.OMdelete(oDeleted);
                Assert.Equal(7, Assert.Throws<OMException>(() => oCallOut.OMdelete(oDeleted)).OMgetLastError());

                // Blocks until the 700 entry fires, which passes the request as the observable and
                // its context as the argument.
                var oCall = StandIn.Take(oFired.Calls);
                Assert.Same(oKept, oCall.oObs);
                Assert.Equal("ctxB", oCall.oArg);
                Assert.Equal(iLoopThread, oCall.iThread);
                // A fired entry has been removed, so deleting it now throws as for one never
                // inserted.
                Assert.Equal(7, Assert.Throws<OMException>(() => oCallOut.OMdelete(oKept)).OMgetLastError());
                // Nothing else fired, so the deleted request's 500 timeout never came.
                Assert.Empty(oFired.Calls);
            }
            finally
            {
                oVerse.OMshutdown();
            }
        }

        [Fact]
        public void AppendedErrorKeepsFirstAndLastCodes()
        {
            OMException oEx = OMErrors.OMcreate(8, "com.prideren.zenberix.om.OMEnc", "OMaddPageRef");
            // OMappend returns the same exception with the new code on top, while the first code
            // stays readable.
            Assert.Same(oEx, OMErrors.OMappend(oEx, 1011, this, "addClientPages"));
            Assert.Equal(8, oEx.OMgetFirstError());
            Assert.Equal(1011, oEx.OMgetLastError());
            // The message leads with the newest code and its place, then the earlier one.
            Assert.StartsWith("1011 (operation failed) at MessagingCoreTests.addClientPages; 8 (already present)", oEx.Message);
        }

        private sealed class Fired : Observer
        {
            /// <summary>
            /// Added to from the loop thread and read by the test thread, so a thread-safe blocking
            /// collection is used.
            /// </summary>
            public readonly BlockingCollection<(Observable oObs, object oArg, int iThread)> Calls =
                new BlockingCollection<(Observable, object, int)>();

            public void update(Observable oObs, object oArg)
            {
                Calls.Add((oObs, oArg, Thread.CurrentThread.ManagedThreadId));
            }
        }
    }
}
