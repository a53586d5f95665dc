/*
 * Checks that a download which stops after its first byte finishes as cancelled once the
 * one-second quiet period runs out.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace UpadateSoft.Tests
{
    public class NewWebClientTests
    {
        [Fact]
        public void StalledDownloadIsCancelledAfterTimeout()
        {
            var completed = new TaskCompletionSource<AsyncCompletedEventArgs>();
            using (var client = new NewWebClient { Timeout = 1 })
            {
                client.DownloadFileCompleted += (sender, e) => completed.TrySetResult(e);
                client.DownloadFileAsyncWithTimeout(new Uri(TestServer.Serve("stall.zip", new byte[1000], true)), Path.Combine(TestServer.NewFolder(), "stall.zip"));

                // Ten seconds leaves ample room over the one-second timeout, and a hang fails the
                // test instead of blocking it.
                Assert.True(completed.Task.Wait(10000));
                Assert.True(completed.Task.Result.Cancelled);
            }
        }
    }
}
