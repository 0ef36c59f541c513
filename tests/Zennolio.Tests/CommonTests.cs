/*
 * Exercises the program's shared layer against a throwaway SQLite file per test: the user, app,
 * chat and recent-contact tables through their BLL classes, the JSON reader, the module switch and
 * the module loading after a sign-in. Each database test wraps its steps in a TempDatabase, which
 * repoints SqLiteDbHelper's static paths and deletes the files on disposal, so the steps inside
 * one using block share a database and tests never see each other's rows. After reads, several
 * tests check TempDatabase.OpenHandles to show that no query has left the file open.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using Xunit;
using Zennolio.Common.BaseClasses;
using Zennolio.Common.BLL;
using Zennolio.Common.Json;
using Zennolio.Common.Model;
using Zennolio.Common.SQLite;

namespace Zennolio.Tests
{
    public class CommonTests
    {
        [Fact]
        public void LoginRecordsAreSavedListedNewestFirstUpdatedAndDeleted()
        {
            using (new TempDatabase())
            {
                // Initialization runs after the TempDatabase constructor, so the table is made in
                // this test's file.
                BLL_HQ_User.Initialization();
                BLL_HQ_User.InsertUserInfo(new HQ_User { ID = 1, UserName = "ann", RealName = "Ann", PassWord = "p1", IsRemmber = "1", IsAutoLogin = "0" });
                // Inserts are spaced by more than a second so the two records carry different
                // times and the newest-first order of GetLoginRecord has something to go by.
                Thread.Sleep(1100);
                BLL_HQ_User.InsertUserInfo(new HQ_User { ID = 2, UserName = "bob", RealName = "Bob", PassWord = "", IsRemmber = "0", IsAutoLogin = "0" });
                Assert.Equal(new[] { "bob", "ann" }, BLL_HQ_User.GetLoginRecord().Select(u => u.UserName));

                Thread.Sleep(1100);
                // A second insert with ID 1 replaces the earlier row rather than adding one:
                // GetLastLoginInfo returns its new password and auto-login flag, and after the
                // delete below only the other account is left.
                BLL_HQ_User.InsertUserInfo(new HQ_User { ID = 1, UserName = "ann", RealName = "Ann A", PassWord = "p2", IsRemmber = "1", IsAutoLogin = "1" });
                HQ_User last = BLL_HQ_User.GetLastLoginInfo();
                Assert.Equal("ann", last.UserName);
                Assert.Equal("p2", last.PassWord);
                Assert.Equal("1", last.IsAutoLogin);
                // No file handle of the database remains after the reads, so each query has closed
                // its reader and connection.
                Assert.Equal(0, TempDatabase.OpenHandles());

                // DeleteUser returns the number of rows removed, here one.
                Assert.Equal(1, BLL_HQ_User.DeleteUser(last));
                Assert.Equal("bob", BLL_HQ_User.GetLoginRecord().Single().UserName);
            }
        }

        [Fact]
        public void AppsAreKeptPerUserAndDeletedByTheirInsertedObject()
        {
            using (new TempDatabase())
            {
                BLL_HQ_App bll = new BLL_HQ_App();
                // Unlike the static user and chat classes, the app table is reached through an
                // instance.
                bll.Initialization();
                bll.InsertApp(new App { AppID = "7", Name = "Maths", Picurl = "p", Remark = "", Score = 4.5m, UserName = "ann", Image = new byte[] { 1 }, AppPath = "", GroupID = 1 });
                // No picture, remark or path: the columns stay NULL.
                App music = new App { AppID = "8", Name = "Music", Picurl = "p", Score = 3, UserName = "bob", GroupID = 1 };
                bll.InsertApp(music);

                // GetListApp filters by user name, so each account sees only its own app; the
                // decimal score comes back as 4.5 unchanged.
                App app = bll.GetListApp("ann").Single();
                Assert.Equal("Maths", app.Name);
                Assert.Equal(4.5m, app.Score);
                Assert.Equal(0, TempDatabase.OpenHandles());
                // DeleteAllApp reports one row removed for that user and leaves the other user's
                // app in place.
                Assert.Equal(1, bll.DeleteAllApp("ann"));
                Assert.Empty(bll.GetListApp("ann"));
                // The NULL remark column is read back as an empty string.
                Assert.Equal("", bll.GetListApp("bob").Single().Remark);
                // Updating the same object twice adds no row: the delete below still removes
                // exactly one.
                bll.UpdateApp(music);
                bll.UpdateApp(music);
                // An app installed in this session is uninstalled through the object it was inserted as.
                Assert.Equal(1, bll.DeleteApp(music));
                Assert.Empty(bll.GetListApp("bob"));
            }
        }

        [Fact]
        public void ChatRecordsArePagedSearchedAndMarkedRead()
        {
            using (new TempDatabase())
            {
                // An earlier database holds a message ann read on 2 January 2020: it is copied with its time.
                string current = SqLiteDbHelper.DataBasePath;
                // ExecuteSql works on whatever DataBasePath names, so the path is switched to the
                // history file for the two statements and restored before Initialization.
                SqLiteDbHelper.DataBasePath = SqLiteDbHelper.HistoryDataBasePath;
                SqLiteDbHelper.ExecuteSql("CREATE TABLE ChatRecord([ID] integer PRIMARY KEY NOT NULL,[UserName] nvarchar(128) NOT NULL,[FriendName] nvarchar(128) NOT NULL,[MessageType] integer,[SendTime] DATETIME NOT NULL,[IsRead] integer NOT NULL,[Message] BLOB NULL)");
                SqLiteDbHelper.ExecuteSql("insert into ChatRecord values(5,'ann','carol',1,'2020-01-02 08:30:00',0,'<Text>old</Text>')");
                SqLiteDbHelper.DataBasePath = current;
                BLL_HQ_ChatRecord.Initialization();
                int total = 0;
                // Searching by the date alone, at midnight, returns the message with its full
                // time, so a time search covers the whole day given.
                Assert.Equal(new DateTime(2020, 1, 2, 8, 30, 0), BLL_HQ_ChatRecord.SearchChatRecordByTime("ann", "carol", 10, 1, new DateTime(2020, 1, 2), ref total).Single().SendTime);

                Assert.Equal(2, BLL_HQ_ChatRecord.InsertFileRelation(new ChatRecord { UserName = "ann", FriendName = "bob", MessageType = 1, Message = "<Text>hello 1</Text>", IsRead = false }));
                for (int i = 2; i <= 3; i++)
                    BLL_HQ_ChatRecord.InsertFileRelation(new ChatRecord { UserName = "ann", FriendName = "bob", MessageType = 1, Message = "<Text>hello " + i + "</Text>", IsRead = false });
                BLL_HQ_ChatRecord.InsertFileRelation(new ChatRecord { UserName = "bob", FriendName = "ann", MessageType = 1, Message = "<Text>bye</Text>", IsRead = true });

                // Page 2 of size 2 over the four messages between the two accounts, in both
                // directions, oldest first: page 1 holds hello 1 and 2, page 2 holds hello 3 and
                // the reply, and total is set to all four.
                var page2 = BLL_HQ_ChatRecord.SearchChatRecord("ann", "bob", 2, 2, ref total);
                Assert.Equal(new[] { "<Text>hello 3</Text>", "<Text>bye</Text>" }, page2.Select(r => r.Message));
                Assert.Equal(4, total);
                Assert.Equal(4, BLL_HQ_ChatRecord.GetTotalPage("ann", "bob"));

                // Content search matches inside the message text and resets total to the one hit.
                Assert.Equal("<Text>bye</Text>", BLL_HQ_ChatRecord.SearchChatRecordByContent("ann", "bob", 10, 1, "bye", ref total).Single().Message);
                Assert.Equal(1, total);
                // A time search with today's date returns all four messages sent today; two days
                // back returns none.
                Assert.Equal(4, BLL_HQ_ChatRecord.SearchChatRecordByTime("ann", "bob", 10, 1, DateTime.Now, ref total).Count);
                Assert.Equal(4, total);
                Assert.Equal(0, TempDatabase.OpenHandles());
                Assert.Empty(BLL_HQ_ChatRecord.SearchChatRecordByTime("ann", "bob", 10, 1, DateTime.Now.AddDays(-2), ref total));

                // The unread count falls from 3 to 0 once the conversation with the second account
                // is marked read.
                Assert.Equal(3, BLL_HQ_ChatRecord.GetNoReadCount("ann"));
                BLL_HQ_ChatRecord.UpdateChatRecordStatus("ann", "bob");
                Assert.Equal(0, BLL_HQ_ChatRecord.GetNoReadCount("ann"));
            }
        }

        [Fact]
        public void RecentContactsKeepTheNewestThree()
        {
            using (new TempDatabase())
            {
                BLL_Recently_HQ_User.Initialization();
                foreach (string friend in new[] { "a", "b", "c", "d" })
                {
                    // Four contacts are inserted more than a second apart; Search keeps the newest
                    // three, so the first is gone.
                    BLL_Recently_HQ_User.Insert(new Recently_Hq_User { UserName = "ann", Friend_UserName = friend });
                    Thread.Sleep(1100);
                }
                // The result is sorted here because the assertion checks which contacts remain,
                // not the order Search returns.
                Assert.Equal(new[] { "b", "c", "d" }, BLL_Recently_HQ_User.Search("ann").Select(u => u.Friend_UserName).OrderBy(f => f));
                Assert.Equal(0, TempDatabase.OpenHandles());
            }
        }

        [Fact]
        public void JsonObjectReadsTheAppApiReply()
        {
            JsonObject json = new JsonObject("{\"isLogin\":true,\"msg\":[{\"ID\":\"12\",\"Name\":\"Maths\",\"Score\":8},{\"ID\":\"13\",\"Name\":\"Art\",\"Score\":6}]}");
            // Key lookup ignores case ("MSG" finds "msg", "name" finds "Name"), and values come
            // back as text: true as "true", the number 8 as "8"; an absent key gives null.
            Assert.Equal("true", json["isLogin"].Value);
            Assert.Equal(2, json["MSG"].Items.Count);
            Assert.Equal("Art", json["msg"].Items[1]["name"].Value);
            Assert.Equal("8", json["msg"].Items[0]["Score"].Value);
            Assert.Null(json["missing"]);
        }

        [Fact]
        public void ValidationRoleFollowsTheModuleSwitch()
        {
            ModuleBase module = new ModuleBase();
            // Each result comes from the module switch: here App is on, Theme is off, and a name
            // with no entry gives false.
            Assert.True(module.ValidationRole("Zennolio.Module.App"));
            Assert.False(module.ValidationRole("Zennolio.Module.Theme"));
            Assert.False(module.ValidationRole("Zennolio.Module.Missing"));
        }

        public class GoodModule : IModule
        {
            public void Initialize() { }
        }

        public class BadModule : IModule
        {
            /// <summary>
            /// Throwing from Initialize makes this module's load fail, which the test below expects
            /// to show up as a false report.
            /// </summary>
            public void Initialize() { throw new InvalidOperationException("broken"); }
        }

        /// <summary>
        /// Builds a catalog of eleven modules backed by GoodModule plus WebDisk with the type
        /// given, installs a ModuleManager over it as LoadModule's static manager, and returns the
        /// first result LoginSuccessLoadModules reports.
        /// </summary>
        private static bool LoadAfterLogin(Type webDiskModule)
        {
            ActivatorLocator.Use();
            ModuleCatalog catalog = new ModuleCatalog();
            foreach (string name in new[] { "App", "Theme", "Logo", "Setting", "Oauth", "PersonalCenter", "Whiteboard", "CaptureScreen", "Experiment", "NewbieGuide", "ToolBox" })
                catalog.AddModule("Zennolio.Module." + name, typeof(GoodModule));
            catalog.AddModule("Zennolio.Module.WebDisk", webDiskModule);
            Zennolio.Common.LoadModule.LoadModule.moduleManager = new ModuleManager(catalog);

            bool? result = null;
            int reports = 0;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                // The callback keeps the first result only, counts every call and releases the
                // wait; the assertion fails if no report comes within 5 seconds.
                Zennolio.Common.LoadModule.LoadModule.LoginSuccessLoadModules(res => { result ??= res; Interlocked.Increment(ref reports); done.Set(); });
                Assert.True(done.WaitOne(5000));
                // A later completion (as Login's, still loading at start under an auto-login) is not reported again.
                Zennolio.Common.LoadModule.LoadModule.moduleManager.LoadModule("Zennolio.Module.App");
                // Two seconds leave room for a second report after the extra load; the count below
                // must still be 1.
                Thread.Sleep(2000);
            }
            Assert.Equal(1, reports);
            return result.Value;
        }

        [Fact]
        public void LoginLoadsEveryModuleAndReportsOnceOrAFailure()
        {
            Assert.True(LoadAfterLogin(typeof(GoodModule)));
            // With a failing WebDisk module the single report is false.
            Assert.False(LoadAfterLogin(typeof(BadModule)));
        }
    }
}
