/*
 * Exercises the Common.Utilities helpers against real side effects: the logger's dated file under
 * the app's local folder, the protocol argument parser, the web request agent talking to a
 * LocalWebServer, the storage folder wrapper on disk, and the message dialog manager. Tests that
 * use ApplicationData.Current or the logger call TestHost.Start before touching them. The web
 * tests own a LocalWebServer for the length of a using block and read back what it received from
 * server.Requests. The network test sets the WINRT_NO_INTERNET environment variable and clears it
 * in a finally, so later tests see the network again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Common.Utilities;
using Common.Utilities.Logging;
using Common.Utilities.Ui;
using Common.Utilities.Wrappers.Network;
using Common.Utilities.Wrappers.Storage;
using Windows.Storage;
using Xunit;

namespace Common.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void LoggerAppendsFormattedEntriesToTodaysLogFile()
        {
            TestHost.Start();
            // GUID suffixes make each message unique, so the wait loop and the patterns cannot
            // match entries that an earlier run wrote into the same day's file.
            string first = "first " + Guid.NewGuid();
            string second = "second " + Guid.NewGuid();
            Exception exception;
            // The exception is thrown and caught rather than only constructed so that it carries a
            // StackTrace, which the expected Error entry must contain verbatim.
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (InvalidOperationException e)
            {
                exception = e;
            }

            // The Warning is logged before the Error, and the last assertion checks that the Error
            // entry follows it in the file.
            Logger.Log(LogSeverity.Warning, first);
            Logger.Log(LogSeverity.Error, second, exception);

            // The file logger writes from its own loop: wait for the second entry.
            string path = Path.Combine(ApplicationData.Current.LocalFolder.Path, "Logs", "Log_" + DateTime.Now.ToString("yy_MM_dd") + ".txt");
            string text = string.Empty;
            // Polls up to 100 times at 100 ms, about ten seconds, until the later message appears.
            // A missing file reads as empty and keeps the loop going; after a timeout the
            // assertions fail and show whatever was read.
            for (int i = 0; i < 100 && !text.Contains(second); i++)
            {
                Thread.Sleep(100);
                text = File.Exists(path) ? File.ReadAllText(path) : string.Empty;
            }

            // Every entry opens and closes with this separator. The patterns expect CRLF line
            // ends, a space after the Time value, two spaces after the last message text, and a
            // blank line after the closing separator.
            const string Line = "=============================================\r\n";
            // Only the time is matched loosely, since its value isn't known; everything else is
            // escaped to match literally. Without an exception there is no Exception line and
            // Stack is empty.
            Match brief = Regex.Match(text, Regex.Escape(Line) + "Time: [^\r\n]+ \r\nSeverity: Warning\r\nMessage: " + Regex.Escape(first)
                + "  \r\nStack: \r\n" + Regex.Escape(Line + "\r\n"));
            // With an exception, the Exception line holds its Message ("boom") and Stack holds its
            // StackTrace exactly.
            Match full = Regex.Match(text, Regex.Escape(Line) + "Time: [^\r\n]+ \r\nSeverity: Error\r\nMessage: " + Regex.Escape(second)
                + "\r\nException: boom  \r\nStack: " + Regex.Escape(exception.StackTrace + "\r\n" + Line + "\r\n"));
            // Passing the file text as the message shows the whole log when a pattern fails.
            Assert.True(brief.Success, text);
            Assert.True(full.Success, text);
            Assert.True(full.Index > brief.Index);
        }

        [Fact]
        public void ProtocolArgumentsAreReadWithoutRegardToCase()
        {
            // Only the query pairs after '?' count, so two entries result, and the upper-case key
            // PAGE must still be found through ParameterNames.Page.
            Dictionary<string, string> arguments = ProtocolArgumentParser.GetArgumentCollection("app:page?section=a&PAGE=b");

            Assert.Equal(2, arguments.Count);
            Assert.Equal("a", arguments[ProtocolArgumentParser.ParameterNames.Section]);
            Assert.Equal("b", arguments[ProtocolArgumentParser.ParameterNames.Page]);
        }

        [Fact]
        public void ProtocolArgumentsWithoutQueryAreEmptyAndABadPairIsSkipped()
        {
            // No '?' and a null string both give an empty collection rather than an exception.
            Assert.Empty(ProtocolArgumentParser.GetArgumentCollection("app:page"));
            Assert.Empty(ProtocolArgumentParser.GetArgumentCollection(null));
            // A pair without '=' is skipped, the others are kept; a key given twice keeps its last value.
            Assert.Equal(new Dictionary<string, string> { { "section", "a" } }, ProtocolArgumentParser.GetArgumentCollection("app:page?section=a&browser"));
            Assert.Equal(new Dictionary<string, string> { { "page", "b" } }, ProtocolArgumentParser.GetArgumentCollection("app:page?page=a&Page=b"));
        }

        [Fact]
        public async Task WebRequestAgentGetsAndPostsToTheWebService()
        {
            // The server answers each path with a canned body and records every request as "METHOD
            // path body" in Requests, as the Contains checks rely on.
            using (LocalWebServer server = new LocalWebServer())
            {
                server.Answer("/get", "<got/>");
                server.Answer("/post", "<posted/>");
                WebRequestAgent agent = new WebRequestAgent();

                Assert.Equal("<got/>", await agent.GetResponseAsync(new Uri(server.BaseAddress + "/get")));
                Assert.Equal("<posted/>", await agent.PostAsync(new Uri(server.BaseAddress + "/post"), "data=1"));
                // The posted string arrives unchanged as the request body.
                Assert.Contains("POST /post data=1", server.Requests);
            }
        }

        [Fact]
        public async Task WebRequestAgentErrorsAndNoNetwork()
        {
            using (LocalWebServer server = new LocalWebServer())
            {
                server.Answer("/post", "<posted/>");
                // This path answers with status 500.
                server.Answer("/fail", "<error/>", 500);
                WebRequestAgent agent = new WebRequestAgent();

                // On an error status a GET yields an empty string while PostAsync yields null, so
                // callers must check each differently.
                Assert.Equal(string.Empty, await agent.GetResponseAsync(new Uri(server.BaseAddress + "/fail")));
                Assert.Null(await agent.PostAsync(new Uri(server.BaseAddress + "/fail"), "data"));
                // Blank data is posted without a body.
                Assert.Equal("<posted/>", await agent.PostAsync(new Uri(server.BaseAddress + "/post"), " "));
                // The trailing space after the path shows that the request was recorded with an
                // empty body.
                Assert.Contains("POST /post ", server.Requests);
                await Assert.ThrowsAsync<ArgumentNullException>(() => agent.PostAsync(null, "data"));
                Assert.True(agent.IsNetworkAvailable());

                // With this variable set, the agent reports no network and GetResponseAsync
                // returns null without contacting the server.
                Environment.SetEnvironmentVariable("WINRT_NO_INTERNET", "1");
                try
                {
                    Assert.False(agent.IsNetworkAvailable());
                    Assert.Null(await agent.GetResponseAsync(new Uri(server.BaseAddress + "/post")));
                }
                finally
                {
                    // Cleared in finally so that a failing assertion doesn't leave later tests
                    // offline.
                    Environment.SetEnvironmentVariable("WINRT_NO_INTERNET", null);
                }
                // Three requests reached the server: GET /fail, POST /fail and POST /post. The
                // null-address call and the offline GET sent nothing.
                Assert.Equal(3, server.Requests.Count);
            }
        }

        [Fact]
        public async Task StorageFolderWrapperWritesReadsAndAppends()
        {
            TestHost.Start();
            // Wraps the real local folder, so files land on disk under
            // ApplicationData.Current.LocalFolder.Path.
            IStorageFolderWrapper folder = new StorageFolderWrapper(ApplicationData.Current.LocalFolder);

            // Non-ASCII text checks that umlaut and ß survive writing, appending and reading back.
            Assert.True(await folder.WriteFileContentsAsync("a.txt", "Grüße", CreationCollisionOption.ReplaceExisting));
            // Appending with OpenIfExists and ReadWrite adds to the end of the existing contents.
            Assert.True(await folder.AppendFileContentsAsync("a.txt", " und mehr", CreationCollisionOption.OpenIfExists, FileAccessMode.ReadWrite));

            Assert.Equal("Grüße und mehr", await folder.GetFileContentsAsync("a.txt"));

            // Shorter text written over the opened file leaves nothing of the old text.
            Assert.True(await folder.WriteFileContentsAsync("a.txt", "ab", CreationCollisionOption.OpenIfExists));
            Assert.Equal("ab", await folder.GetFileContentsAsync("a.txt"));
        }

        [Fact]
        public async Task StorageFolderWrapperFoldersDeletesAndMissingFiles()
        {
            TestHost.Start();
            StorageFolder local = ApplicationData.Current.LocalFolder;
            // CreateFolderAsync returns a wrapper for the new folder; OpenIfExists lets a rerun
            // reuse Data instead of failing.
            IStorageFolderWrapper folder = await new StorageFolderWrapper(local).CreateFolderAsync("Data", CreationCollisionOption.OpenIfExists);
            Assert.Equal("Data", folder.Name);
            Assert.Equal(Path.Combine(local.Path, "Data"), folder.Path);
            Assert.Equal(Windows.Storage.FileAttributes.Directory, folder.Attributes);

            // Calls on the new folder act inside it.
            Assert.True(await folder.WriteFileContentsAsync("a.txt", "A", CreationCollisionOption.ReplaceExisting));
            // Read back through System.IO to prove the file sits inside Data, not in the local
            // folder.
            Assert.Equal("A", File.ReadAllText(Path.Combine(local.Path, "Data", "a.txt")));
            await folder.WriteFileContentsAsync("b.txt", "B", CreationCollisionOption.ReplaceExisting);
            // Appending needs a writable stream.
            Assert.False(await folder.AppendFileContentsAsync("b.txt", "x", CreationCollisionOption.OpenIfExists, FileAccessMode.Read));
            // A nested folder with its own file checks that GetMultipleFileContentsAsync doesn't
            // descend into subfolders.
            IStorageFolderWrapper sub = await folder.CreateFolderAsync("Sub", CreationCollisionOption.OpenIfExists);
            await sub.WriteFileContentsAsync("c.txt", "C", CreationCollisionOption.ReplaceExisting);

            // Only the files directly in the folder.
            IReadOnlyDictionary<string, string> all = await folder.GetMultipleFileContentsAsync();
            // Keys are file names and values their contents; the order isn't assumed, so the pairs
            // are sorted before comparing.
            Assert.Equal(new[] { "a.txt=A", "b.txt=B" }, all.Select(p => p.Key + "=" + p.Value).OrderBy(s => s));

            // The Sub folder still holds c.txt, so this shows that a non-empty folder is deleted.
            Assert.True(await folder.DeleteItemAsync("Sub"));
            Assert.False(Directory.Exists(Path.Combine(local.Path, "Data", "Sub")));
            // A missing item gives false on delete, whereas reading a missing file throws
            // FileNotFoundException.
            Assert.False(await folder.DeleteItemAsync("missing.txt"));
            await Assert.ThrowsAsync<FileNotFoundException>(() => folder.GetFileContentsAsync("missing.txt"));
        }

        [Fact]
        public async Task MessageDialogRunsTheChosenButtonsActionAndClearsButtons()
        {
            MessageDialogeManager dialog = new MessageDialogeManager();
            // ran accumulates across all three shows, so each assertion also expects the text of
            // the earlier actions.
            string ran = string.Empty;
            dialog.Create("content", "title");
            // A null action is accepted and that button is passed over when the default is chosen.
            dialog.Add("none", "None", null);
            dialog.Add("ok", "OK", () => ran += "ok");
            // A second Add with an id already present is ignored: only "ok" runs, never
            // "duplicate".
            dialog.Add("ok", "Again", () => ran += "duplicate");
            // The host picks the default button, the first one with an action.
            Assert.True(await dialog.ShowAsync());
            Assert.Equal("ok", ran);

            // Showing cleared the buttons, so the id is free again; the dialog's first button finds the new action.
            dialog.Add("ok", "OK", () => ran += " new");
            await dialog.ShowAsync();
            Assert.Equal("ok new", ran);

            // A button without an id still runs its action.
            dialog.Create("content", "title");
            dialog.Add(null, "OK", () => ran += " no id");
            await dialog.ShowAsync();
            Assert.Equal("ok new no id", ran);
        }
    }
}
