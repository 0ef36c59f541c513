/*
 * Runs pairs of XMPP clients with fresh accounts against the local server and checks sign-in,
 * contacts, presence, chat, profiles, rooms, whiteboard requests and file transfer through
 * agsXMPPmethods' callback fields. Client replaces every delegate field of its agsXMPPmethods with
 * a Recorder that queues the field name and event arguments in one BlockingCollection. Tests call
 * a method on one client and then Wait on either client for a named callback, optionally filtered
 * by a predicate, so each server round trip is awaited before the next step. A call taken while
 * waiting for a different callback is dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using agsXMPPMethods;
using Xunit;

namespace Zennolio.Tests
{
    /// <summary>agsXMPPmethods against the prosody of tests/prosody (127.0.0.1:5222), with accounts made for each test.</summary>
    public class XmppTests
    {
        /// <summary>
        /// Generic over the event-arguments type so Handle has the (object, T) shape of the
        /// delegate it is bound to.
        /// </summary>
        private class Recorder<T>
        {
            public string Name;
            public BlockingCollection<Tuple<string, object>> To;
            /// <summary>
            /// BlockingCollection lets the client's receiving threads add calls while a test waits
            /// on them.
            /// </summary>
            public void Handle(object sender, T e) { To.Add(Tuple.Create(Name, (object)e)); }
        }

        /// <summary>A client whose every callback is recorded under its field's name.</summary>
        private class Client
        {
            public readonly agsXMPPmethods Xmpp = new agsXMPPmethods(true, 5222, "127.0.0.1", "test");
            public readonly BlockingCollection<Tuple<string, object>> Calls = new BlockingCollection<Tuple<string, object>>();
            public readonly string Jid;

            public Client(string jid)
            {
                Jid = jid;
                // Only delegate-typed fields are hooked; the second Invoke parameter gives the
                // arguments type, so each hooked delegate is expected to take a sender and one
                // argument.
                foreach (var field in typeof(agsXMPPmethods).GetFields().Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                {
                    Type args = field.FieldType.GetMethod("Invoke").GetParameters()[1].ParameterType;
                    // dynamic lets the fields of the closed Recorder type be set without naming T.
                    dynamic recorder = Activator.CreateInstance(typeof(Recorder<>).MakeGenericType(args));
                    recorder.Name = field.Name;
                    recorder.To = Calls;
                    // Binds the recorder's instance method Handle to the field's delegate type.
                    field.SetValue(Xmpp, Delegate.CreateDelegate(field.FieldType, recorder, "Handle"));
                }
            }

            /// <summary>The first call of the callback that matches, waiting up to 15 s.</summary>
            public T Wait<T>(string callback, Func<T, bool> match = null)
            {
                // The deadline is fixed once; each TryTake waits the remaining time, clamped at
                // zero, so the total wait stays near 15 seconds however many unrelated calls come.
                DateTime end = DateTime.Now.AddSeconds(15);
                Tuple<string, object> call;
                while (Calls.TryTake(out call, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
                {
                    // A call for another callback, or one the predicate rejects, is consumed and
                    // not put back.
                    if (call.Item1 == callback && (match == null || match((T)call.Item2)))
                        return (T)call.Item2;
                }
                // The exception carries the callback name, so a failed test shows which callback
                // never came.
                throw new TimeoutException(callback);
            }
        }

        private static Client SignIn(string name)
        {
            // An eight-character suffix from a new GUID makes a fresh account name on every run,
            // such as ann1a2b3c4d@localhost.
            Client client = new Client(name + Guid.NewGuid().ToString("N").Substring(0, 8) + "@localhost");
            client.Xmpp.LoginXMPP(client.Jid, "secret", UserStatusType.Online, true);
            // The login must succeed, and the roster callback that follows is awaited so later
            // waits start after the initial roster load.
            Assert.True(client.Wait<XMPPmethodsCallBackArgs>("_LoginCallBack").Result);
            client.Wait<XMPPmethodsRostersCallBackArgs>("_GetRostersCallBack");
            return client;
        }

        /// <summary>a asks b for friendship and b accepts: a then sees b's presence.</summary>
        private static void Befriend(Client a, Client b)
        {
            a.Xmpp.AddRoster(b.Jid, "B", "");
            // The first application b receives must be a roster request from a; setting Deal to
            // true and replying accepts it.
            ApplicationObj request = b.Wait<XMPPmethodsApplicationsCallBackArgs>("_ApplicationReceiveCallBack").ResultData;
            Assert.Equal(ApplicationType.Roster, request.Type);
            Assert.Equal(a.Jid, request.FromJidName);
            request.Deal = true;
            b.Xmpp.ReplyApplication(request);
            // a waits for the presence change that shows b online, which completes the
            // befriending.
            a.Wait<XMPPmethodsRostersCallBackArgs>("_OneRosterChangeCallBack", e => e.ResultData[0].UserName == b.Jid && e.ResultData[0].UserType == UserStatusType.Online);
        }

        [Fact]
        public void AnAccountSignsInAndOutAndAWrongPasswordIsReported()
        {
            Client a = SignIn("ann");
            a.Xmpp.LoginOutXMPP();
            // Logging out raises the disconnect callback with Result false.
            Assert.False(a.Wait<XMPPmethodsCallBackArgs>("_DisconnectServerCallBack").Result);

            // A second client for the same account with a wrong password gets a failed login with
            // "Auth Error".
            Client wrong = new Client(a.Jid);
            wrong.Xmpp.LoginXMPP(a.Jid, "not-secret", UserStatusType.Away, false);
            XMPPmethodsCallBackArgs login = wrong.Wait<XMPPmethodsCallBackArgs>("_LoginCallBack");
            Assert.False(login.Result);
            Assert.Equal("Auth Error", login.ErrorString);
        }

        [Fact]
        public void AContactIsAddedWithPresenceAndDeleted()
        {
            Client a = SignIn("ann"), b = SignIn("bob");
            Befriend(a, b);
            a.Xmpp.AddRosterToGroup(b.Jid, "work");
            // Group changes come back through _GetOneRosterCallBack with the new group name, empty
            // after removal; the deletion comes back with IsRemove set.
            a.Wait<XMPPmethodsRostersCallBackArgs>("_GetOneRosterCallBack", e => e.ResultData[0].UserName == b.Jid && e.ResultData[0].GroupName == "work");
            a.Xmpp.RemoveRosterFromGroup(b.Jid, "work");
            a.Wait<XMPPmethodsRostersCallBackArgs>("_GetOneRosterCallBack", e => e.ResultData[0].UserName == b.Jid && e.ResultData[0].GroupName == "");
            a.Xmpp.DelRoster(b.Jid, null);
            a.Wait<XMPPmethodsRostersCallBackArgs>("_GetOneRosterCallBack", e => e.ResultData[0].UserName == b.Jid && e.ResultData[0].IsRemove);
            // After deletion the removed contact no longer counts as online.
            Assert.False(a.Xmpp.EqualsUserStatus(b.Jid, UserStatusType.Online));
        }

        [Fact]
        public void TypingAndAChatMessageReachTheOtherAccount()
        {
            Client a = SignIn("ann"), b = SignIn("bob");
            a.Xmpp.TypingMessage(b.Jid);
            Assert.True(b.Wait<XMPPmethodsCallBackArgs>("_TypingCallBack").Result);
            a.Xmpp.SendMessage(b.Jid, "hello <b>");
            XMPPmethodsStringCallBackArgs message = b.Wait<XMPPmethodsStringCallBackArgs>("_MessageReceiveCallBack");
            // Text with markup-like characters arrives unchanged, along with the sender's full
            // JID.
            Assert.Equal("hello <b>", message.ReturnString);
            Assert.Equal(a.Jid, message.FromUserName);
        }

        [Fact]
        public void AProfileSavedIsReadByAnotherAccount()
        {
            Client a = SignIn("ann"), b = SignIn("bob");
            a.Xmpp.ChangeMyInformation(new RosterUser
            {
                FullName = "Ann Lee", Email = "ann@example.org", Birthday = new DateTime(1990, 5, 17), Sex = "F",
                Teach = new Teach { JobTitle = "teacher", SubjectName = "physics" },
                School = new School { Name = "No. 1 School", City = "Hangzhou" }
            });
            // The other account reads the profile only after the save is confirmed, and gets back
            // each field set, including the nested Teach and School values.
            Assert.True(a.Wait<XMPPmethodsCallBackArgs>("_SaveVcardCallBack").Result);
            b.Xmpp.GetRosterInformation(a.Jid);
            RosterUser profile = b.Wait<XMPPmethodsRosterInformationCallBackArgs>("_GetRosterInformationCallBack").ResultData;
            Assert.Equal("Ann Lee", profile.FullName);
            Assert.Equal("ann@example.org", profile.Email);
            Assert.Equal(new DateTime(1990, 5, 17), profile.Birthday);
            Assert.Equal("physics", profile.Teach.SubjectName);
            Assert.Equal("Hangzhou", profile.School.City);
            // No avatar was set, and the avatar address reads as an empty string.
            Assert.Equal("", profile.AvatatUrl);
        }

        [Fact]
        public void ARoomIsCreatedJoinedTalkedInAndLeft()
        {
            Client a = SignIn("ann"), b = SignIn("bob");
            Befriend(b, a);
            string name = "room" + Guid.NewGuid().ToString("N").Substring(0, 8);
            a.Xmpp.CreateConference(new ConferenceObj { Name = name, Description = "physics" });
            XMPPmethodsStringCallBackArgs created = a.Wait<XMPPmethodsStringCallBackArgs>("_ConferenceCreateCallBack");
            Assert.True(created.Result);
            string room = created.ReturnString;
            // The room's JID is the name given, on the conference host of the local domain.
            Assert.Equal(name + "@conference.localhost", room);
            // Creation is followed by a separate configuration callback that must also succeed.
            Assert.True(a.Wait<XMPPmethodsCallBackArgs>("_ConferenceSetCallBack").Result);

            a.Xmpp.InviteUsers(new List<string> { b.Jid }, "come in", room);
            // The predicate skips applications of other types so only the room invitation is
            // taken.
            ApplicationObj invitation = b.Wait<XMPPmethodsApplicationsCallBackArgs>("_ApplicationReceiveCallBack", e => e.ResultData.Type == ApplicationType.Conference).ResultData;
            Assert.Equal(room, invitation.RoomJidName);
            Assert.Equal("come in", invitation.Reason);
            invitation.Deal = true;
            b.Xmpp.ReplyApplication(invitation);
            // a sees b join as a room member without IsRemove; after ExitConference the same
            // callback comes with IsRemove.
            a.Wait<XMPPmethodsRostersCallBackArgs>("_ConferenceUsersCallBack", e => e.ResultData[0].UserName == b.Jid && !e.ResultData[0].IsRemove);

            b.Xmpp.SendConferenceMsg("hello room", room);
            // The predicate skips other room messages until the one sent.
            Assert.Equal("hello room", a.Wait<XMPPmethodsStringCallBackArgs>("_ConferenceMessageReceiveCallBack", e => e.ReturnString == "hello room").ReturnString);
            b.Xmpp.ExitConference(room);
            a.Wait<XMPPmethodsRostersCallBackArgs>("_ConferenceUsersCallBack", e => e.ResultData[0].UserName == b.Jid && e.ResultData[0].IsRemove);
        }

        [Fact]
        public void ARoomCreatedAfterSavingAFullNameIsConfiguredAndJoined()
        {
            Client a = SignIn("ann"), b = SignIn("bob");
            Befriend(b, a);
            // Same room flow as the test above, but a has saved a profile with a full name, and
            // empty Teach and School, before creating the room.
            a.Xmpp.ChangeMyInformation(new RosterUser { FullName = "Ann Lee", Teach = new Teach(), School = new School() });
            Assert.True(a.Wait<XMPPmethodsCallBackArgs>("_SaveVcardCallBack").Result);
            a.Xmpp.CreateConference(new ConferenceObj { Name = "room" + Guid.NewGuid().ToString("N").Substring(0, 8), Description = "physics" });
            // Only a creation callback with Result true is accepted.
            string room = a.Wait<XMPPmethodsStringCallBackArgs>("_ConferenceCreateCallBack", e => e.Result).ReturnString;
            Assert.True(a.Wait<XMPPmethodsCallBackArgs>("_ConferenceSetCallBack").Result);

            a.Xmpp.InviteUsers(new List<string> { b.Jid }, "come in", room);
            ApplicationObj invitation = b.Wait<XMPPmethodsApplicationsCallBackArgs>("_ApplicationReceiveCallBack", e => e.ResultData.Type == ApplicationType.Conference).ResultData;
            invitation.Deal = true;
            b.Xmpp.ReplyApplication(invitation);
            a.Wait<XMPPmethodsRostersCallBackArgs>("_ConferenceUsersCallBack", e => e.ResultData[0].UserName == b.Jid && !e.ResultData[0].IsRemove);
        }

        [Fact]
        public void AfterAnAcceptedRequestTheAccepterSeesTheRequesterAndTakesItsWhiteboardRequest()
        {
            Client a = SignIn("ann"), b = SignIn("bob");
            Befriend(a, b);
            // The accepter also receives the requester's online presence, so the status check
            // below finds the requester not offline.
            b.Wait<XMPPmethodsRostersCallBackArgs>("_OneRosterChangeCallBack", e => e.ResultData[0].UserName == a.Jid && e.ResultData[0].UserType == UserStatusType.Online);
            Assert.False(b.Xmpp.EqualsUserStatus(a.Jid, UserStatusType.Offline));
            a.Xmpp.AskApplyForWhiteBoard(b.Jid, "board1");
            // The whiteboard request reaches the accepter's _WhiteBoardAskCallBack with its board
            // ID.
            Assert.Equal("board1", b.Wait<XMPPmethodsApplicationsCallBackArgs>("_WhiteBoardAskCallBack").ResultData.WhiteBoardID);
        }

        [Fact]
        public void AWhiteboardInvitationIsAccepted()
        {
            Client a = SignIn("ann"), b = SignIn("bob");
            // No friendship is set up here: the request still arrives, with Reply None until it is
            // answered.
            a.Xmpp.AskApplyForWhiteBoard(b.Jid, "board1");
            ApplicationObj ask = b.Wait<XMPPmethodsApplicationsCallBackArgs>("_WhiteBoardAskCallBack").ResultData;
            Assert.Equal(WhiteboardType.None, ask.Reply);
            Assert.Equal("board1", ask.WhiteBoardID);
            ask.Deal = true;
            b.Xmpp.ReplyApplication(ask);
            // The answer comes back on the asker's same callback, with Reply Accept and the
            // answerer as sender.
            ApplicationObj answer = a.Wait<XMPPmethodsApplicationsCallBackArgs>("_WhiteBoardAskCallBack").ResultData;
            Assert.Equal(WhiteboardType.Accept, answer.Reply);
            Assert.Equal(b.Jid, answer.FromJidName);
        }

        [Fact]
        public void AFileIsSentThroughTheProxy()
        {
            Client a = SignIn("ann"), b = SignIn("bob");
            Befriend(a, b);
            string folder = Path.Combine(Path.GetTempPath(), "xmpp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "notes.txt");
            // 5000 repeats of ten characters make a 50,000-character file.
            File.WriteAllText(file, string.Concat(Enumerable.Repeat("0123456789", 5000)));

            a.Xmpp.SendFile(file, "nobody@localhost");
            // A transfer to an account that does not exist reports progress with Result false.
            Assert.False(a.Wait<XMPPmethodsProgressCallBackArgs>("_FileProgressCallBack").Result);
            a.Xmpp.SendFile(file, b.Jid);
            ApplicationObj offer = b.Wait<XMPPmethodsApplicationsCallBackArgs>("_ApplicationReceiveCallBack", e => e.ResultData.Type == ApplicationType.FileTransfer).ResultData;
            Assert.Equal("notes.txt", offer.FileName);
            offer.Deal = true;
            // With FilePath set to a folder and the offer accepted, the file arrives there under
            // its own name; the test waits for a successful 100 percent and then compares
            // contents.
            offer.FilePath = Path.Combine(folder, "received");
            b.Xmpp.ReplyApplication(offer);
            b.Wait<XMPPmethodsProgressCallBackArgs>("_FileProgressCallBack", e => e.Result && e.Percent == 100);
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(Path.Combine(folder, "received", "notes.txt")));
        }
    }
}
